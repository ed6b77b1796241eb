using System;
using Belveren.Resourcing.Security;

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
