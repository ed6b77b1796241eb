using System;
using Belveren.Resourcing.Security;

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
