/*
 * Holds the text, start date, key and tentative flag shown for one allocation in one calendar
 * cell. The two-argument constructor leaves Id null and IsTentative false.
 */
namespace Belveren.Resourcing.UI.GUIHelper.Calendar
{
	using System;
	
	public class CalendarCellItem
	{
// member fields
		
		private String name;
		private String id;
		private DateTime startDate;
		private bool isTentative;
		
// constructor

		public CalendarCellItem(String name, DateTime startDate)
		{
			this.name = name;
			this.startDate = startDate;
		}
		
		public CalendarCellItem(String name, DateTime startDate, String id, bool isTentative)
		{
			this.name = name;
			this.id = id;
			this.startDate = startDate;
			this.isTentative = isTentative;
		}
		
// methods and fields

		public string Id
		{
			// Identity string of the project in resource view or of the resource in project view;
			// null for time-off and placeholder items.
			get { return id; }
		}
		
		public String Name
		{
			get {return this.name;}
		}

		public DateTime StartDate
		{
			get { return this.startDate; }
		}
		
		public bool IsTentative
		{
			get {return this.isTentative;}
		}
	}
}
