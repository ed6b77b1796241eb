/*
 * Converts skill and skill-level DTOs into domain objects and back. It reads through
 * SkillRepository and SkillLevelRepository and writes through BaseRepository. Every method is
 * static and keeps no state; each call loads what it needs by the string Id in the DTO, wrapped in
 * a DomainIdentity. Methods returning SaveResultDTO run Validate and persist only when it passes,
 * while the other save paths store without validating. Deletes defer to the entity's CanDelete.
 */
namespace Belveren.Resourcing.Service
{
	using Belveren.Resourcing.Persistence;
	using Belveren.Resourcing.Model;
	using Belveren.Resourcing.DTO;
	using Belveren.Platform.Model;

	public class SkillService
	{
		/// <summary>
		/// Stores a skill built from the name alone, with no validation; any levels on the DTO are
		/// ignored, and the returned DTO carries the Identity read back after the save.
		/// </summary>
		public static SkillDTO AddSkill( SkillDTO newSkillDTO )
		{
			Skill skill = Skill.NewInstance( newSkillDTO.Name );
			BaseRepository.Save( skill );
			SkillDTO saveResultSkillDTO = new SkillDTO( skill.Name, skill.Identity.ToString() );
			return saveResultSkillDTO;
		}

		/// <summary>
		/// Inserts when Id is null and otherwise overwrites the stored skill. In both cases the
		/// level list ends up exactly the DTO's SkillLevelDtos, each resolved by Id from
		/// SkillLevelRepository.
		/// </summary>
		public static SaveResultDTO SaveSkill( SkillDTO skillDTO )
		{
			Skill skill;
			if ( skillDTO.Id != null )
			{
				skill = SkillRepository.FindById( new DomainIdentity( skillDTO.Id ));
				// Count is read once and index 0 is removed on each pass, so every level present
				// at the start is cleared; with three levels, whatever is first gets removed three
				// times.
				int count = skill.SkillLevels.Length; 
				for(int i =0; i<count; i++)
				{
					skill.RemoveLevel( skill.SkillLevels[0] );
				}
				skill.Name = skillDTO.Name;
			}
			else
			{
				skill = Skill.NewInstance( skillDTO.Name );
			}
			foreach( SkillLevelDTO skillLevelDTO in skillDTO.SkillLevelDtos )
			{
				SkillLevel skillLevel = SkillLevelRepository.FindById( new DomainIdentity( skillLevelDTO.Id ));
				skill.AddLevel( skillLevel );
			}
			// If validation fails nothing is stored and the result carries no Id, though the
			// loaded skill has already been changed in memory.
			Belveren.Platform.Util.ValidationResult result = skill.Validate();
			SaveResultDTO saveResultSkillDTO = new SaveResultDTO( result );
			if ( result.IsValid)
			{
				BaseRepository.Save( skill );
				saveResultSkillDTO.Id = skill.Identity.ToString();
			}
			return saveResultSkillDTO;
		}
		
		/// <summary>
		/// Index i fills the array in repository order; FindSkillLevelsBySkill loads each skill a
		/// second time by its Id to build the level list.
		/// </summary>
		public static SkillDTO[] FindAllSkills()
		{
			int i = 0;

			Skill[] skills = SkillRepository.FindAll();
			SkillDTO[] skillListDTOs = new SkillDTO[skills.Length];

			foreach( Skill skill in skills )
			{
				SkillDTO skillDTO = new SkillDTO( skill.Name, skill.Identity.ToString() );
				skillDTO.SkillLevelDtos = FindSkillLevelsBySkill(skillDTO);
				skillListDTOs[i++] = skillDTO;
			}
			return skillListDTOs;
		}

		public static SkillDTO FindSkillById( string id )
		{
			// Null entries in SkillLevels are skipped; with no real levels the DTO keeps an empty
			// array rather than null.
			Skill skill = SkillRepository.FindById( new DomainIdentity( id )); 
			SkillDTO skillDTO = new SkillDTO( skill.Name, skill.Identity.ToString() );
			skillDTO.SkillLevelDtos = new SkillLevelDTO[0];
			System.Collections.ArrayList al = new System.Collections.ArrayList();
			foreach( SkillLevel skillLevel in skill.SkillLevels )
			{
				if( skillLevel != null )
					al.Add( new SkillLevelDTO(skillLevel.Name, skillLevel.Identity.ToString() ));
			}
			if( al.Count > 0 )
				skillDTO.SkillLevelDtos = (SkillLevelDTO []) al.ToArray( typeof(SkillLevelDTO) );
			return skillDTO;
		}
		public static SkillLevelDTO FindSkillLevelById( string id )
		{
			SkillLevel skillLevel = SkillLevelRepository.FindById( new DomainIdentity( id )); 
			SkillLevelDTO skillLevelDTO = new SkillLevelDTO( skillLevel.Name, skillLevel.Identity.ToString() );
			return skillLevelDTO;
		}
		/// <summary>
		/// Returns NotFound without touching the store when the Id matches nothing; otherwise the
		/// result of CanDelete is returned unchanged and decides the delete.
		/// </summary>
		public static Belveren.Platform.Util.ValidationResult RemoveSkillById( string id )
		{
			Skill skill = SkillRepository.FindById( new DomainIdentity( id )); 
			if ( skill == null )
				return new Belveren.Platform.Util.ValidationResult("Cannot delete. Specified skill does not exist.",Belveren.Platform.Util.ValidationResult.ErrorCode.NotFound);
			Belveren.Platform.Util.ValidationResult result = skill.CanDelete();
			if (result.IsValid)
				BaseRepository.Delete(skill);
			return result;

		}

		/// <summary>
		/// Uses the same insert-or-update rule as SaveSkill, keyed on a null Id, and sets the Id on
		/// the result only when Validate passes.
		/// </summary>
		public static SaveResultDTO AddSkillLevel( SkillLevelDTO newSkillLevelDTO )
		{
			SkillLevel skillLevel;
			if( newSkillLevelDTO.Id != null )
			{
				skillLevel = SkillLevelRepository.FindById(new DomainIdentity( newSkillLevelDTO.Id ));
				skillLevel.Name = newSkillLevelDTO.Name;
			}
			else
			{
				skillLevel = SkillLevel.NewInstance( newSkillLevelDTO.Name );
			}
			Belveren.Platform.Util.ValidationResult result = skillLevel.Validate();
			SaveResultDTO saveResultSkillLevelDTO = new SaveResultDTO( result );
			if ( result.IsValid)
			{
				BaseRepository.Save( skillLevel );
				saveResultSkillLevelDTO.Id = skillLevel.Identity.ToString();
			}
			return saveResultSkillLevelDTO;
		}

		/// <summary>
		/// Like AddSkillLevel, but stores without validating and returns the saved name and Id.
		/// </summary>
		public static SkillLevelDTO SaveSkillLevel( SkillLevelDTO newSkillLevelDTO )
		{
			SkillLevel skillLevel;
			if( newSkillLevelDTO.Id != null )
			{
				skillLevel = SkillLevelRepository.FindById(new DomainIdentity( newSkillLevelDTO.Id ));
				skillLevel.Name = newSkillLevelDTO.Name;
			}
			else
			{
				skillLevel = SkillLevel.NewInstance( newSkillLevelDTO.Name );
			}
			BaseRepository.Save( skillLevel );
			return new SkillLevelDTO( skillLevel.Name, skillLevel.Identity.ToString() );
		}

		public static SkillLevelDTO[] FindAllSkillLevels()
		{
			int i = 0;
			
			SkillLevel[] skillLevels = SkillLevelRepository.FindAll();
			SkillLevelDTO[] skillLevelDTOs = new SkillLevelDTO[skillLevels.Length];

			foreach( SkillLevel skillLevel in skillLevels )
			{
				SkillLevelDTO skillLevelDTO = new SkillLevelDTO( skillLevel.Name, skillLevel.Identity.ToString() );
				skillLevelDTOs[i++] = skillLevelDTO;
			}
			return skillLevelDTOs;
		}

		/// <summary>
		/// Treats the array as the full wanted set. Every stored level whose Identity string
		/// matches no DTO Id is deleted, then each DTO with a null Id becomes a new level. DTOs
		/// that already have an Id only keep their level; their names are not written back.
		/// </summary>
		public static void SaveSkillLevels( SkillLevelDTO[] skillLevelDTOs )
		{
			SkillLevel[] skillLevels = SkillLevelRepository.FindAll();
			foreach ( SkillLevel skillLevel in skillLevels )
			{
				bool skillLevelExist = false;
				foreach( SkillLevelDTO skillLevelDTO in skillLevelDTOs )
				{
					if ( skillLevelDTO.Id == skillLevel.Identity.ToString() )
						skillLevelExist = true;
				}
				if ( !skillLevelExist )
					BaseRepository.Delete( skillLevel );
			}
			foreach ( SkillLevelDTO skillLevelDTO in skillLevelDTOs )
			{
				if ( skillLevelDTO.Id == null )
				{
					SkillLevel skillLevel = SkillLevel.NewInstance( skillLevelDTO.Name );
					BaseRepository.Save(skillLevel);
				}
			}
		}

		/// <summary>
		/// The array is sized to the full SkillLevels length, but null levels are skipped, so
		/// trailing slots stay null; for example, levels [A, null, B] give [A, B, null].
		/// </summary>
		public static SkillLevelDTO[] FindSkillLevelsBySkill( SkillDTO skillDTO)
		{
			Skill skill = SkillRepository.FindById( new DomainIdentity( skillDTO.Id ) );
			SkillLevel[] skillLevels = skill.SkillLevels;
			SkillLevelDTO[] skillLevelDTOs = new SkillLevelDTO[skillLevels.Length];
			int i = 0;
			foreach( SkillLevel skillLevel in skillLevels )
			{
				if ( skillLevel != null )
				{
					SkillLevelDTO skillLevelDTO = new SkillLevelDTO( skillLevel.Name, skillLevel.Identity.ToString() );
					skillLevelDTOs[i++] = skillLevelDTO;
				}
			}
			return skillLevelDTOs;
		}
		
		public static Belveren.Platform.Util.ValidationResult RemoveSkillLevelById( string id )
		{
			SkillLevel skillLevel = SkillLevelRepository.FindById( new DomainIdentity( id )); 
			if ( skillLevel == null )
				return new Belveren.Platform.Util.ValidationResult("Cannot delete. Specified skill level does not exist.",Belveren.Platform.Util.ValidationResult.ErrorCode.NotFound);
			Belveren.Platform.Util.ValidationResult result = skillLevel.CanDelete();
			if (result.IsValid)
				BaseRepository.Delete(skillLevel);
			return result;
		}

		/// <summary>
		/// The level is not loaded from the store: a new instance gets the DTO's name and is given
		/// the DTO's Id as its Identity before being attached to the skill.
		/// </summary>
		public static void AddSkillLevelToSkill( SkillDTO skillDTO, SkillLevelDTO skillLevelDTO )
		{
			Skill skill = SkillRepository.FindById( new DomainIdentity( skillDTO.Id ));
			SkillLevel skillLevel = SkillLevel.NewInstance(skillLevelDTO.Name);
			skillLevel.Identity = new DomainIdentity( skillLevelDTO.Id );
			skill.AddLevel( skillLevel );
			BaseRepository.Save( skill );
		}
		/// <summary>
		/// Removes at most one level, the first whose Identity string equals the DTO Id; the break
		/// ends the enumeration right after the list changes. The skill is saved even when nothing
		/// matched.
		/// </summary>
		public static void RemoveSkillLevelFromSkill( SkillDTO skillDTO, SkillLevelDTO skillLevelDTO )
		{
			Skill skill = SkillRepository.FindById( new DomainIdentity( skillDTO.Id ));
			int idx = 0;
			foreach ( SkillLevel astSkillLevel in skill.SkillLevels )
			{
				if ( astSkillLevel.Identity.ToString() == skillLevelDTO.Id )
				{
					skill.RemoveLevel( skill.SkillLevels[idx] );
					break;
				}
				idx++;
			}
			BaseRepository.Save( skill );
		}
	}
}
