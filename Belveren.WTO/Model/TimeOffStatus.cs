/*
 * Builds the rows and panel entries of the time-off status report. TimeOffStatus carries a
 * request's stored columns and derives its display values on demand by looking up the employee,
 * the supervisor and the time-off type through the repositories. It computes the remaining balance
 * through EmployeeAccrueResetRepository. TimeOffDetails holds one panel entry, and the two sorters
 * order report rows and lifecycle records.
 */
using System;
using System.Collections;
using System.Data;
using Belveren.Platform.Model;
using Belveren.Platform.Util;
using Belveren.WTO.Persistence;
using Belveren.WTO.Util;
using Gentle.Framework;

namespace Belveren.WTO.Model
{
	/// <summary>A row of the time-off status report: a time-off request with the names the report shows.</summary>
	public class TimeOffStatus : DomainObject
	{
		private DateTime startDate;
		private DateTime endDate;
		private int status;
		private string timeoffTypeId = string.Empty;
		private string enteredForId = string.Empty;
		private double duration;

		[TableColumn("start_date")]
		public DateTime StartDate { get { return startDate; } set { startDate = value; } }

		[TableColumn("end_date")]
		public DateTime EndDate { get { return endDate; } set { endDate = value; } }

		[TableColumn("status")]
		public int Status { get { return status; } set { status = value; } }

		[TableColumn("timeoff_type_id")]
		public string TimeoffTypeId { get { return timeoffTypeId; } set { timeoffTypeId = value; } }

		[TableColumn("entered_for_id")]
		public string EnteredForId { get { return enteredForId; } set { enteredForId = value; } }

		[TableColumn("duration")]
		public double TimeOffDuration { get { return duration; } set { duration = value; } }

		/// <summary>
		/// The employee is fetched anew on each access, so a property that reads it twice makes two
		/// lookups.
		/// </summary>
		private Employee Employee
		{
			get { return EmployeeRepository.FindById(EnteredForId); }
		}

		private ExceptionType ExceptionType
		{
			get { return ExceptionTypeRepository.FindById(TimeoffTypeId); }
		}

		public string TimeOffType
		{
			get { return ExceptionType == null ? string.Empty : ExceptionType.Name; }
		}

		/// <summary>"Y" when the time-off type is disabled.</summary>
		public string TimeOffTypeDisabled
		{
			// A missing type counts as enabled and gives "N".
			get { return ExceptionType != null && !ExceptionType.Enabled ? "Y" : "N"; }
		}

		public string ApprovalStatus
		{
			// Gives the enum member's name, and a number with no matching member comes out as its
			// digits.
			get { return ((Constants.TimeoffStatus)Status).ToString(); }
		}

		public string EmployeeUserName
		{
			get { return Employee == null ? string.Empty : Employee.UserName; }
		}

		/// <summary>"Y" when the employee is disabled.</summary>
		public string EmployeeDisabled
		{
			get { return Employee != null && !Employee.Enabled ? "Y" : "N"; }
		}

		public string ReportingToUserName
		{
			get
			{
				// Makes two lookups: the employee, then the employee whose id is in ReportingTo.
				// If either is missing, the name is empty.
				Employee supervisor = Employee == null ? null : EmployeeRepository.FindById(Employee.ReportingTo);
				return supervisor == null ? string.Empty : supervisor.UserName;
			}
		}

		public double HoursPerDay
		{
			// Falls back to Constants.DEFAULT_WORKING_HOURS when the employee isn't found.
			get { return Employee == null ? Constants.DEFAULT_WORKING_HOURS : Employee.HoursPerDay; }
		}

		/// <summary>The employee's balance of this time-off type as of the request's end date, as the pending approvals show it.</summary>
		public string DaysRemaining
		{
			get
			{
				// Quoted ids such as 'E1' and 'T1' build the filter "EmployeeId = 'E1' and
				// ExceptionTypeId = 'T1'" below.
				string employeeIds = "'" + EnteredForId + "'", typeIds = "'" + TimeoffTypeId + "'";
				// Reads details from DateTime.MinValue up to the request's end date, and no rows
				// means there is no balance to show.
				DataTable details = EmployeeAccrueResetRepository.ReturnEmployeeTimeOffDetails(employeeIds, typeIds, DateTime.MinValue, EndDate, Constants.AccrualRequestedFrom.BalanceSummaryCalledFromFilterCriteria);
				if (details == null || details.Rows.Count == 0)
					return "--";
				bool assigned;
				DateTime resetDate;
				int allowed;
				// Orders the accrual rows by AllowedAsOf within the one employee and type, and
				// gives out the reset date that the next call uses.
				AccrueResetDays[] accruals = EmployeeAccrueResetRepository.ReturnAccrualArray(details, "EmployeeId = " + employeeIds + " and ExceptionTypeId = " + typeIds,
					"EmployeeId ASC, ExceptionTypeId ASC, AllowedAsOf ASC", EndDate, EnteredForId, TimeoffTypeId, out assigned, out resetDate, out allowed);
				ReportTimeoffBalance balance = EmployeeAccrueResetRepository.GetReportValues(EnteredForId, TimeoffTypeId, accruals, resetDate, EndDate, Constants.AccrualRequestedFrom.BalanceSummaryCalledFromUI, false, false);
				// "--" is also shown when no balance object comes back.
				return balance == null ? "--" : MyTimeOffStatusRepository.ReturnDaysRemaining(balance);
			}
		}

		public override ValidationResult Validate()
		{
			return new ValidationResult();
		}
	}

	/// <summary>A time-off type as the filter panel offers it.</summary>
	public class TimeOffDetails
	{
		public TimeOffDetails(string name, bool enabled, int trackingType)
		{
			TimeOffName = name;
			Enabled = enabled;
			TrackingType = trackingType;
		}

		public string TimeOffName { get; set; }
		public bool Enabled { get; set; }
		public int TrackingType { get; set; }
	}

	/// <summary>Sorts report rows by employee and then by start date.</summary>
	public class TimeOffStatusSorter : IComparer
	{
		public int Compare(object x, object y)
		{
			TimeOffStatus a = (TimeOffStatus)x;
			TimeOffStatus b = (TimeOffStatus)y;
			// Case is ignored, so "e1" and "E1" fall together and are then ordered by start date,
			// earliest first.
			int result = string.Compare(a.EnteredForId, b.EnteredForId, StringComparison.OrdinalIgnoreCase);
			return result != 0 ? result : a.StartDate.CompareTo(b.StartDate);
		}
	}

	/// <summary>Sorts the lifecycle records of a request in the order they happened.</summary>
	public class TimeOffLifecycleSorter : IComparer
	{
		public int Compare(object x, object y)
		{
			// Orders by HandledDate, earliest first.
			return ((TimeoffRequestLifecycle)x).HandledDate.CompareTo(((TimeoffRequestLifecycle)y).HandledDate);
		}
	}
}
