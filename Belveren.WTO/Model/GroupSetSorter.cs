using System;
using System.Resources;
using System.Collections;

namespace Belveren.WTO.Model
{
	/// <summary>
	/// Summary description for GroupSetSorter.
	/// </summary>
	public class GroupSetSorter : IComparer
	{
		#region IComparer implementation 

		/// <summary>
		///  This method is used to sort groupsets.
		/// </summary>
		/// <param name="x">GroupSet x </param>
		/// <param name="y">GroupSet y</param>
		/// <returns>Result of CompareTo for groupsets name.</returns>
		public int Compare(Object x, Object y) 
		{ 
			GroupSet p1 = (GroupSet)x;
			GroupSet p2 = (GroupSet)y;
			
			String Name1 = p1.Name;
			String Name2 = p2.Name;
			// Culture-sensitive comparison under the current culture; a null Name1 throws, while a
			// null Name2 sorts before any name.
			return(Name1.CompareTo(Name2));
		}	

		#endregion 
	}
}
