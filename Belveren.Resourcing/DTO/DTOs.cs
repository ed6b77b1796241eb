using Belveren.Platform.Util;

namespace Belveren.Resourcing.DTO
{
	/// <summary>A skill as the pages show it, with its levels.</summary>
	public class SkillDTO
	{
		public SkillDTO(string name, string id)
		{
			Name = name;
			Id = id;
		}

		public string Id { get; private set; }
		public string Name { get; private set; }
		/// <summary>
		/// The levels are set after construction and are null until then.
		/// </summary>
		public SkillLevelDTO[] SkillLevelDtos { get; set; }
	}

	public class SkillLevelDTO
	{
		public SkillLevelDTO(string name, string id)
		{
			Name = name;
			Id = id;
		}

		public string Id { get; private set; }
		public string Name { get; private set; }
	}

	public class TimeOffDTO
	{
		public string Id { get; set; }
		public string Name { get; set; }
	}

	public class TimeOffListDTO
	{
		public string Id { get; set; }
		public string Name { get; set; }
	}

	/// <summary>A project as the project list shows it.</summary>
	public class TaskListDTO
	{
		public string Id { get; set; }
		public string Name { get; set; }
		public System.DateTime StartDate { get; set; }
		public System.DateTime EndDate { get; set; }
		public bool Enabled { get; set; }
	}

	/// <summary>What a save gave: the id of the object saved, or why it was not saved.</summary>
	public class SaveResultDTO
	{
		/// <summary>
		/// For a failed save, Id stays null and the result holds the reasons.
		/// </summary>
		public SaveResultDTO(ValidationResult validationResult)
		{
			ValidationResult = validationResult;
		}

		/// <summary>
		/// For a successful save, ValidationResult is an empty result rather than null, so callers
		/// can test it either way.
		/// </summary>
		public SaveResultDTO(string id)
		{
			Id = id;
			ValidationResult = new ValidationResult();
		}

		public string Id { get; set; }
		public ValidationResult ValidationResult { get; private set; }
	}
}
