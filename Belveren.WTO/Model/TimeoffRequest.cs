/*
 * Holds a time-off request, mapped to the timeoff table: its dates, half-day choices, durations,
 * status, workflow handlers and accrual calculation state. Employee and user values are looked up
 * afresh from EmployeeRepository on each access. Lifecycle and unread records load lazily from
 * TimeoffRequestRepository into cached collections, and new requests start with them empty. The
 * Add methods stamp each record with this request's id before adding it. Validate checks the type
 * and the date order, and CanApplyTimeOff adds the join-date check only when those pass.
 */
using System;
using System.Collections;
using Belveren.Platform.Model;
using Belveren.Platform.Util;
using Belveren.WTO.Globalization;
using Belveren.WTO.Persistence;
using Belveren.WTO.Util;
using Gentle.Framework;

namespace Belveren.WTO.Model
{
	/// <summary>
	/// A request for time off: the employee it is entered for, its type, its days, its status, and the
	/// lifecycle records of what was done to it and by whom.
	/// </summary>
	[TableName("timeoff")]
	public class TimeoffRequest : DomainObject, IDomainCollectionsAccess
	{
		public enum RequestStatus
		{
			Saved,
			Submitted,
			Edited
		}

		#region Members
		/// <summary>
		/// Both dates start as today, so a fresh request covers one day until they are set.
		/// </summary>
		private DateTime startDate = DateTime.Today;
		private DateTime endDate = DateTime.Today;
		/// <summary>
		/// Stored as the int of a Constants.TimeoffStatus value, and a new request starts as Saved.
		/// </summary>
		private int status = (int)Constants.TimeoffStatus.Saved;
		private string timeoffTypeId = string.Empty;
		private string enteredForId = string.Empty;
		private string enteredById = string.Empty;
		private double duration;
		private double startDayDuration;
		private double endDayDuration;
		private int startDayOff;
		private int endDayOff;
		/// <summary>
		/// Both ends default to full-day resolution.
		/// </summary>
		private int startDayResolution = (int)Constants.TORResolution.FullDay;
		private int endDayResolution = (int)Constants.TORResolution.FullDay;
		private string notes = string.Empty;
		private DateTime lastActionDate = DateTime.Now;
		/// <summary>
		/// Stays DateTime.MinValue until an accrual calculation date is set.
		/// </summary>
		private DateTime accrualCalculationDate = DateTime.MinValue;
		private int accrualCalculationStatus;
		private string workflowId = string.Empty;
		private string nextHandlerId = string.Empty;
		private string previousHandlerId = string.Empty;
		private DomainCollection lifecycleDetails;
		private DomainCollection unreadDetails;
		#endregion

		#region Persisted properties
		[TableColumn("start_date", true)]
		public DateTime StartDate { get { return startDate; } set { startDate = value; } }

		[TableColumn("end_date", true)]
		public DateTime EndDate { get { return endDate; } set { endDate = value; } }

		[TableColumn("status", true)]
		public int Status { get { return status; } set { status = value; } }

		[TableColumn("timeoff_type_id", true)]
		public string TimeoffTypeId { get { return timeoffTypeId; } set { timeoffTypeId = value; } }

		[TableColumn("entered_for_id", true)]
		public string EnteredForId { get { return enteredForId; } set { enteredForId = value; } }

		[TableColumn("entered_by_id", false)]
		public string EnteredById { get { return enteredById; } set { enteredById = value; } }

		[TableColumn("duration", false)]
		public double Duration { get { return duration; } set { duration = value; } }

		[TableColumn("start_day_duration", false)]
		public double StartDayDuration { get { return startDayDuration; } set { startDayDuration = value; } }

		[TableColumn("end_day_duration", false)]
		public double EndDayDuration { get { return endDayDuration; } set { endDayDuration = value; } }

		/// <summary>A Constants.DayTimeOffTypes value: the whole start day, or its morning or afternoon.</summary>
		[TableColumn("start_day_off", false)]
		public int StartDayOff { get { return startDayOff; } set { startDayOff = value; } }

		[TableColumn("end_day_off", false)]
		public int EndDayOff { get { return endDayOff; } set { endDayOff = value; } }

		[TableColumn("start_day_resolution", false)]
		public int StartDayResolution { get { return startDayResolution; } set { startDayResolution = value; } }

		[TableColumn("end_day_resolution", false)]
		public int EndDayResolution { get { return endDayResolution; } set { endDayResolution = value; } }

		[TableColumn("notes", false)]
		public string Notes { get { return notes; } set { notes = value; } }

		[TableColumn("last_action_date", false)]
		public DateTime LastActionDate { get { return lastActionDate; } set { lastActionDate = value; } }

		[TableColumn("accrual_calculation_date", false)]
		public DateTime AccrualCalculationDate { get { return accrualCalculationDate; } set { accrualCalculationDate = value; } }

		[TableColumn("accrual_calculation_status", false)]
		public int AccrualCalculationStatus { get { return accrualCalculationStatus; } set { accrualCalculationStatus = value; } }

		[TableColumn("workflow_id", false)]
		public string WorkflowId { get { return workflowId; } set { workflowId = value; } }

		/// <summary>The employee who is to act on the request next (its approver).</summary>
		[TableColumn("next_handler_id", false)]
		public string NextHandlerId { get { return nextHandlerId; } set { nextHandlerId = value; } }

		[TableColumn("previous_handler_id", false)]
		public string PreviousHandlerId { get { return previousHandlerId; } set { previousHandlerId = value; } }
		#endregion

		#region Derived properties
		public Employee Employee
		{
			// Nothing is cached, so every read of Employee, User or the name properties queries
			// EmployeeRepository again.
			get { return EmployeeRepository.FindById(EnteredForId); }
		}

		public User User
		{
			get
			{
				// Read once into a local, since each access to Employee is a repository lookup.
				Employee employee = Employee;
				return employee == null ? null : employee.User;
			}
		}

		public string EmployeeName
		{
			get
			{
				User user = User;
				// Joins first and last name with one space, and is empty when the employee or
				// their user isn't found.
				return user == null ? string.Empty : user.FirstName + " " + user.LastName;
			}
		}

		public string EmployeeNameFormatted
		{
			get
			{
				User user = User;
				return user == null ? string.Empty : user.EmployeeNameFormatted;
			}
		}

		public bool IsAMOffOnStart { get { return StartDayOff == (int)Constants.DayTimeOffTypes.AMOff; } }
		public bool IsAMOffOnEnd { get { return EndDayOff == (int)Constants.DayTimeOffTypes.AMOff; } }
		/// <summary>
		/// Any StartDayOff other than FullDayOff, AMOff included, counts as a half day, and the
		/// end-day property works the same way.
		/// </summary>
		public bool IsHalfDayOnStart { get { return StartDayOff != (int)Constants.DayTimeOffTypes.FullDayOff; } }
		public bool IsHalfDayOnEnd { get { return EndDayOff != (int)Constants.DayTimeOffTypes.FullDayOff; } }
		#endregion

		#region Lifecycle and unread records
		private DomainCollection LifecycleCollection
		{
			get
			{
				// Loaded once. For a request with IsNew set, nothing is read and an empty
				// collection is used instead.
				if (lifecycleDetails == null)
					lifecycleDetails = IsNew ? new DomainCollection() : TimeoffRequestRepository.GetTimeoffLifecycleDetails(this);
				return lifecycleDetails;
			}
		}

		private DomainCollection UnreadCollection
		{
			get
			{
				if (unreadDetails == null)
					unreadDetails = IsNew ? new DomainCollection() : TimeoffRequestRepository.GetTimeoffUnreadDetails(this);
				return unreadDetails;
			}
		}

		public TimeoffRequestLifecycle[] LifecycleDetails
		{
			get { return (TimeoffRequestLifecycle[])LifecycleCollection.ToArray(typeof(TimeoffRequestLifecycle)); }
		}

		public ArrayList TimeoffRequestLifecycleDetails
		{
			// A new list is copied from the array, so adding to it doesn't change the request's
			// records.
			get { return new ArrayList(LifecycleDetails); }
		}

		public TimeoffUnread[] UnreadDetails
		{
			get { return (TimeoffUnread[])UnreadCollection.ToArray(typeof(TimeoffUnread)); }
		}

		public DomainCollection TimeoffUnreadDeatils
		{
			// Replaces the cached collection, so UnreadCollection returns this one and doesn't
			// read the repository while it is non-null.
			set { unreadDetails = value; }
		}

		public void AddTimeoffLifecycleDetail(TimeoffRequestLifecycle lifecycle)
		{
			// The id is stamped before adding, so each record carries this request's id; unread
			// records below get the same treatment.
			lifecycle.TimeoffRequestId = IdString;
			LifecycleCollection.Add(lifecycle);
		}

		public void AddTimeoffUnreadDetail(TimeoffUnread unread)
		{
			unread.TimeoffId = IdString;
			UnreadCollection.Add(unread);
		}

		public override DomainCollection[] DomainCollections
		{
			get
			{
				// Reading this loads both collections if they aren't cached yet.
				return new DomainCollection[] { LifecycleCollection, UnreadCollection };
			}
		}

		#endregion

		#region Validation
		public override ValidationResult Validate()
		{
			GlobalizationHelper globalizationHelper = new GlobalizationHelper();
			ValidationResult result = new ValidationResult();
			// Messages accumulate, so a request with no type and reversed dates gets both.
			if (TimeoffTypeId == null || TimeoffTypeId.Trim().Length == 0)
				result.AddMessage(globalizationHelper.GetValidationString("TimeOffTypeNotSelected"), ValidationResult.ErrorCode.Required);
			// Only dates are compared, so a start at 17:00 and an end at 09:00 on the same day
			// pass.
			if (EndDate.Date < StartDate.Date)
				result.AddMessage(globalizationHelper.GetValidationString("DateErrorMessage"), ValidationResult.ErrorCode.InputNotValid);
			return result;
		}

		/// <summary>Whether the request may be acted on: its employee exists and it starts on or after the employee joined.</summary>
		public ValidationResult CanApplyTimeOff(string employeeId)
		{
			ValidationResult result = Validate();
			// The join-date check runs only when the type and dates already pass, so an invalid
			// request reports just those errors.
			if (result.IsValid)
				result.AddMessages(CheckIfTimeOffEnteredBeforeJoinDate());
			return result;
		}

		public ValidationResult CheckIfTimeOffEnteredBeforeJoinDate()
		{
			Employee employee = Employee;
			// A request whose employee can't be found passes, and starting on the joining day
			// itself is allowed.
			if (employee != null && StartDate.Date < employee.JoiningDate.Date)
			{
				GlobalizationHelper globalizationHelper = new GlobalizationHelper();
				return new ValidationResult(globalizationHelper.GetValidationString("DataImportInvalidDateHired"), ValidationResult.ErrorCode.InputNotValid);
			}
			return new ValidationResult();
		}
		#endregion
	}
}
