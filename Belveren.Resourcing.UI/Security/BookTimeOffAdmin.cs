/*
 * Decides which time-off booking admin page actions are allowed, by asking the given Actions
 * object about the "All" time-off booking actions rather than the user's own.
 */
using System;
using Belveren.Resourcing.Security;
using Action = Belveren.Resourcing.Security.Action;

namespace Belveren.Resourcing.UI.Security {

	public class BookTimeOffAdmin {
		/// <summary>
		/// Visiting and saving both accept edit or add rights; creating a new booking also needs
		/// add, so an edit-only user can save existing bookings but not add one.
		/// </summary>
		public static bool CanVisitPage(Actions actions) {
			if (actions.IsInRole(Action.EditAllTimeOffBookings) || actions.IsInRole(Action.AddAllTimeOffBookings)) {
				return true;
			} 
			return false;
		}

		public static bool CanSavePage(Actions actions) {
			if (actions.IsInRole(Action.EditAllTimeOffBookings) || actions.IsInRole(Action.AddAllTimeOffBookings)) {
				return true;
			} 
			return false;
		}

		public static bool CanAddNewBooking(Actions actions) {
			return actions.IsInRole(Action.AddAllTimeOffBookings);
		}
	}
}
