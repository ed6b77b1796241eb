/*
 * Gates the resource list and its add, delete and edit controls, each one asking the given Actions
 * object about a single resource action.
 */
using System;
using Belveren.Resourcing.Security;
using Action = Belveren.Resourcing.Security.Action;

namespace Belveren.Resourcing.UI.Security {

	public class UserList {
		/// <summary>
		/// Any one of the four resource actions opens the list; each Can method below then allows
		/// one control by its matching action alone.
		/// </summary>
		public static bool CanVisitPage(Actions actions) {
			if (actions.IsInRole(Action.ViewResource) || actions.IsInRole(Action.EditResource)
				|| actions.IsInRole(Action.AddResource) || actions.IsInRole(Action.DeleteResource)) {
				return true;
			} 
			return false;
		}
		public static bool CanAddResource(Actions actions) {
			if (actions.IsInRole(Action.AddResource)) {
				return true;
			} 
			return false;
		}
		public static bool CanDeleteResource(Actions actions) {
			if (actions.IsInRole(Action.DeleteResource)) {
				return true;
			} 
			return false;
		}
		public static bool CanEditResource(Actions actions) {
			if (actions.IsInRole(Action.EditResource)) {
				return true;
			} 
			return false;
		}
	}
}
