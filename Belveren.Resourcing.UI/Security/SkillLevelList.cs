/*
 * Gives the skill level list the same rights as the skill list by forwarding each check to
 * SkillList, so its view, add, delete and edit rules also govern skill levels.
 */
using Belveren.Resourcing.Security;
using Belveren.Resourcing.UI.Security;

namespace Belveren.Resourcing.UI.Security {
	public class SkillLevelList {

		public static bool CanVisitPage(Actions actions) {
			return SkillList.CanVisitPage(actions);
		}

		public static bool CanAddSkillLevel(Actions actions) {
			return SkillList.CanAddSkill(actions);
		}
		public static bool CanDeleteSkillLevel(Actions actions) {
			return SkillList.CanDeleteSkill(actions);
		}
		public static bool CanEditSkillLevel(Actions actions) {
			return SkillList.CanEditSkill(actions);
		}
	}
}
