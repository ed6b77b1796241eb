/*
 * Models one row of a calendar grid, holding one CalendarCell per column of a DateRange, with each
 * cell sized by the number of days that column covers. The constructor builds the cells from the
 * range, and callers reach them through the indexer. GetItemLength measures how many adjacent
 * columns share the same content starting at a column, and DisplayString joins the item names
 * found across that run. The remaining methods build control IDs from the row or table position.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Collections;

using Belveren.Platform.Util.Comparers;


namespace Belveren.Resourcing.UI.GUIHelper.Calendar
{
	public class CalendarRow
	{
		private DateRange dateRange;
		private string rowHeader;
		private string id;
		private RowState rowState;
		private ArrayList calendarCells = new ArrayList();
		private int rowIndex;

		public CalendarRow( DateRange dateRange, string id, int rowIndex, string rowHeader )
		{
			this.dateRange = dateRange;
			this.id = id;
			this.rowIndex = rowIndex;
			this.rowHeader = rowHeader;

			// The row has exactly dateRange.NumColumns cells, so column indexes used elsewhere run
			// from 0 to NumColumns-1.
			for( int i = 0; i < dateRange.NumColumns; i++ )
			{
				int numDaysInRange = dateRange.NumDaysInIndex(i);

				calendarCells.Add( new CalendarCell( numDaysInRange ) );
			}
		}

		public RowState RowState
		{
			get
			{
				return rowState;
			}
			set
			{
				rowState = value;
			}
		}

		public int RowIndex
		{
			get{ return rowIndex; }
		}

		public string RowHeader
		{
			get
			{
				return rowHeader;
			}
		}

		/// <summary>
		/// A bad index throws ArgumentOutOfRangeException from the ArrayList.
		/// </summary>
		public CalendarCell this[int index]
		{
			get
			{
				return (CalendarCell) calendarCells[index];
			}
		}

		public DateRange DateRange
		{
			get
			{
				return dateRange;
			}
		}

		public string Id
		{
			get
			{
				return id;
			}
		}

		/// <summary>
		/// Items are deduplicated by Name across the run returned by GetItemLength, with later
		/// columns overwriting earlier ones. They are then sorted by StartDate through reflection
		/// and joined, so items A then B give "A / B". An empty run gives an empty string.
		/// </summary>
		public string DisplayString(int columnIndex)
		{
			Hashtable nameHash = new Hashtable();

			int itemLength = GetItemLength(columnIndex);
			for(int index = columnIndex; index < Math.Min(dateRange.NumColumns, columnIndex + itemLength); index++)
			{
				CalendarCell cell = this[index];
				for(int itemIndex=0; itemIndex < cell.NumItems; itemIndex++)
				{
					nameHash[cell[itemIndex].Name] = cell[itemIndex];
				}
			}

			
			ArrayList sortedList = new ArrayList(nameHash.Values);
			sortedList.Sort(new ReflectingPropertyComparer("StartDate",PropertyComparerDirection.Ascending));
			
			String returnString = String.Empty;
			foreach(CalendarCellItem cellItem in sortedList)
			{
				if(returnString.Length == 0)
				{
					returnString += cellItem.Name;
				}
				else
				{
					returnString += " / " + cellItem.Name;
				}
			}

			return returnString;
		}


		/// <summary>
		/// Cells holding several items extend the run while each following cell also holds several.
		/// An empty cell counts as 1. A single-item cell extends while following cells hold exactly
		/// one item with the same Id. For example, the Ids X, X, Y from columnIndex give 2.
		/// </summary>
		public int GetItemLength( int columnIndex )
		{
			int length = 0;

			if( this[columnIndex].HasMultipleItems )
			{
				while( columnIndex < dateRange.NumColumns )
				{
					if(!this[columnIndex].HasMultipleItems)
					{
						return length;
					}

					columnIndex++;
					length++;
				}
			}
			else if(!this[columnIndex].HasItems)
			{
				return 1;
			}
			else
			{
				string itemId = this[columnIndex][0].Id;

				while( columnIndex < dateRange.NumColumns )
				{
					if(!this[columnIndex].HasItems || this[columnIndex].HasMultipleItems || this[columnIndex][0].Id != itemId)
					{
						return length;
					}

					columnIndex++;
					length++;
				}

			}

			return length;
		}

		/// <summary>
		/// Depends only on rowIndex, unlike the two link IDs below, which use the position passed
		/// in.
		/// </summary>
		public string GenerateUniqueIdForCalendarButton()
		{
			return "CalendarDrillDown_" + rowIndex;
		}

		public string GenerateUniqueIdForCalendarCellLink(int rowInTable,int col)
		{
			return "CalendarCellLink_" + rowInTable + "_" + col;
		}

		public string GenerateUniqueIdForCalendarRowHeaderLink(int rowInTable)
		{
			return "CalendarRowHeaderLink_" + rowInTable;
		}
	}
}
