/*
 * Gates the project list and its add, delete and edit controls, checking project actions on the
 * given Actions object.
 */
using System;
using Belveren.Resourcing.Security;
using Action = Belveren.Resourcing.Security.Action;

namespace Belveren.Resourcing.UI.Security {

	public class ProjectList {
		/// <summary>
		/// Any single project action, including delete alone, opens the list; each method below
		/// then allows only the control that matches one action.
		/// </summary>
		public static bool CanVisitPage(Actions actions) {
			if (actions.IsInRole(Action.ViewProject) || actions.IsInRole(Action.EditProject)
				|| actions.IsInRole(Action.AddProject) || actions.IsInRole(Action.DeleteProject)) {
				return true;
			} 
			return false;
		}
		public static bool CanAddProject(Actions actions) {
			if (actions.IsInRole(Action.AddProject)) {
				return true;
			} 
			return false;
		}
		public static bool CanDeleteProject(Actions actions) {
			if (actions.IsInRole(Action.DeleteProject)) {
				return true;
			} 
			return false;
		}
		public static bool CanEditProject(Actions actions) {
			if (actions.IsInRole(Action.EditProject)) {
				return true;
			} 
			return false;
		}
	}
}
