/*
 * Decides whether the page for a single skill may be opened and saved, and whether a new skill may
 * be added, from the given Actions object.
 */
using System;
using Belveren.Resourcing.Security;
using Action = Belveren.Resourcing.Security.Action;

namespace Belveren.Resourcing.UI.Security {

	public class Skill {

		public static bool CanVisitPage(Actions actions) {
			// Edit or add opens and saves the page; only add allows a new skill.
			if (actions.IsInRole(Action.EditSkill) || actions.IsInRole(Action.AddSkill)) {
				return true;
			} 
			return false;
		}

		public static bool CanSavePage(Actions actions) {
			if (actions.IsInRole(Action.EditSkill) || actions.IsInRole(Action.AddSkill)) {
				return true;
			} 
			return false;
		}

		public static bool CanAddNewSkill(Actions actions) {
			return actions.IsInRole(Action.AddSkill);
		}
	}
}
