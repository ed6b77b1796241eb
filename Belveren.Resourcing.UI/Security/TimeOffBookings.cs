/*
 * Gates the list of a user's own time-off bookings and its controls, using only the "My" booking
 * actions on the given Actions object.
 */
using System;
using Belveren.Resourcing.Security;
using Action = Belveren.Resourcing.Security.Action;

namespace Belveren.Resourcing.UI.Security {

	public class TimeOffBookings {
		public static bool CanVisitPage(Actions actions) {
			// Any one of view, edit, add or delete over the user's own bookings opens the list;
			// each Can method below then allows one control by its single matching action.
			if (actions.IsInRole(Action.ViewMyTimeOffBookings) || actions.IsInRole(Action.EditMyTimeOffBookings) || 
				actions.IsInRole(Action.AddMyTimeOffBookings) || actions.IsInRole(Action.DeleteMyTimeOffBookings)) {
				return true;
			}
			return false;
		}
		public static bool CanAddBooking(Actions actions) {
			if (actions.IsInRole(Action.AddMyTimeOffBookings)) {
				return true;
			}
			return false;
		}

		public static bool CanDeleteBooking(Actions actions) {
			if (actions.IsInRole(Action.DeleteMyTimeOffBookings)) {
				return true;
			}
			return false;
		}

		public static bool CanEditBooking(Actions actions) {
			if (actions.IsInRole(Action.EditMyTimeOffBookings)) {
				return true;
			}
			return false;
		}
	}
}
