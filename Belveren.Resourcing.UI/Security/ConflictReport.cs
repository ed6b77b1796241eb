/*
 * Allows the conflict report page only when the given Actions object holds the ViewConflictReport
 * action.
 */
using System;
using Belveren.Resourcing.Security;
using Action = Belveren.Resourcing.Security.Action;

namespace Belveren.Resourcing.UI.Security {

	public class ConflictReport {
		public static bool CanVisitPage(Actions actions) {
			if (actions.IsInRole(Action.ViewConflictReport)) {
				return true;
			}
			return false;
		}
	}
}
