/*
 * Gates the list of time-off categories and its add, delete and edit controls, each check asking
 * the given Actions object about a single time-off category action.
 */
using System;
using Belveren.Resourcing.Security;
using Action = Belveren.Resourcing.Security.Action;

namespace Belveren.Resourcing.UI.Security {

	public class TimeOffList {
		public static bool CanVisitPage(Actions actions) {
			// A user holding any one of the four category actions may open the list; the methods
			// below then allow each control only for its own action.
			if (actions.IsInRole(Action.ViewTimeOffCategory) || actions.IsInRole(Action.EditTimeOffCategory)
				|| actions.IsInRole(Action.AddTimeOffCategory) || actions.IsInRole(Action.DeleteTimeOffCategory)) {
				return true;
			}
			return false;
		}
		public static bool CanAddTimeOff(Actions actions) {
			if (actions.IsInRole(Action.AddTimeOffCategory)) {
				return true;
			}
			return false;
		}

		public static bool CanDeleteTimeOff(Actions actions) {
			if (actions.IsInRole(Action.DeleteTimeOffCategory)) {
				return true;
			}
			return false;
		}

		public static bool CanEditTimeOff(Actions actions) {
			if (actions.IsInRole(Action.EditTimeOffCategory)) {
				return true;
			}
			return false;
		}
	}
}
