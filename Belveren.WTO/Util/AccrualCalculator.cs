using System;
using System.Collections;
using System.Data;
using Belveren.WTO.Model;

namespace Belveren.WTO.Util
{
	/// <summary>
	/// Works out the events of an employee's time-off type over a period: the days allowed as of its effective
	/// date, then every accrual and reset that its periods give. Events of one day are joined in one item whose
	/// ActionType lists them in the order they apply, separated by commas.
	/// </summary>
	public static class AccrualCalculator
	{
		/// <param name="startDate">The effective date of the employee's time-off type (its AllowedAsOf).</param>
		/// <param name="endDate">The last day to work out.</param>
		/// <param name="timeOffType">A row of the employee's time-off types, with the columns named as the properties of EmployeeAccrualTimeOffType.</param>
		public static ICollection GetEmployeeAccrualDetails(DateTime startDate, DateTime endDate, DataRow timeOffType)
		{
			// Returns AccrueResetDays items in date order, one for each day that has an event. The
			// collection is empty when endDate is before startDate.
			ArrayList events = new ArrayList();
			int accrueType = Int(timeOffType, "DefaultAccrueType");
			int resetType = Int(timeOffType, "DefaultResetType");
			// Only the date part counts; times of day on startDate and endDate are dropped.
			for (DateTime day = startDate.Date; day <= endDate.Date; day = day.AddDays(1))
			{
				ArrayList actions = new ArrayList();
				// The start day gets "Z" only, because resets and accruals are never counted on
				// it.
				if (day == startDate.Date)
					actions.Add(Constants.ALLOWEDDAYS_HAPPENED);
				// Reset is added before accrual, so a day with both reads "R,A". For example, a
				// monthly reset and accrual on the 1st give "R,A" on every first after the start
				// day.
				if (day > startDate.Date && IsPeriodDay(day, resetType, Int(timeOffType, "ResetEffectiveDay"), Int(timeOffType, "ResetYearlyMonth")))
					actions.Add(Constants.RESET_HAPPENED);
				if (day > startDate.Date && IsPeriodDay(day, accrueType, Int(timeOffType, "AccrueEffectiveDay"), Int(timeOffType, "AccrueYearlyMonth")))
					actions.Add(Constants.ACCRUALS_HAPPENED);
				if (actions.Count == 0)
					continue;

				AccrueResetDays item = new AccrueResetDays();
				item.ActionDate = day;
				item.ActionType = string.Join(",", (string[])actions.ToArray(typeof(string)));
				item.AccrualNumDays = Double(timeOffType, "AccrueNumDays");
				item.ResetNumDays = Double(timeOffType, "ResetNumDays");
				item.ResetValueType = Int(timeOffType, "ResetValueType");
				item.AllowedDaysType = Int(timeOffType, "AllowedDaysType");
				// An IsAllowedDaysBlank of DBNull reads as 0, which is SetDays, so AllowedDays is
				// then taken. NoDays gives 0.
				item.AllowedAsOfNumDays = Int(timeOffType, "IsAllowedDaysBlank") == (int)Constants.TimeOffTypeValuesInIsAllowedBlank.SetDays ? Double(timeOffType, "AllowedDays") : 0;
				// Unlike the other columns, JoiningDate is read with no DBNull check, so the row
				// must hold a date.
				item.JoiningDate = Convert.ToDateTime(timeOffType["JoiningDate"]);
				item.HoursPerDay = Double(timeOffType, "HoursPerDay");
				item.CostPerHour = Double(timeOffType, "CostPerHour");
				events.Add(item);
			}
			return events;
		}

		/// <summary>
		/// Whether a period of the given type falls on the day. Weekly: the week day (0 is Sunday);
		/// half-monthly: the day and the day 15 later; monthly: the day of the month; yearly: the day of the month
		/// of the year. A day past the end of a short month falls on its last day.
		/// </summary>
		private static bool IsPeriodDay(DateTime day, int periodType, int effectiveDay, int yearlyMonth)
		{
			// Example: monthly with day 31 falls on April 30. Semimonthly with day 15 falls on the
			// 15th and 30th, and in a 28-day February on the 15th and 28th.
			int lastDay = DateTime.DaysInMonth(day.Year, day.Month);
			switch ((AccuralAndResetPeriodType.PeriodType)periodType)
			{
				case AccuralAndResetPeriodType.PeriodType.Weekly:
					// DayOfWeek counts Sunday as 0 and Saturday as 6.
					return (int)day.DayOfWeek == effectiveDay;
				case AccuralAndResetPeriodType.PeriodType.Semimonthly:
					return day.Day == Math.Min(effectiveDay, lastDay) || day.Day == Math.Min(effectiveDay + 15, lastDay);
				case AccuralAndResetPeriodType.PeriodType.Monthly:
					return day.Day == Math.Min(effectiveDay, lastDay);
				case AccuralAndResetPeriodType.PeriodType.Yearly:
					// A yearly day of February 29 falls on February 28 in other years.
					return day.Month == yearlyMonth && day.Day == Math.Min(effectiveDay, lastDay);
				default:
					// Period type 0 (No) and any unknown number never fall on a day.
					return false;
			}
		}

		private static int Int(DataRow row, string column)
		{
			// DBNull reads as 0 here and in Double, so a missing setting acts as zero.
			return row[column] is DBNull ? 0 : Convert.ToInt32(row[column]);
		}

		private static double Double(DataRow row, string column)
		{
			return row[column] is DBNull ? 0 : Convert.ToDouble(row[column]);
		}
	}
}
