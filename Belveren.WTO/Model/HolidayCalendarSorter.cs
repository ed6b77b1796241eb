using System;
using System.Resources;
using System.Collections;

namespace Belveren.WTO.Model
{
	/// <summary>
	/// Summary description for HolidayCalendarSorter.
	/// </summary>
	public class HolidayCalendarSorter : IComparer
	{
		#region IComparer implementation 

		/// <summary>
		///  This method is used to sort holiday calender.
		/// </summary>
		/// <param name="x">HolidayCalendar x </param>
		/// <param name="y">HolidayCalendar y</param>
		/// <returns>Result of CompareTo for holiday calendar name.</returns>
		public int Compare(Object x, Object y) 
		{ 
			HolidayCalendar p1 = (HolidayCalendar)x;
			HolidayCalendar p2 = (HolidayCalendar)y;
			
			String Name1 = p1.Name;
			String Name2 = p2.Name;
			// Uses the current culture, so the order of calendar names can change with the
			// thread's culture; equal names return zero.
			return(Name1.CompareTo(Name2));
		}	

		#endregion 
	}
}
