using System;
using System.Resources;
using System.Collections;

namespace Belveren.WTO.Model
{
	/// <summary>
	/// Summary description for HolidaySorter.
	/// </summary>
	public class HolidaySorter : IComparer
	{
		#region IComparer implementation 

		/// <summary>
		///  This method is used to sort policy holidays.
		/// </summary>
		/// <param name="x">HolidayCalendarDetails x </param>
		/// <param name="y">HolidayCalendarDetails y</param>
		/// <returns>Result of CompareTo for holiday date.</returns>
		public int Compare(Object x, Object y) 
		{ 
			HolidayCalendarDetails p1 = (HolidayCalendarDetails)x;
			HolidayCalendarDetails p2 = (HolidayCalendarDetails)y;
			
			DateTime Date1 = p1.HolidayDate;
			DateTime Date2 = p2.HolidayDate;

			// Compares ticks only, so DateTime.Kind is ignored; a local and a UTC value with the
			// same clock reading compare equal.
			return(Date1.CompareTo(Date2));
		}	

		#endregion 
	}
}
