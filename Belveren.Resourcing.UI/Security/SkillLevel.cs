/*
 * Gives skill level pages exactly the rights of skill pages by forwarding each check to Skill, so
 * changing a Skill rule changes both.
 */
using Belveren.Resourcing.Security;
using Belveren.Resourcing.UI.Security;

namespace Belveren.Resourcing.UI.Security {
	public class SkillLevel {

		public static bool CanVisitPage(Actions actions) {
			return Skill.CanVisitPage(actions);
		}

		public static bool CanSavePage(Actions actions) {
			return Skill.CanSavePage(actions);
		}

		public static bool CanAddNewSkillLevel(Actions actions) {
			return Skill.CanAddNewSkill(actions);
		}
	}
}
