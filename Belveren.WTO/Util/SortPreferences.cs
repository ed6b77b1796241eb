using System;

namespace Belveren.WTO.Util
{
	/// <summary>How a list page is sorted: the property, the direction ("ASC" or "DESC") and the header control.</summary>
	[Serializable]
	public class SortPreferences
	{
		/// <summary>
		/// Values are kept as given. Nothing checks that the direction is "ASC" or "DESC".
		/// </summary>
		public SortPreferences(string sortColumn, string sortDirection, string sortControlId)
		{
			SortColumn = sortColumn;
			SortDirection = sortDirection;
			SortControlId = sortControlId;
		}

		public string SortColumn { get; private set; }
		public string SortDirection { get; private set; }
		public string SortControlId { get; private set; }
	}
}
