/*
 * Decides whether the page for a single project may be opened and saved, and whether a new project
 * may be created, from the given Actions object.
 */
using System;
using Belveren.Resourcing.Security;
using Action = Belveren.Resourcing.Security.Action;

namespace Belveren.Resourcing.UI.Security {

	public class Project {

		public static bool CanVisitPage(Actions actions) {
			// Edit or add rights open and save the page; only add allows starting a new project.
			if (actions.IsInRole(Action.EditProject) || actions.IsInRole(Action.AddProject)) {
				return true;
			} 
			return false;
		}

		public static bool CanSavePage(Actions actions) {
			if (actions.IsInRole(Action.EditProject) || actions.IsInRole(Action.AddProject)) {
				return true;
			} 
			return false;
		}

		public static bool CanAddNewProject(Actions actions) {
			return actions.IsInRole(Action.AddProject);
		}
	}
}
