using System;
using System.Collections;
using System.Globalization;

namespace Belveren.WTO.Util
{
	/// <summary>
	/// The periods on which a time-off type accrues or resets, and the days of each period that it may happen on.
	/// A type's DefaultAccrueType / DefaultResetType holds the period's number (0: never).
	/// </summary>
	public class AccuralAndResetPeriodType
	{
		/// <summary>
		/// AccrualCalculator casts the stored DefaultAccrueType and DefaultResetType numbers
		/// straight to this enum, so renumbering changes what stored rows mean.
		/// </summary>
		public enum PeriodType
		{
			No = 0,
			Weekly = 1,
			Semimonthly = 2,
			Monthly = 3,
			Yearly = 4
		}

		private PeriodType periodTypeValue;

		/// <summary>The period, counted from 0 (Weekly) as the day lists are.</summary>
		public PeriodType PeriodTypeValue
		{
			get { return periodTypeValue; }
			set { periodTypeValue = value; }
		}

		/// <summary>
		/// No is left out, so only periods that can be chosen are listed.
		/// </summary>
		public PeriodType[] AllPeriodType
		{
			get { return new PeriodType[] { PeriodType.Weekly, PeriodType.Semimonthly, PeriodType.Monthly, PeriodType.Yearly }; }
		}

		/// <summary>The days that the period of PeriodTypeValue may start on.</summary>
		public ArrayList GetStartDays
		{
			get { return (ArrayList)GetYearlyDaysCollection[(int)PeriodTypeValue]; }
		}

		/// <summary>
		/// The day lists of the periods, Weekly first: the week days, the pairs of days of a half month,
		/// the days of a month, and the months of a year.
		/// </summary>
		public ArrayList GetYearlyDaysCollection
		{
			get
			{
				// Invariant-culture names keep the lists in English whatever the request's
				// culture. DayNames starts with Sunday, matching DayOfWeek 0.
				ArrayList weekDays = new ArrayList(CultureInfo.InvariantCulture.DateTimeFormat.DayNames);
				ArrayList halfMonthDays = new ArrayList();
				// Pairs run from "1st & 16th" to "15th & 30th", the same +15 step as the
				// semimonthly check.
				for (int day = 1; day <= 15; day++)
					halfMonthDays.Add(Ordinal(day) + " & " + Ordinal(day + 15));
				ArrayList months = new ArrayList();
				for (int month = 1; month <= 12; month++)
					months.Add(CultureInfo.InvariantCulture.DateTimeFormat.GetMonthName(month));
				// Monthly offers 31 days for every month; a day past the end of a short month
				// falls on its last day.
				return new ArrayList(new object[] { weekDays, halfMonthDays, Days(31), months });
			}
		}

		/// <summary>The days of a month (February with its 29th).</summary>
		public ArrayList MonthDays(int month)
		{
			// 2000 is a leap year, so February yields 29 days.
			return Days(DateTime.DaysInMonth(2000, month));
		}

		private static ArrayList Days(int count)
		{
			ArrayList days = new ArrayList();
			for (int day = 1; day <= count; day++)
				days.Add(Ordinal(day));
			return days;
		}

		private static string Ordinal(int day)
		{
			// Endings 11 to 13 (also 111 to 113) take "th"; otherwise the last digit decides, e.g.
			// 21st, 22nd, 23rd, 24th.
			string suffix = (day % 100 >= 11 && day % 100 <= 13) ? "th" : day % 10 == 1 ? "st" : day % 10 == 2 ? "nd" : day % 10 == 3 ? "rd" : "th";
			return day + suffix;
		}
	}
}
