/*
 * Offers only a save check: replacing the license key needs the ReplaceLicense action, and no
 * visit check exists here.
 */
using System;
using Belveren.Resourcing.Security;
using Action = Belveren.Resourcing.Security.Action;

namespace Belveren.Resourcing.UI.Security {

	public class LicenseKey {

		public static bool CanSavePage(Actions actions) {
			if (actions.IsInRole(Action.ReplaceLicense)) {
				return true;
			}
			return false;
		}
	}
}
