/*
 * Holds one dated holiday of a calendar, mapped to holiday_calendar_details. Validation checks
 * only the description, which must be non-blank and at most MaxDescriptionLength characters long.
 */
using System;
using Belveren.Platform.Model;
using Belveren.Platform.Util;
using Belveren.WTO.Globalization;
using Gentle.Framework;

namespace Belveren.WTO.Model
{
	/// <summary>One holiday of a holiday calendar.</summary>
	[TableName("holiday_calendar_details")]
	public class HolidayCalendarDetails : DomainObject
	{
		public const int MaxDescriptionLength = 50;

		private string holidayCalendarId = string.Empty;
		private DateTime holidayDate = DateTime.Today;
		private string description = string.Empty;
		private string iconName = string.Empty;

		[TableColumn("holiday_calendar_id", true)]
		public string HolidayCalendarId { get { return holidayCalendarId; } set { holidayCalendarId = value; } }

		[TableColumn("holiday_date", true)]
		public DateTime HolidayDate { get { return holidayDate; } set { holidayDate = value.Date; } }

		[TableColumn("description", true)]
		public string Description { get { return description; } set { description = value; } }

		[TableColumn("icon_name", false)]
		public string IconName { get { return iconName; } set { iconName = value; } }

		public HolidayCalendar HolidayCalendar
		{
			// This link is write-only: it keeps the calendar's IdString, or an empty id when given
			// null.
			set { HolidayCalendarId = value == null ? string.Empty : value.IdString; }
		}

		public ValidationResult DescriptionOfResonableSizeValidation()
		{
			// Blank means null, empty or all white space, and the message text is formatted with
			// "Description".
			if (Description == null || Description.Trim().Length == 0)
				return new ValidationResult(string.Format(new GlobalizationHelper().GetValidationString("holidayNameEmpty"), "Description"), ValidationResult.ErrorCode.Required);
			// The untrimmed length is checked, so 48 letters plus 3 trailing spaces make 51 and
			// fail.
			if (Description.Length > MaxDescriptionLength)
			{
				GlobalizationHelper globalizationHelper = new GlobalizationHelper();
				return new ValidationResult(globalizationHelper.GetValidationString("DescriptionMaxLength"), ValidationResult.ErrorCode.InputNotValid);
			}
			return new ValidationResult();
		}

		public override ValidationResult Validate()
		{
			return DescriptionOfResonableSizeValidation();
		}
	}
}
