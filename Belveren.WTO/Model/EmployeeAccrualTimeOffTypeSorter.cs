/*
 * Orders EmployeeAccrualTimeOffType objects by AllowedAsOf, earliest first, for use with
 * Array.Sort or ArrayList.Sort.
 */
using System;
using System.Collections;

namespace Belveren.WTO.Model
{
	/// <summary>
	/// Summary description for EmployeeAccrualTimeOffTypeSorter.
	/// </summary>
	public class EmployeeAccrualTimeOffTypeSorter: IComparer
	{
		

		#region Interface Members

		public int Compare(object x, object y) 
		{
			EmployeeAccrualTimeOffType EATypeX = (EmployeeAccrualTimeOffType)x;
			EmployeeAccrualTimeOffType EATypeY = (EmployeeAccrualTimeOffType)y;
			// Time of day counts here, unlike in EmployeeTimeOffTypeDateSorter. Objects of any
			// other type make the casts throw.
			return (EATypeX.AllowedAsOf).CompareTo(EATypeY.AllowedAsOf);
		}

		#endregion
	}
}
