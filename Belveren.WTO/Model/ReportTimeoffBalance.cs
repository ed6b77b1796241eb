/*
 * Holds one employee's time-off figures for a single time-off type, as plain get/set properties
 * for a report row. Nothing here computes, derives or validates. Whoever fills it in must keep the
 * day counts consistent with each other.
 */
using System;

namespace Belveren.WTO.Model
{
	public class ReportTimeoffBalance
    {
		private string employeeId;
		private string timeoffTypeId;
		/// <summary>
		/// The day amounts are doubles, so fractional days such as 0.5 can be represented.
		/// </summary>
		private double initialBalance;
		private double accruedDays;
		private double daysTaken;
		private double daysGained;
		private double daysLost;
		private double daysRemaining;
		private double daysTakenAfterLatestReset;
		private bool isResetHappened;
		private bool isAllowedDaysHappened;
		/// <summary>
		/// DateTime is a value type, so an unset date reads as DateTime.MinValue rather than null.
		/// Callers cannot detect a missing date with a null check.
		/// </summary>
		private DateTime latestResetDate;
		private DateTime initialBalanceDate;
		private double hoursPerDay;
		private double changeAtReset;
		private double costPerHour;

		/// <summary>
		/// Leaves every field at its language default: null strings, 0 for the doubles, false for
		/// the flags and DateTime.MinValue for the dates. The report is only meaningful after the
		/// caller assigns the properties.
		/// </summary>
		public ReportTimeoffBalance ()
		{
		}
		public string EmployeeId
		{
			get{return employeeId;}
			set{employeeId=value;}
		}
		public string TimeoffTypeId
		{
			get{return timeoffTypeId;}
			set{timeoffTypeId=value;}
		}
		public double InitialBalance
		{
			get{return initialBalance;}
			set{initialBalance=value;}
		}
		public double ChangeAtReset
		{
			get{return changeAtReset;}
			set{changeAtReset=value;}
		}
		public double AccruedDays
		{
			get{return accruedDays;}
			set{accruedDays=value;}
		}
		public double DaysTaken
		{
			get{return daysTaken;}
			set{daysTaken=value;}
		}
		public double DaysGained
		{
			get{return daysGained;}
			set{daysGained=value;}
		}
		public double DaysLost 
		{
			get{return daysLost;}
			set{daysLost=value;}
		}
        public double DaysRemaining
		{
			get{return daysRemaining;}
			set{daysRemaining=value;}
		}
        public double DaysTakenAfterLatestReset
		{
			get{return daysTakenAfterLatestReset;}
			set{daysTakenAfterLatestReset=value;}
		}
        public bool IsResetHappened
		{
			get{return isResetHappened;}
			set{isResetHappened=value;}
		}
        public bool IsAllowedDaysHappened
		{
			get{return isAllowedDaysHappened;}
			set{isAllowedDaysHappened=value;}
		}
        public DateTime LatestResetDate
		{
			get{return latestResetDate;}
			set{latestResetDate=value;}
		}
        public DateTime InitialBalanceDate
		{
			get{return initialBalanceDate;}
			set{initialBalanceDate=value;}
		}
        public double HoursPerDay
		{
			get{return hoursPerDay;}
			set{hoursPerDay=value;}
		}
        public double CostPerHour
		{
			get{return costPerHour;}
			set{costPerHour=value;}
		}
        
	}
}
