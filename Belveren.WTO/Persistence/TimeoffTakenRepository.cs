using System;
using System.Collections;
using Belveren.WTO.Model;

namespace Belveren.WTO.Persistence
{
	/// <summary>
	/// This is a repository. It keeps the days of time off that approved requests take from a balance,
	/// and gives back those of withdrawn requests, dated by the request's start.
	/// </summary>
	public class TimeoffTakenRepository : BaseRepository
	{
		/// <summary>The days taken less the days given back, between the two dates of the range.</summary>
		public static double TimeoffTakenInBetween(string employeeId, string timeoffTypeId, DateTime[] dateRange)
		{
			double days = 0;
			// A request approved for 3 days and later withdrawn adds 3 and then subtracts 3,
			// netting 0.
			foreach (TimeoffTaken taken in TimeoffTakenListInBetween(employeeId, timeoffTypeId, dateRange))
				days += taken.TimeoffTakenDays - taken.WithDrawDays;
			return days;
		}

		public static TimeoffTaken[] TimeoffTakenListInBetween(string employeeId, string timeoffTypeId, DateTime[] dateRange)
		{
			ArrayList list = new ArrayList();
			foreach (TimeoffTaken taken in Provider.RetrieveList(typeof(TimeoffTaken), Criteria(employeeId, timeoffTypeId)))
				if (taken.ActionDate.Date >= dateRange[0].Date && taken.ActionDate.Date <= dateRange[1].Date)
					list.Add(taken);
			return (TimeoffTaken[])list.ToArray(typeof(TimeoffTaken));
		}

		/// <summary>Records the days that an approved request takes.</summary>
		public static void UpdateTimeoffTaken(TimeoffRequest timeoff)
		{
			TimeoffTaken taken = New(timeoff);
			taken.TimeoffTakenDays = timeoff.Duration;
			SaveWithoutValidation(taken);
		}

		/// <summary>Gives back the days of a request that is withdrawn, changed or deleted after it was approved.</summary>
		public static void UpdateWithdrawTimeoff(TimeoffRequest timeoff)
		{
			// Adds a new row rather than editing the grant's row.
			TimeoffTaken taken = New(timeoff);
			taken.WithDrawDays = timeoff.Duration;
			SaveWithoutValidation(taken);
		}

		private static TimeoffTaken New(TimeoffRequest timeoff)
		{
			TimeoffTaken taken = new TimeoffTaken();
			taken.EmployeeId = timeoff.EnteredForId;
			taken.TimeoffTypeId = timeoff.TimeoffTypeId;
			taken.TimeoffId = timeoff.IdString;
			// The start date, not the day of recording, so a give-back falls in the same range as
			// the grant it cancels.
			taken.ActionDate = timeoff.StartDate;
			return taken;
		}

		private static object Criteria(string employeeId, string timeoffTypeId)
		{
			Gentle.Framework.Key criteria = new Gentle.Framework.Key(true);
			criteria.Add("EmployeeId", employeeId);
			criteria.Add("TimeoffTypeId", timeoffTypeId);
			return criteria;
		}
	}
}
