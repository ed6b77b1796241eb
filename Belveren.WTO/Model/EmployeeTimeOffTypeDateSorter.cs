/*
 * Orders EmployeeTimeOffType objects by the calendar date of AllowedAsOf, earliest first, ignoring
 * the time of day.
 */
using System;
using System.Collections;

namespace Belveren.WTO.Model
{
	/// <summary>
	/// Summary description for EmployeeTimeOffTypeDateSorter.
	/// </summary>
	public class EmployeeTimeOffTypeDateSorter : IComparer
	{
		#region Contructor
		public EmployeeTimeOffTypeDateSorter()
		{
		}
		#endregion

		#region Interface Members
		public int Compare(object x, object y) 
		{
			EmployeeTimeOffType EATypeX = (EmployeeTimeOffType)x;
			EmployeeTimeOffType EATypeY = (EmployeeTimeOffType)y;
			// Dropping the time makes 09:00 and 17:00 on the same day compare as 0, so their order
			// after sorting is not fixed.
			DateTime currentTypeX = EATypeX.AllowedAsOf.Date;
			DateTime currentTypeY = EATypeY.AllowedAsOf.Date;
			return currentTypeX.CompareTo(currentTypeY);
		}
		#endregion
	}
}
