/*
 * Allows the my-resources report page only when the given Actions object holds the
 * ViewMyResourcesReport action.
 */
using System;
using Belveren.Resourcing.Security;
using Action = Belveren.Resourcing.Security.Action;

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
