/*
 * Gates the permission type list and its add, delete and edit controls, each one asking the given
 * Actions object about a single permission type action.
 */
using System;
using Belveren.Resourcing.Security;
using Action = Belveren.Resourcing.Security.Action;

namespace Belveren.Resourcing.UI.Security {

	public class PermissionTypeList {
		/// <summary>
		/// View, edit, add or delete alone each open the list; the three Can methods below then
		/// allow only the control that matches their one action.
		/// </summary>
		public static bool CanVisitPage(Actions actions) {
			if (actions.IsInRole(Action.ViewPermissionTypes) || actions.IsInRole(Action.EditPermissionTypes)
				|| actions.IsInRole(Action.AddPermissionTypes) || actions.IsInRole(Action.DeletePermissionTypes)) {
				return true;
			}
			return false;
		}
		public static bool CanAddPermissionType(Actions actions) {
			if (actions.IsInRole(Action.AddPermissionTypes)) {
				return true;
			}
			return false;
		}

		public static bool CanDeletePermissionType(Actions actions) {
			if (actions.IsInRole(Action.DeletePermissionTypes)) {
				return true;
			}
			return false;
		}

		public static bool CanEditPermissionType(Actions actions) {
			if (actions.IsInRole(Action.EditPermissionTypes)) {
				return true;
			}
			return false;
		}
	}
}
