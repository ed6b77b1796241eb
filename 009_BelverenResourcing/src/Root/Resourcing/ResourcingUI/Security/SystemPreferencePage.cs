using System;
using Belveren.Resourcing.Security;

namespace Belveren.Resourcing.UI.Security {

	public class SystemPreferencePage {
		public static bool CanVisitPage(Actions actions) {
			if (actions.IsInRole(Action.ChangeSystemPreference)) {
				return true;
			}
			return false;
		}

		public static bool CanSavePage(Actions actions) {
			if (actions.IsInRole(Action.ChangeSystemPreference)) {
				return true;
			}
			return false;
		}
	}
}
