/*
 * Gates the system preference page; visiting and saving both need the ChangeSystemPreference
 * action, so anyone who can open the page can also save it.
 */
using System;
using Belveren.Resourcing.Security;
using Action = Belveren.Resourcing.Security.Action;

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
