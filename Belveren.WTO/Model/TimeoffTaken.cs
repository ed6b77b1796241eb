using System;
using Belveren.Platform.Util;
using Gentle.Framework;

namespace Belveren.WTO.Model
{
	/// <summary>The days of a time-off type that an employee took, or got back by withdrawing, on a date.</summary>
	[TableName("timeoff_taken")]
	public class TimeoffTaken : AccrualBase
	{
		private double timeoffTakenDays;
		private double withDrawDays;
		private string timeoffId = string.Empty;

		/// <summary>
		/// Id of the time-off request these days come from; empty by default.
		/// </summary>
		[TableColumn("timeoff_id", false)]
		public string TimeoffId { get { return timeoffId; } set { timeoffId = value; } }

		[TableColumn("timeoff_taken_days", false)]
		public double TimeoffTakenDays { get { return timeoffTakenDays; } set { timeoffTakenDays = value; } }

		/// <summary>
		/// Days given back by withdrawing, kept apart from TimeoffTakenDays.
		/// </summary>
		[TableColumn("withdraw_days", false)]
		public double WithDrawDays { get { return withDrawDays; } set { withDrawDays = value; } }
	}
}
