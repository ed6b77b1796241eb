using Belveren.Platform.Model;
using Belveren.Platform.Util;
using Belveren.WTO.Globalization;

namespace Belveren.WTO.Model
{
	/// <summary>The rule of the named model objects: a name is given, and no other object of the kind has it.</summary>
	internal static class NameValidation
	{
		public static ValidationResult Validate(string name, DomainObject self, DomainObject sameName)
		{
			GlobalizationHelper globalizationHelper = new GlobalizationHelper();
			// Null or whitespace-only names fail as Required.
			if (name == null || name.Trim().Length == 0)
				return new ValidationResult(globalizationHelper.GetValidationString("NameEmpty"), ValidationResult.ErrorCode.Required);
			// Finding the object itself, such as when saving without renaming, passes. A null
			// sameName skips the duplicate check.
			if (sameName != null && !sameName.Identity.Equals(self.Identity))
				return new ValidationResult(string.Format(globalizationHelper.GetValidationString("NameDuplicate"), name), ValidationResult.ErrorCode.NameAlreadyTaken);
			return new ValidationResult();
		}
	}
}
