/*
 * Orders EmployeeTimeOffType objects alphabetically by the name of their exception type.
 */
using System;
using System.Collections;

namespace Belveren.WTO.Model
{
	/// <summary>
	/// Summary description for EmployeeTimeOffTypeSorter.
	/// </summary>
	public class EmployeeTimeOffTypeSorter:IComparer
	{
		
		#region Contructor
		public EmployeeTimeOffTypeSorter()
		{
		}
		#endregion

		#region Interface Members
		public int Compare(object x, object y) 
		{
			EmployeeTimeOffType EATypeX = (EmployeeTimeOffType)x;
			EmployeeTimeOffType EATypeY = (EmployeeTimeOffType)y;
			// Each comparison costs two repository lookups. Entries with no matching type have an
			// empty name and sort first.
			string nameX = EATypeX.TimeOffName;
			string nameY = EATypeY.TimeOffName;
			return nameX.CompareTo(nameY);
		}
		#endregion
	}
}
