using System;
using System.Resources;
using System.Collections;

namespace Belveren.WTO.Model
{
	/// <summary>
	/// Summary description for GroupSorter.
	/// </summary>
	public class GroupSorter : IComparer
	{
		#region IComparer implementation 

		/// <summary>
		///  This method is used to sort group.
		/// </summary>
		/// <param name="x">Group x </param>
		/// <param name="y">Group y</param>
		/// <returns>Result of CompareTo for group name.</returns>
		public int Compare(Object x, Object y) 
		{ 
			// The casts throw InvalidCastException unless both items are Group, so lists sorted
			// with this must hold only groups.
			Group p1 = (Group)x;
			Group p2 = (Group)y;
			
			String Name1 = p1.Name;
			String Name2 = p2.Name;
			return(Name1.CompareTo(Name2));
		}	

		#endregion 
	}
}
