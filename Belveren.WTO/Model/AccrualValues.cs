using System;

namespace Belveren.WTO.Model
{
	/// <summary>
	/// An accrual, reset or allowed-days event of an employee's time-off type, as AccrualCalculator works them out.
	/// </summary>
	public class AccrueResetDays
	{
		/// <summary>The day of the event.</summary>
		public DateTime ActionDate { get; set; }
		/// <summary>Constants.ACCRUALS_HAPPENED, RESET_HAPPENED or ALLOWEDDAYS_HAPPENED.</summary>
		public string ActionType { get; set; }
		public double AccrualNumDays { get; set; }
		public double ResetNumDays { get; set; }
		public int ResetValueType { get; set; }
		public int AllowedDaysType { get; set; }
		public double AllowedAsOfNumDays { get; set; }
		public DateTime JoiningDate { get; set; }
		public double HoursPerDay { get; set; }
		public double CostPerHour { get; set; }
	}

	/// <summary>The balance of a time-off type after one accrual, reset or allowed-days event.</summary>
	public class AccruedValues
	{
		public DateTime ActionDate { get; set; }
		public double AccruedDays { get; set; }
		public double AvailableDays { get; set; }
		public double DaysRemaining { get; set; }
		public double TotalAccruedDays { get; set; }
		public double ResetDays { get; set; }
		public double ResetCutOffValue { get; set; }
		/// <summary>
		/// Holds the numeric value of Constants.ResetValueType, compared as an int in
		/// HasResetHappenedForMaximum.
		/// </summary>
		public int ResetValueType { get; set; }
		public int AllowedDaysType { get; set; }
		public DateTime JoiningDate { get; set; }
		/// <summary>
		/// These flags mark which kind of event produced this balance.
		/// </summary>
		public bool IsAccrual { get; set; }
		public bool IsReset { get; set; }
		public bool IsAllowedDays { get; set; }

		/// <summary>Whether a reset to a maximum cut days off the balance.</summary>
		public bool HasResetHappenedForMaximum
		{
			// The comparison is strict: with a cut-off of 10, a balance of 12 gives true and a
			// balance of exactly 10 gives false. Non-reset events always give false.
			get { return IsReset && ResetValueType == (int)Belveren.WTO.Util.Constants.ResetValueType.Maximum && AvailableDays > ResetCutOffValue; }
		}
	}

	/// <summary>The time off taken before, during and since the last reset of a report's period.</summary>
	public class TimeOffDetailsForSummary
	{
		public double TimeOffTakenTillStartDate { get; set; }
		public double TimeOffTakenDuringReportPeriod { get; set; }
		public double TimeOffSinceLatestReset { get; set; }
	}

	/// <summary>What resets gained and lost over a period.</summary>
	public class TimeoffResetGainAndLost
	{
		public double ResetGained { get; set; }
		public double ResetLost { get; set; }
		public bool IsAllowedDaysHappened { get; set; }
		public bool IsRestHappened { get; set; }
	}
}
