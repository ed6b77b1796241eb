using System;
using Belveren.Resourcing.Security;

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
