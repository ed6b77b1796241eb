/*
 * Models skills, skill levels and the capabilities that pair them. A capability row stores a skill
 * id and a level id. Each skill loads its capabilities once and derives its levels by resolving
 * each row's level through the repository. ResetSkillLevels compares the current levels with the
 * wanted ones, removing and adding capability rows through RemoveLevel and AddLevel. Skills and
 * levels both check for duplicate names against every stored row, and can't be deleted while they
 * are used.
 */
using System;
using System.Collections;
using Belveren.Platform.Model;
using Belveren.Platform.Util;
using Belveren.Resourcing.Persistence;
using Gentle.Framework;

namespace Belveren.Resourcing.Model
{
	/// <summary>A skill, with the levels in which a resource may have it; each skill level is a capability.</summary>
	[TableName("skill")]
	public class Skill : DomainObject
	{
		private DomainCollection capabilities;

		public static Skill NewInstance(string name)
		{
			Skill skill = new Skill();
			skill.Name = name;
			return skill;
		}

		/// <summary>The skill of the id, or a new skill when there is none.</summary>
		public static Skill LoadInstance(DomainIdentity identity)
		{
			// A skill the repository can't find comes back as a new Skill.
			return SkillRepository.FindById(identity) ?? new Skill();
		}

		[TableColumn("name", true)]
		public string Name { get; set; }

		private DomainCollection Capabilities
		{
			get
			{
				if (capabilities == null)
					capabilities = new DomainCollection(IsNew ? null : CapabilityRepository.FindBySkill(IdString));
				return capabilities;
			}
		}

		public SkillLevel[] SkillLevels
		{
			get
			{
				ArrayList levels = new ArrayList();
				// Skips capabilities whose level can't be found.
				foreach (Capability capability in Capabilities)
					if (capability.SkillLevel != null)
						levels.Add(capability.SkillLevel);
				return (SkillLevel[])levels.ToArray(typeof(SkillLevel));
			}
		}

		public void AddLevel(SkillLevel level)
		{
			// Returns early if the level is already linked, so no duplicate capability is made.
			foreach (Capability capability in Capabilities)
				if (capability.SkillLevelIdString == level.IdString)
					return;
			Capability added = new Capability();
			added.SkillIdString = IdString;
			added.SkillLevelIdString = level.IdString;
			Capabilities.Add(added);
		}

		public void RemoveLevel(SkillLevel level)
		{
			// Loops over a copy so removing from Capabilities doesn't change the sequence being
			// walked.
			foreach (Capability capability in new ArrayList(Capabilities.ToArray(typeof(Capability))))
				if (capability.SkillLevelIdString == level.IdString)
					Capabilities.Remove(capability);
		}

		public void ResetSkillLevels(SkillLevel[] levels)
		{
			// Removes levels not in the new set, then adds the new ones, and AddLevel skips any
			// already present. With current {A, B} and new {B, C}, A is removed, B is skipped and
			// C is added.
			foreach (SkillLevel level in SkillLevels)
				if (Array.Find(levels, delegate(SkillLevel kept) { return kept.IdString == level.IdString; }) == null)
					RemoveLevel(level);
			foreach (SkillLevel level in levels)
				AddLevel(level);
		}

		public override DomainCollection[] DomainCollections
		{
			get { return new DomainCollection[] { Capabilities }; }
		}

		public override ValidationResult Validate()
		{
			// Returns at the first problem, so a missing name hides a duplicate one.
			if (string.IsNullOrEmpty(Name) || Name.Trim().Length == 0)
				return new ValidationResult("The name of the skill is required.", ValidationResult.ErrorCode.Required);
			// Compares with every stored skill using exact, case-sensitive string equality. The
			// skill's own row is excluded by identity.
			foreach (Skill other in SkillRepository.FindAll())
				if (other.Name == Name && !other.Identity.Equals(Identity))
					return new ValidationResult("The skill " + Name + " exists already.", ValidationResult.ErrorCode.NameAlreadyTaken);
			return new ValidationResult();
		}

		/// <summary>A skill can't be deleted while a resource has it.</summary>
		public ValidationResult CanDelete()
		{
			// One capability in use by any resource is enough to refuse.
			foreach (Capability capability in Capabilities)
				if (ResourceRepository.IsCapabilityUsed(capability.IdString))
					return new ValidationResult("The skill " + Name + " can't be deleted: resources have it.", ValidationResult.ErrorCode.FAILED);
			return new ValidationResult();
		}
	}

	/// <summary>A level in which a resource may have a skill.</summary>
	[Serializable]
	[TableName("skill_level")]
	public class SkillLevel : DomainObject
	{
		public static SkillLevel NewInstance(string name)
		{
			SkillLevel level = new SkillLevel();
			level.Name = name;
			return level;
		}

		public static SkillLevel LoadInstance(DomainIdentity identity)
		{
			return SkillLevelRepository.FindById(identity) ?? new SkillLevel();
		}

		[TableColumn("name", true)]
		public string Name { get; set; }

		public override ValidationResult Validate()
		{
			if (string.IsNullOrEmpty(Name) || Name.Trim().Length == 0)
				return new ValidationResult("The name of the skill level is required.", ValidationResult.ErrorCode.Required);
			foreach (SkillLevel other in SkillLevelRepository.FindAll())
				if (other.Name == Name && !other.Identity.Equals(Identity))
					return new ValidationResult("The skill level " + Name + " exists already.", ValidationResult.ErrorCode.NameAlreadyTaken);
			return new ValidationResult();
		}

		/// <summary>A level can't be deleted while a skill has it.</summary>
		public ValidationResult CanDelete()
		{
			// Any capability with this level blocks deletion, whether or not a resource has it.
			if (CapabilityRepository.FindByLevel(IdString).Length > 0)
				return new ValidationResult("The skill level " + Name + " can't be deleted: skills have it.", ValidationResult.ErrorCode.FAILED);
			return new ValidationResult();
		}
	}

	/// <summary>A skill in one of its levels: what a resource is able to do.</summary>
	[TableName("capability")]
	public class Capability : DomainObject
	{
		[TableColumn("skill_id", true)]
		public string SkillIdString { get; set; }

		[TableColumn("skill_level_id", true)]
		public string SkillLevelIdString { get; set; }

		public Skill Skill
		{
			// Queries the repository on every read; nothing is cached.
			get { return SkillRepository.FindById(SkillIdString); }
		}

		public SkillLevel SkillLevel
		{
			get { return SkillLevelRepository.FindById(new DomainIdentity(SkillLevelIdString)); }
		}
	}
}
