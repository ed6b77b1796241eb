using System;
using Belveren.Resourcing.Security;

namespace Belveren.Resourcing.UI.Security {

	public class MyResourcesReport {
		public static bool CanVisitPage(Actions actions) {
			if (actions.IsInRole(Action.ViewMyResourcesReport)) {
				return true;
			}
			return false;
		}
	}
}
