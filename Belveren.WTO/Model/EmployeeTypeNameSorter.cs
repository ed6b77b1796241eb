/*
 * Orders EmployeeType objects alphabetically by Name. A null Name on x throws an exception.
 */
using System;
using System.Collections;

namespace Belveren.WTO.Model
{
	/// <summary>
	/// Summary description for EmployeeTypeNameSorter.
	/// </summary>
	public class EmployeeTypeNameSorter:IComparer
	{
		#region Contructor
		public EmployeeTypeNameSorter()
		{
		}
		#endregion

		#region Interface Members
		public int Compare(object x, object y) 
		{
			return (((EmployeeType)x).Name).CompareTo( ( (EmployeeType)y ).Name );
		}
		#endregion
	}
}
