/*
 * Comparers for use with non-generic sorts such as ArrayList.Sort. Each casts both arguments to
 * its expected type, so a mixed list throws InvalidCastException.
 */
using System;
using System.Collections;

namespace Belveren.WTO.Model
{
	public class EmployeeSorter : IComparer
	{
		#region IComparer Members

		public int Compare(object x, object y)
		{
			Employee employee1=(Employee) x;
			Employee employee2=(Employee) y;
			// Ordering follows the formatted display name, compared with culture-sensitive
			// string.CompareTo.
			string fullName1 = employee1.User.EmployeeNameFormatted;
			string fullname2 = employee2.User.EmployeeNameFormatted;
			return fullName1.CompareTo( fullname2 );
		}

		#endregion
	}

	public class StringSorter : IComparer
	{
		#region IComparer Members

		public int Compare(object x, object y)
		{
			string string1=(string) x;
			string string2=(string) y;
			// A null x throws; a null y sorts before any string.
			return string1.CompareTo( string2 );
		}

		#endregion
	}

	public class EmployeeLastNameSorter : IComparer
	{
		#region IComparer Members

		public int Compare(object x, object y)
		{
			Employee employee1=(Employee) x;
			Employee employee2=(Employee) y;
			// Last name then first name, separated by a space, so "Brown Al" precedes "Brown Zoe",
			// and equal last names are ordered by first name.
			string fullName1 = employee1.User.LastName + " " + employee1.User.FirstName;
			string fullname2 = employee2.User.LastName + " " + employee2.User.FirstName;
			return  fullName1.CompareTo( fullname2 );
		}

		#endregion
	}
}
