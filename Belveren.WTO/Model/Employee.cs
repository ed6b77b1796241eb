/*
 * Maps a row of employee, linking by id to a security user, employee type, holiday calendar,
 * supervisor and approval path, and holding hours, cost and dates. The User is fetched lazily by
 * SecurityUserId and cached. The name properties read through it and give empty text when there is
 * no user. CanDelete refuses while anyone reports to the given id, and Validate accepts every
 * employee.
 */
using System;
using Belveren.Platform.Model;
using Belveren.Platform.Util;
using Belveren.WTO.Globalization;
using Belveren.WTO.Persistence;
using Belveren.WTO.Util;
using Gentle.Framework;

namespace Belveren.WTO.Model
{
	/// <summary>
	/// An employee: the working details of a user (type, holiday calendar, supervisor, hours).
	/// </summary>
	[TableName("employee")]
	public class Employee : DomainObject
	{
		#region Members
		private string securityUserId;
		private string employeeTypeId;
		private string holidayCalendarId;
		private string reportingTo;
		private double hoursPerDay;
		private string employeeId;
		private string daysOff;
		/// <summary>
		/// A new employee joins on the day the object is made, and its cost starts at
		/// Constants.EMPTY_COST_PER_HOUR.
		/// </summary>
		private DateTime joiningDate = DateTime.Today;
		private bool enabled = true;
		private double costPerHour = Constants.EMPTY_COST_PER_HOUR;
		private string approvalPathId;
		private User user;
		#endregion

		#region Properties
		[TableColumn("security_user_id", false)]
		public string SecurityUserId
		{
			get { return securityUserId; }
			// Drops the cached user, so the next User read fetches the one that matches the new
			// id.
			set { securityUserId = value; user = null; }
		}

		[TableColumn("employee_type_id", false)]
		public string EmployeeTypeId
		{
			get { return employeeTypeId; }
			set { employeeTypeId = value; }
		}

		[TableColumn("holiday_calendar_id", false)]
		public string HolidayCalendarId
		{
			get { return holidayCalendarId; }
			set { holidayCalendarId = value; }
		}

		[TableColumn("reporting_to", false)]
		public string ReportingTo
		{
			get { return reportingTo; }
			set { reportingTo = value; }
		}

		[TableColumn("hours_per_day", false)]
		public double HoursPerDay
		{
			get { return hoursPerDay; }
			set { hoursPerDay = value; }
		}

		/// <summary>The employee's code in the company.</summary>
		[TableColumn("employee_id", false)]
		public string EmployeeId
		{
			get { return employeeId; }
			set { employeeId = value; }
		}

		/// <summary>The days of the week off, as day numbers separated by commas.</summary>
		[TableColumn("days_off", false)]
		public string DaysOff
		{
			get { return daysOff; }
			set { daysOff = value; }
		}

		[TableColumn("joining_date", true)]
		public DateTime JoiningDate
		{
			get { return joiningDate; }
			set { joiningDate = value; }
		}

		[TableColumn("enabled", true)]
		public bool Enabled
		{
			get { return enabled; }
			set { enabled = value; }
		}

		[TableColumn("cost_per_hour", false)]
		public double CostPerHour
		{
			get { return costPerHour; }
			set { costPerHour = value; }
		}

		[TableColumn("approval_path_id", false)]
		public string ApprovalPathId
		{
			get { return approvalPathId; }
			set { approvalPathId = value; }
		}

		/// <summary>
		/// These four properties carry no TableColumn attribute, so they are outside the employee
		/// table mapping.
		/// </summary>
		public string DepartmentId { get; set; }
		public string OvertimeType { get; set; }
		public DateTime TerminationDate { get; set; }
		public string TimesheetPeriodType { get; set; }

		/// <summary>The user that this employee is.</summary>
		public User User
		{
			get
			{
				// Only a found user is cached: when FindById returns null, every later read
				// queries again.
				if (user == null && securityUserId != null)
					user = UserRepository.FindById(securityUserId);
				return user;
			}
		}

		public string UserName
		{
			get { return User == null ? string.Empty : User.UserName; }
		}

		public string EmployeeFullName
		{
			get { return User == null ? string.Empty : User.EmployeeNameFormatted; }
		}

		public string EmployeeCode
		{
			// The identity as text, unlike EmployeeId, which holds the company's own code.
			get { return Identity.ToString(); }
		}
		#endregion

		#region Methods
		/// <summary>
		/// An employee can't be deleted while other employees report to it.
		/// </summary>
		public ValidationResult CanDelete(string employeeId)
		{
			// Checks the id passed in, not this object's identity, while the message names this
			// object's EmployeeFullName, so the caller should pass this employee's own id.
			if (EmployeeRepository.FindByReportingTo(employeeId).Length > 0)
			{
				GlobalizationHelper globalizationHelper = new GlobalizationHelper();
				return new ValidationResult(string.Format(globalizationHelper.GetValidationString("CanNotDeleteInUse"), EmployeeFullName), ValidationResult.ErrorCode.CANNOT_UPDATE_CHILD_DATA);
			}
			return new ValidationResult();
		}

		public override ValidationResult Validate()
		{
			// No field is checked, so every employee passes.
			return new ValidationResult();
		}
		#endregion
	}
}
