/*
 * Allows the project breakdown report page only when the given Actions object holds
 * ViewProjectBreakdownReport; the check is static.
 */
using System;
using Belveren.Resourcing.Security;
using Action = Belveren.Resourcing.Security.Action;

namespace Belveren.Resourcing.UI.Security{
	public class ProjectBreakdownReport{
		public ProjectBreakdownReport(){
		}

		public static bool CanVisitPage(Actions actions) {
			if (actions.IsInRole(Action.ViewProjectBreakdownReport)) {
				return true;
			} 
			return false;
		}
	}
}
