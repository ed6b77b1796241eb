/*
 * Orders ExceptionType objects alphabetically by Name. A null Name on x throws an exception.
 */
using System;
using System.Collections;

namespace Belveren.WTO.Model
{
	/// <summary>
	/// Summary description for ExceptionNameSorter.
	/// </summary>
	public class ExceptionNameSorter : IComparer
	{
		#region Contructor
		public ExceptionNameSorter()
		{
		}
		#endregion

		#region Interface Members
		public int Compare(object x, object y) 
		{
			return (((ExceptionType)x).Name).CompareTo( ( (ExceptionType)y ).Name );
		}
		#endregion
	}
}
