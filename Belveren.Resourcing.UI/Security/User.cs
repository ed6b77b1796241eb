/*
 * Decides whether the page for a single resource may be opened and saved, and whether a new
 * resource may be added, from the given Actions object.
 */
using System;
using Belveren.Resourcing.Security;
using Action = Belveren.Resourcing.Security.Action;

namespace Belveren.Resourcing.UI.Security {

	public class User {

		public static bool CanVisitPage(Actions actions) {
			// Edit or add alone opens and saves the page; only add allows creating a new resource.
			if (actions.IsInRole(Action.EditResource) || actions.IsInRole(Action.AddResource)) {
				return true;
			} 
			return false;
		}

		public static bool CanSavePage(Actions actions) {
			if (actions.IsInRole(Action.EditResource) || actions.IsInRole(Action.AddResource)) {
				return true;
			} 
			return false;
		}

		public static bool CanAddNewResource(Actions actions) {
			return actions.IsInRole(Action.AddResource);
		}
	}
}
