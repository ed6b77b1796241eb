/*
 * Gates the list of everyone's time-off bookings and its add, delete and edit controls, each check
 * asking the given Actions object about one "All" time-off booking action.
 */
using System;
using Belveren.Resourcing.Security;
using Action = Belveren.Resourcing.Security.Action;

namespace Belveren.Resourcing.UI.Security {

	public class BookTimeOffAdminList {
		/// <summary>
		/// Any one of view, edit, add or delete opens the list, so a delete-only user sees it; each
		/// Can method below then allows a single control by its matching action.
		/// </summary>
		public static bool CanVisitPage(Actions actions) {
			if (actions.IsInRole(Action.ViewAllTimeOffBookings) || actions.IsInRole(Action.EditAllTimeOffBookings) || 
				actions.IsInRole(Action.AddAllTimeOffBookings) || actions.IsInRole(Action.DeleteAllTimeOffBookings)) {
				return true;
			}
			return false;
		}
		public static bool CanAddBooking(Actions actions) {
			if (actions.IsInRole(Action.AddAllTimeOffBookings)) {
				return true;
			}
			return false;
		}

		public static bool CanDeleteBooking(Actions actions) {
			if (actions.IsInRole(Action.DeleteAllTimeOffBookings)) {
				return true;
			}
			return false;
		}

		public static bool CanEditBooking(Actions actions) {
			if (actions.IsInRole(Action.EditAllTimeOffBookings)) {
				return true;
			}
			return false;
		}
	}
}
