/*
 * Orders EmployeeDetails alphabetically by FullName, using the culture-sensitive string
 * comparison.
 */
using System;
using System.Collections;

namespace Belveren.WTO.Model
{
	/// <summary>
	/// Summary description for EmployeeDetailsSorter.
	/// </summary>
	public class EmployeeDetailsSorter: IComparer
	{
		

		#region Interface Members
		public int Compare(object x, object y) 
		{
			EmployeeDetails empX = (EmployeeDetails)x;
			EmployeeDetails empY = (EmployeeDetails)y;
			
			string firstName = empX.FullName;
			string secondName = empY.FullName;
			// A null FullName on x throws an exception, while a null on y sorts it first.
			return firstName.CompareTo(secondName);
		}

		#endregion
	
	}
}
