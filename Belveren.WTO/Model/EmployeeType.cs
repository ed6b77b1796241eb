/*
 * Maps a row of employee_type with a name, description and enabled flag. CanDelete blocks removal
 * while employees use the type, and Validate checks the name.
 */
using Belveren.Platform.Model;
using Belveren.Platform.Util;
using Belveren.WTO.Globalization;
using Belveren.WTO.Persistence;
using Gentle.Framework;

namespace Belveren.WTO.Model
{
	/// <summary>A kind of employee (full time, part time, ...).</summary>
	[TableName("employee_type")]
	public class EmployeeType : DomainObject
	{
		private string name = string.Empty;
		private string description = string.Empty;
		private bool enabled = true;

		[TableColumn("name", true)]
		public string Name { get { return name; } set { name = value; } }

		[TableColumn("description", false)]
		public string Description { get { return description; } set { description = value; } }

		[TableColumn("enabled", true)]
		public bool Enabled { get { return enabled; } set { enabled = value; } }

		public string EmployeeTypeId
		{
			get { return IdString; }
		}

		/// <summary>A type can't be deleted while employees have it.</summary>
		public ValidationResult CanDelete(string id)
		{
			// The lookup uses the id passed in, but the CanNotDeleteInUse message is formatted
			// with this type's Name.
			if (EmployeeRepository.FindByEmployeeTypeID(id).Length > 0)
			{
				GlobalizationHelper globalizationHelper = new GlobalizationHelper();
				return new ValidationResult(string.Format(globalizationHelper.GetValidationString("CanNotDeleteInUse"), Name), ValidationResult.ErrorCode.CANNOT_UPDATE_CHILD_DATA);
			}
			return new ValidationResult();
		}

		public override ValidationResult Validate()
		{
			// NameValidation receives the name, this object and every type that FindByName returns
			// for that name, and it decides the result.
			return NameValidation.Validate(Name, this, EmployeeTypeRepository.FindByName(Name));
		}
	}
}
