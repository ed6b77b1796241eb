/*
 * Persists application-wide settings as one row of system_preferences through Gentle column
 * attributes. The settings cover day-off and time-off tracking, hours per day, the timesheet
 * template, the mail server, paging sizes and the date format. Validate runs five independent
 * checks and merges their messages into one ValidationResult, so failures of several rules are
 * reported together. Each check localizes its message with a GlobalizationHelper built from the
 * current HTTP request's language preferences. Outside a web request it falls back to a default
 * helper.
 */
using System;
using Gentle.Common;
using Gentle.Framework;
using Belveren.Platform.Model;
using Belveren.Platform.Util;
using Belveren.WTO.Util;
using Belveren.WTO.Globalization;
using System.Web;


namespace Belveren.WTO.Model
{
	[TableName("system_preferences")]
	public class SystemPreferences : DomainObject
	{
		public SystemPreferences() : base() { }
		/// <summary>
		/// Builds a preferences object bound to the given identity, passed on to the DomainObject
		/// base.
		/// </summary>
		public SystemPreferences(DomainIdentity identity) : base(identity)
			{ }

		private int dayOffType = 0;
		[TableColumn("dayoff_type", true)]
		public int DayOffType
		{
			get { return this.dayOffType; }
			set { this.dayOffType = value; }
		}

		private int timeOffTrackingType;
		[TableColumn("timeoff_tracking_type")]
		public int TimeOffTrackingType
		{
			get { return this.timeOffTrackingType; }
			set { this.timeOffTrackingType = value; }
		}

		private double hoursPerDay;
		[TableColumn("hours_per_day", true)]
		public double HoursPerDay
		{
			get{ return this.hoursPerDay; }
			set{ this.hoursPerDay = value; }
		}

		private int timeOffResolution;
		[TableColumn("timeoff_resolution", true)]
		public int TimeOffResolution
		{
			get { return this.timeOffResolution; }
			set { this.timeOffResolution = value; }
		}

		private int timesheetTemplate = 0;
		[TableColumn("timesheet_template", true)]
		public int TimesheetTemplate
		{
			get { return this.timesheetTemplate; }
			set { this.timesheetTemplate = value; }
		}


		private string ettMailAddress = string.Empty;
		[TableColumn("ett_mail_address", true)]
		public string ETTMailAddress
		{
			get { return this.ettMailAddress; }
			set 
			{ 
				if(value != null)
				{
					this.ettMailAddress = value.Trim();
				}
				else
				{
					this.ettMailAddress = value;
				}
			}
		}

		private string holidayCalendarId = string.Empty;
		[TableColumn("holiday_calendar_id", true)]
		public string HolidayCalendarId
		{
			get { return this.holidayCalendarId; }
			set { this.holidayCalendarId = value; }
		}

		private int mailServerType = 0;
		[TableColumn("mail_server_type", true)]
		public int MailServerType
		{
			get { return this.mailServerType; }
			set { this.mailServerType = value; }
		}

		private string mailServer = string.Empty;
		[TableColumn("mail_server", true)]
		public string MailServer
		{
			get { return this.mailServer; }
			set { this.mailServer = value; }
		}

		private int mailServerPort = 0;
		[TableColumn("mail_server_port", true)]
		public int MailServerPort
		{
			get { return this.mailServerPort; }
			set { this.mailServerPort = value; }
		}

		private bool isNumeric = false;
		[TableColumn("is_numeric")]
		public bool IsNumeric
		{
			get { return this.isNumeric; }
			set { this.isNumeric = value; }
		}

		private bool isRequired = false;
		[TableColumn("is_required")]
		public bool IsRequired
		{
			get { return this.isRequired; }
			set { this.isRequired = value; }
		}

		/// <summary>
		/// The defaults of 10 records and 50 list items apply only until a stored value is
		/// assigned.
		/// </summary>
		private int recordsPerPage = 10;
		[TableColumn("records_page")]
		public int RecordsPerPage
		{
			get { return this.recordsPerPage; }
			set { this.recordsPerPage = value; }
		}

		private string dateFormat = string.Empty;
		[TableColumn("date_format")]
		public string ETTDateFormat
		{
			get { return this.dateFormat; }
			set { this.dateFormat = value; }
		}

		private int itemsPerList = 50;
		[TableColumn("items_list")]
		public int ItemsPerList
		{
			get { return this.itemsPerList; }
			set { this.itemsPerList = value; }
		}

		private string weekDaysOffNumber = string.Empty;
		[TableColumn("weekdaysoff_number", true)]
		public string WeekDaysOffNumber
		{
			get { return this.weekDaysOffNumber; }
			set { this.weekDaysOffNumber = value; }
		}


		/// <summary>
		/// Each check returns its own result, and AddMessages collects them all, so one failing
		/// check does not stop the later ones from running.
		/// </summary>
		public override ValidationResult Validate()
        {
            ValidationResult validation = new ValidationResult();
            validation.AddMessages(CheckEmailValidation());
			validation.AddMessages(CheckMailServerPort());
			validation.AddMessages(CheckRecordsPerPage());
			validation.AddMessages(CheckItemsPerList());
			validation.AddMessages(CheckWorkingHours());
			
            return validation;
        }

		/// <summary>
		/// HttpContext.Current is null off a request thread, for example in background work. The
		/// helper then gets no user language list.
		/// </summary>
		private GlobalizationHelper GetGlobalizationHelper()
		{
			if (HttpContext.Current == null)
				return new GlobalizationHelper();
			return new GlobalizationHelper(HttpContext.Current.Request.UserLanguages);
		}

		private ValidationResult CheckRecordsPerPage()
		{
			GlobalizationHelper h = this.GetGlobalizationHelper();
					
			// Zero or negative is rejected: 0 fails and 1 passes. There is no upper limit.
			if (this.RecordsPerPage < 1)
				return new ValidationResult( h.GetValidationString("InvalidRecordsPerPage"), ValidationResult.ErrorCode.VALIDATION_REQUIRED);

			return new ValidationResult();
		}		
		
		private ValidationResult CheckItemsPerList()
		{
			GlobalizationHelper h = this.GetGlobalizationHelper();
					
			// Same rule as RecordsPerPage, with its own message key.
			if (this.ItemsPerList < 1)
				return new ValidationResult( h.GetValidationString("ListItemsPerPage"), ValidationResult.ErrorCode.VALIDATION_REQUIRED);

			return new ValidationResult();
		}		
		private ValidationResult CheckMailServerPort()
		{
			GlobalizationHelper h = this.GetGlobalizationHelper();
					
			// Only negative ports are rejected; 0 passes, and so does any large value.
			if (MailServerPort < 0 )
				return new ValidationResult( h.GetValidationString("PortWholeNumber"), ValidationResult.ErrorCode.VALIDATION_REQUIRED);

			return new ValidationResult();
		}
		private ValidationResult CheckWorkingHours()
		{
			GlobalizationHelper h = this.GetGlobalizationHelper();
					
			// Exactly zero gets its own message before the range test. The accepted range is
			// greater than 0 and at most 24: 8 and 24 pass, while -1 and 24.5 fail with
			// InvalidWorkingHours.
			if (HoursPerDay == 0 )
				return new ValidationResult( h.GetValidationString("EmployeeHoursPerDayRange"), ValidationResult.ErrorCode.VALIDATION_REQUIRED);
			if (HoursPerDay < 0 || HoursPerDay > 24 )
				return new ValidationResult( h.GetValidationString("InvalidWorkingHours"), ValidationResult.ErrorCode.VALIDATION_REQUIRED);

			return new ValidationResult();
		}
		/// <summary>
		/// Public, so callers can check the address alone without running the full Validate.
		/// </summary>
		public ValidationResult CheckEmailValidation()
		{
			GlobalizationHelper h = this.GetGlobalizationHelper();
					
			// A blank or whitespace-only address passes. Only a non-blank address goes through
			// EmailValidation.IsValidFormat, and a failure there is reported as an invalid format,
			// not as a required-field error.
			if( this.ETTMailAddress.Trim().Equals(string.Empty) == false && EmailValidation.IsValidFormat( this.ETTMailAddress )==false )
				return new ValidationResult( h.GetValidationString("UserEmailValid"), ValidationResult.ErrorCode.VALIDATION_INVALID_FORMAT);

			return new ValidationResult();
		}
	}
}
