/*
 * Extends the per-employee time-off settings with a joining date, a number of hours per day and a
 * cost per hour, and maps each to its own column. The copy constructor builds one of these from an
 * existing EmployeeTimeOffType plus a joining date and hours-per-day value. It assigns the
 * inherited settings one property at a time, so any property it skips keeps its default.
 */
using System;
using Belveren.WTO.Persistence;
using Gentle.Framework;
using Belveren.WTO.Util;

namespace Belveren.WTO.Model
{
	/// <summary>
	/// Summary description for EmployeeAccrualTimeOffType.
	/// </summary>
	public class EmployeeAccrualTimeOffType:EmployeeTimeOffType
	{			
		#region Members
		private DateTime joinDate;
		private double hoursPerDay;
		private double costPerHour;
		#endregion
 
		#region Constructor
		public EmployeeAccrualTimeOffType()
		{
		}

		/// <summary>
		/// A null empTimeOff throws a NullReferenceException on the first assignment. CostPerHour
		/// is not set here and stays at 0.
		/// </summary>
		public EmployeeAccrualTimeOffType( EmployeeTimeOffType empTimeOff, DateTime joiningDate, double hoursPerDay )
		{
			this.EmployeeId = empTimeOff.EmployeeId;
			this.ExceptionTypeId = empTimeOff.ExceptionTypeId;
			this.JoiningDate = joiningDate;
			this.HoursPerDay = hoursPerDay;
			this.AllowedAsOf = empTimeOff.AllowedAsOf;
			this.AllowedDays = empTimeOff.AllowedDays;
			this.AllowedDaysType = empTimeOff.AllowedDaysType;
			this.DefaultAccrueType = empTimeOff.DefaultAccrueType;
			this.AccrueEffectiveDay = empTimeOff.AccrueEffectiveDay;
			this.AccrueYearlyMonth = empTimeOff.AccrueYearlyMonth;
			this.AccrueNumDays = empTimeOff.AccrueNumDays;
			this.DefaultResetType = empTimeOff.DefaultResetType;
			this.ResetEffectiveDay = empTimeOff.ResetEffectiveDay;
			this.ResetYearlyMonth = empTimeOff.ResetYearlyMonth;
			this.ResetNumDays = empTimeOff.ResetNumDays;
			this.ResetValueType = empTimeOff.ResetValueType;
			this.TimeOffTrackingType = empTimeOff.TimeOffTrackingType;
			// WorkingHoursPerDay and TimeOffTrackingType carry no column attribute in the base
			// class, but are still carried over by this copy.
			this.WorkingHoursPerDay = empTimeOff.WorkingHoursPerDay;
			this.IsAllowed = empTimeOff.IsAllowed;
			this.IsAllowedDaysBlank = empTimeOff.IsAllowedDaysBlank;
			this.LastChangedOn = empTimeOff.LastChangedOn;
		}
		#endregion

		#region Properties

		[TableColumn( "joining_date", false )]
		public DateTime JoiningDate
		{
			get{ return joinDate; }
			set{ joinDate = value; }
		}

		[TableColumn( "hours_per_day", false )]
		public double HoursPerDay
		{
			get{ return hoursPerDay; }
			set{ hoursPerDay = value; }
		}

		[TableColumn( "cost_per_hour", false )]
		public double CostPerHour
		{
			get{ return costPerHour; }
			set{ costPerHour = value; }
		}

		#endregion
	}
}
