/*
 * Decides whether the page for a single time-off category may be opened and saved, and whether a
 * new category may be added, from the given Actions object.
 */
using System;
using Belveren.Resourcing.Security;
using Action = Belveren.Resourcing.Security.Action;

namespace Belveren.Resourcing.UI.Security {

	public class TimeOff {

		public static bool CanVisitPage(Actions actions) {
			// Edit or add alone lets a user open and save the page; CanAddNewTimeOffCategory needs
			// add itself.
			if (actions.IsInRole(Action.EditTimeOffCategory) || actions.IsInRole(Action.AddTimeOffCategory)) {
				return true;
			} 
			return false;
		}

		public static bool CanSavePage(Actions actions) {
			if (actions.IsInRole(Action.EditTimeOffCategory) || actions.IsInRole(Action.AddTimeOffCategory)) {
				return true;
			} 
			return false;
		}

		public static bool CanAddNewTimeOffCategory(Actions actions) {
			return actions.IsInRole(Action.AddTimeOffCategory);
		}
	}
}
