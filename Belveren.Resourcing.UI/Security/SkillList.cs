/*
 * Gates the skill list and its add, delete and edit controls, each check asking the given Actions
 * object about one skill action; SkillLevelList reuses these rules.
 */
using System;
using Belveren.Resourcing.Security;
using Action = Belveren.Resourcing.Security.Action;

namespace Belveren.Resourcing.UI.Security {

	public class SkillList {

		public static bool CanVisitPage(Actions actions) {
			// Any single skill action opens the list; the Can methods below each allow just the
			// one control that matches their action.
			if (actions.IsInRole(Action.ViewSkill) || actions.IsInRole(Action.EditSkill)
				|| actions.IsInRole(Action.AddSkill) || actions.IsInRole(Action.DeleteSkill)) {
				return true;
			} 
			return false;
		}
		public static bool CanAddSkill(Actions actions) {
			if (actions.IsInRole(Action.AddSkill)) {
				return true;
			} 
			return false;
		}
		public static bool CanDeleteSkill(Actions actions) {
			if (actions.IsInRole(Action.DeleteSkill)) {
				return true;
			} 
			return false;
		}
		public static bool CanEditSkill(Actions actions) {
			if (actions.IsInRole(Action.EditSkill)) {
				return true;
			} 
			return false;
		}
	}
}
