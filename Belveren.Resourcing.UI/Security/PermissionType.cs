/*
 * Decides whether the page for a single permission type may be opened and saved, and whether a new
 * permission type may be added, from the given Actions object.
 */
using System;
using Belveren.Resourcing.Security;
using Action = Belveren.Resourcing.Security.Action;

namespace Belveren.Resourcing.UI.Security {

	public class PermissionType {
		public static bool CanVisitPage(Actions actions) {
			// Visiting and saving share one rule, edit or add, so either right alone is enough;
			// CanAddNewPermissionType alone needs add.
			if (actions.IsInRole(Action.EditPermissionTypes) || actions.IsInRole(Action.AddPermissionTypes)) {
				return true;
			} 
			return false;
		}

		public static bool CanSavePage(Actions actions) {
			if (actions.IsInRole(Action.EditPermissionTypes) || actions.IsInRole(Action.AddPermissionTypes)) {
				return true;
			} 
			return false;
		}

		public static bool CanAddNewPermissionType(Actions actions) {
			return actions.IsInRole(Action.AddPermissionTypes);
		}
	}
}
