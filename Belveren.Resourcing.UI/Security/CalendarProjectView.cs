/*
 * Allows the project calendar page only when the given Actions object holds the ProjectCalendar
 * action.
 */
using System;
using Belveren.Resourcing.Security;
using Action = Belveren.Resourcing.Security.Action;

namespace Belveren.Resourcing.UI.Security {

	public class CalendarProjectView {
		public static bool CanVisitPage(Actions actions) {
			if (actions.IsInRole(Action.ProjectCalendar)) {
				return true;
			}
			return false;
		}
	}
}
