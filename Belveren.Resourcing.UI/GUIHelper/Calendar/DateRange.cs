/*
 * Lays out the time axis of a calendar grid at daily, weekly or monthly granularity. The
 * constructor picks an initializer that fixes startDate and endDate and fills the columnHeader and
 * timeSpanHeaders arrays, and every other member reads this state afterwards, so NumColumns is
 * simply the number of column labels built. The public lookups SectionStart, SectionEnd,
 * DateToIndex and NumDaysInIndex switch on the granularity and hand off to one private helper per
 * case. In daily mode with weekends hidden, Saturdays and Sundays get no column, and the daily
 * helpers skip them when counting. Scroll, RangeIsViewable and RangeHasOverlap let callers move
 * and test dates against the range.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Collections;

namespace Belveren.Resourcing.UI.GUIHelper.Calendar
{
	/// <summary>
	/// Describes one group header above the columns: its label, how many columns it spans, and
	/// whether curly extents are drawn on its left and right edges.
	/// </summary>
	public struct TimeSpanHeader
	{
		private string header;
		private int columnSpan;
		private bool useCurlyForLeftExtent;
		private bool useCurlyForRightExtent;

		public TimeSpanHeader(string header, int columnSpan, bool useCurlyForLeftExtent, bool useCurlyForRightExtent)
		{
			this.header = header;
			this.columnSpan = columnSpan;
			this.useCurlyForLeftExtent = useCurlyForLeftExtent;
			this.useCurlyForRightExtent = useCurlyForRightExtent;
		}

		public string Header
		{
			get
			{
				return header;
			}
		}

		public int ColumnSpan
		{
			get
			{
				return columnSpan;
			}
		}

		public bool UseCurlyForLeftExtent
		{
			get
			{
				return useCurlyForLeftExtent;
			}
		}

		public bool UseCurlyForRightExtent
		{
			get
			{
				return useCurlyForRightExtent;
			}
		}
	}

	public partial class DateRange
	{
		public enum TimeGranularity
		{
			Daily,
			Weekly,
			Monthly
		}

		/// <summary>
		/// Flags, so a size and a direction are combined, for example LittleScroll | Forward.
		/// </summary>
		[FlagsAttribute()]
		public enum ScrollAmount
		{
			LittleScroll = 1,
			BigScroll = 2,
			Forward = 4,
			Backward = 8
		}

		private TimeGranularity timeGranularity;
		private DateTime startDate;
		private DateTime endDate;
		private TimeSpanHeader[] timeSpanHeaders;
		private string[] columnHeader;
		private bool showWeekends;

		/// <summary>
		/// numBlocks means weeks in daily mode and months in weekly mode.
		/// </summary>
		public DateRange(TimeGranularity timeGranularity, bool showWeekends, DateTime start, int numBlocks)
		{
			this.timeGranularity = timeGranularity;
			this.showWeekends = showWeekends;

			switch(timeGranularity)
			{
				case TimeGranularity.Daily:
					this.initializeDaily(start, numBlocks);
					break;
				case TimeGranularity.Weekly:
					this.initializeWeekly(start, numBlocks);
					break;
				case TimeGranularity.Monthly:
					this.initializeMonthly(start, numBlocks);
					break;
				default:
					throw new NotImplementedException();
			}
		}

		public int TimeSpanHeaderCount
		{
			get{ return timeSpanHeaders.Length; }
		}

		public TimeSpanHeader GetTimeSpanHeader(int index)
		{
			return timeSpanHeaders[index];
		}

		public int NumColumns
		{
			get
			{
				return columnHeader.Length;
			}
		}

		public string GetColumnHeader( int columnIndex )
		{
			return columnHeader[columnIndex];
		}

		public DateTime StartDate
		{
			get
			{
				return startDate;
			}
		}

		public DateTime EndDate
		{
			get
			{
				return endDate;
			}
		}

		public TimeGranularity Granularity
		{
			get
			{
				return timeGranularity;
			}
		}

		public bool SectionStart(int columnIndex)
		{
			switch(timeGranularity)
			{
				case TimeGranularity.Daily:
					return sectionStartDaily(columnIndex);
				case TimeGranularity.Weekly:
					return sectionStartWeekly(columnIndex);
				case TimeGranularity.Monthly:
					return sectionStartMonthly(columnIndex);
				default:
					throw new NotImplementedException("Time granularities other than daily not yet implemented.");
			}
		}

		public bool SectionEnd(int columnIndex)
		{
			switch(timeGranularity)
			{
				case TimeGranularity.Daily:
					return sectionEndDaily(columnIndex);
				case TimeGranularity.Weekly:
					return sectionEndWeekly(columnIndex);
				case TimeGranularity.Monthly:
					return sectionEndMonthly(columnIndex);
				default:
					throw new NotImplementedException("Time granularities other than daily not yet implemented.");
			}
		}

		public int DateToIndex( DateTime dateToConvert )
		{
			switch(timeGranularity)
			{
				case TimeGranularity.Daily:
					return dateToIndexDaily(dateToConvert);
				case TimeGranularity.Weekly:
					return dateToIndexWeekly(dateToConvert);
				case TimeGranularity.Monthly:
					return dateToIndexMonthly(dateToConvert);
				default:
					throw new NotImplementedException("Time granularity: " + timeGranularity + " not supported.");
			}
		}

		public bool RangeIsViewable(DateTime start, DateTime end)
		{
			if(end < startDate || start > endDate)
			{
				return false;
			}

			// With weekends hidden, a range that starts and ends on a weekend and spans at most
			// one day, such as Saturday to Sunday, covers no visible column.
			if(timeGranularity == TimeGranularity.Daily && !showWeekends && isOnWeekend(start) && isOnWeekend(end))
			{
				if((end - start).Days <= 1 )
				{
					return false;
				}
			}
			return true;
		}

		public bool RangeHasOverlap(DateTime start, DateTime end)
		{
			if(end < startDate || start > endDate)
			{
				return false;
			}

			return true;
		}

		public DateTime Scroll( DateTime time, ScrollAmount scrollAmount )
		{
			// Any value without Forward, including one with neither direction flag set, scrolls
			// backwards.
			int mult_dir = (scrollAmount & ScrollAmount.Forward) != 0 ? 1 : -1;

			// Little steps are 7 days, 1 month or 3 months for daily, weekly and monthly. Any
			// other size is 1 month, 3 months or 1 year. For example, Backward | BigScroll in
			// weekly mode gives time.AddMonths(-3).
			if((scrollAmount & ScrollAmount.LittleScroll) != 0 )
			{
				switch(timeGranularity)
				{
					case TimeGranularity.Daily:
						return time.AddDays(7 * mult_dir);
						
					case TimeGranularity.Weekly:
						return time.AddMonths(mult_dir);

					case TimeGranularity.Monthly:
						return time.AddMonths(3 * mult_dir);
				}
			}
			else
			{
				switch(timeGranularity)
				{
					case TimeGranularity.Daily:
						return time.AddMonths(mult_dir);
						
					case TimeGranularity.Weekly:
						return time.AddMonths(3 * mult_dir);

					case TimeGranularity.Monthly:
						return time.AddYears(mult_dir);
				}
			}

			throw new NotImplementedException("Time granularity: " + timeGranularity + " not supported.");
			
		}

		public int NumDaysInIndex(int i)
		{
			switch(timeGranularity)
			{
				case TimeGranularity.Daily:
					return 1;
				case TimeGranularity.Weekly:
					// Weekly columns are whole weeks, counted with or without their weekend days.
					if( showWeekends )
					{
						return 7;
					}
					else
					{
						return 5;
					}
				case TimeGranularity.Monthly:
					// Monthly columns follow calendar months from startDate, so index 1 of a range
					// starting in January gives 28 or 29 days.
					DateTime dt = startDate.AddMonths(i);
					return(DateTime.DaysInMonth(dt.Year, dt.Month));
				default:
					throw new NotImplementedException("Time granularity: " + timeGranularity + " not supported.");
			}
		}

		private void initializeDaily( DateTime start, int numBlocks )
		{
			// startDate keeps the time of day of start, because previousMonday only steps back
			// whole days.
			startDate = previousMonday(start);
			// With 2 blocks, this adds 13 days with weekends shown, ending on the second Sunday,
			// or 11 days without, ending on the second Friday. In both cases the end is pushed to
			// the last tick of that day.
			endDate = startDate.AddDays((numBlocks * 7) - ((showWeekends == true) ? 1 : 3)).Date.AddDays(1.0).AddTicks(-1);
			
			initializeDailyColumnHeader( numBlocks );
			initializeDailyTimeSpanHeader();
		}

		private void initializeDailyColumnHeader( int numBlocks )
		{
			ArrayList columnHeaderList = new ArrayList();

			int totalColumns = numBlocks * ((showWeekends == true) ? 7 : 5);
			for(DateTime i = startDate; i <= endDate; i = i.AddDays(1.0))
			{
				if(showWeekends || !isOnWeekend(i))
				{
					// Up to two weeks of columns get the first letter of the day name plus the day
					// number, such as "M 3". Wider ranges get only the number. The day name
					// follows the current culture.
					if(totalColumns <= 14)
					{
						columnHeaderList.Add(i.ToString("dddd").Substring(0,1) + " " + i.Day);
					}
					else
					{
						columnHeaderList.Add(i.Day.ToString());
					}
				}
			}
			columnHeader = (string[]) columnHeaderList.ToArray(typeof(string));
		}

		private void initializeDailyTimeSpanHeader()
		{
			ArrayList headerList = new ArrayList();

			DateTime dt = startDate;
			// Starts at 1 to count startDate itself, which is a Monday and therefore always
			// visible.
			int columnSpan = 1;

			// we create a placeholder cell at the left edge
			// of the date range regardless of whether a whole
			// month fits in it or not.
			bool createNewCell = false;
			while(dt <= endDate)
			{
				// check if we are crossing a month boundary
				if(dt.Month != dt.AddDays(1.0).Month)
				{
					createNewCell = true;
				}

				string header;
				if(dt.Date == endDate.Date || createNewCell)
				{
					// The "y" pattern gives the culture's month-and-year text, with commas
					// removed.
					header = dt.ToString("y").Replace(",", "");
					headerList.Add(new TimeSpanHeader(header, columnSpan, true, true));
					createNewCell = false;
					// The span is reset to 0 rather than 1 because the next visible day is counted
					// after dt advances below.
					columnSpan = 0;
				}

				dt = dt.AddDays(1.0);

				if(showWeekends || !isOnWeekend(dt))
				{
					columnSpan++;
				}
			}

			timeSpanHeaders = (TimeSpanHeader[]) headerList.ToArray(typeof(TimeSpanHeader));
		}

		private int dateToIndexDaily(DateTime dateToConvert)
		{
			if( dateToConvert.Date < startDate.Date )
			{
				return 0;
			}

			int index=0;

			DateTime dt = startDate;
			// The loop walks one day at a time and counts only visible days, capped at the last
			// column. With weekends hidden, a Saturday or Sunday stops on the preceding Friday's
			// index.
			while(index < NumColumns-1 && dt.Date.Date != dateToConvert.Date )
			{
				dt = dt.AddDays(1.0);
				if(showWeekends || !isOnWeekend(dt))
				{
					index++;
				}
			}

			return index;
		}

		private DateTime previousMonday(DateTime start)
		{
			while(start.DayOfWeek != DayOfWeek.Monday)
			{
				start = start.AddDays(-1.0);
			}

			return start;
		}

		private bool sectionStartDaily( int columnIndex )
		{
			if( showWeekends )
			{
				// Daily columns always begin on a Monday, so each multiple of 7 or 5 starts a
				// week.
				return columnIndex % 7 == 0;
			}
			else
			{
				return columnIndex % 5 == 0;
			}
		}

		private bool sectionEndDaily( int columnIndex )
		{
			if( showWeekends )
			{
				return (columnIndex + 1) % 7 == 0;
			}
			else
			{
				return (columnIndex + 1) % 5 == 0;
			}
		}

		private void initializeWeekly( DateTime start, int blocks )
		{
			ArrayList columnHeaderList = new ArrayList();
			ArrayList sectionHeaderList = new ArrayList();

			// The range begins on the first Monday of start's month, or of the previous month when
			// that Monday falls after start.
			startDate = firstMondayOfMonth(start);

			int currMonth = startDate.Month;
			int numMonths=0;
			int mondaysInMonth = 0;
			DateTime dt = startDate;
			while(numMonths < blocks)
			{
				// Each column is one Monday, labelled with its day number.
				columnHeaderList.Add( dt.Day.ToString() );
		
				dt = dt.AddDays(7.0);
				mondaysInMonth++;
					
				// if it is a new month, start a new sectionHeader cell
				// and record the previous cell spans
				if( dt.Month != currMonth )
				{
					bool leftExtent = false;
					// if this is the first cell, or if the preceding quarter
					// was not run with a previous cell, show the left extent
					if( numMonths == 0 || (currMonth-1) % 3 == 0 )
					{
						leftExtent = true;
					}

					bool rightExtent = false;
					// if this is the last cell, or this months end the quarter
					// then show the right extent
					if( numMonths == blocks-1 || currMonth % 3 == 0 )
					{
						rightExtent = true;
					}
					
					// dt has already crossed into the next month, so the label is taken one month
					// back. For example, Mondays on the 5th, 12th, 19th and 26th give a span of 4
					// for that month.
					string mthYr = dt.AddMonths(-1).ToString("y").Replace(",","");

					sectionHeaderList.Add(new TimeSpanHeader(mthYr, mondaysInMonth, leftExtent, rightExtent));

					numMonths++;
					currMonth = dt.Month;
					mondaysInMonth = 0;
				}
			}

			// endDate is midnight of the first Monday after the last block, not the last day
			// shown.
			endDate = dt;

			columnHeader = (string[]) columnHeaderList.ToArray(typeof(string));
			timeSpanHeaders = (TimeSpanHeader[]) sectionHeaderList.ToArray(typeof(TimeSpanHeader));
		}

		private DateTime firstMondayOfMonth(DateTime start)
		{
			DateTime date = new DateTime(start.Year, start.Month, 1);
			bool done = false;

			do
			{
				while(date.DayOfWeek != DayOfWeek.Monday)
				{
					date = date.AddDays(1.0);
				}

				if( date > start )
				{
					date = new DateTime(date.Year, date.Month, 1).AddMonths(-1);
				}
				else
				{
					done = true;
				}
			} while(!done);

			return date;
		}

		private int dateToIndexWeekly( DateTime dateToConvert )
		{
			// Whole days are divided by 7, and the result is clamped to the first and last
			// columns.
			int days = (int)(dateToConvert - startDate).TotalDays;
			int index = days/7;

			if( index < 0)
			{
				return 0;
			}
			else if( index >= NumColumns )
			{
				return NumColumns-1;
			}
			else
			{
				return index;
			}
		}

		/// <summary>
		/// True only where the running total of header spans lands on index, meaning the first week
		/// of a month.
		/// </summary>
		private bool sectionStartWeekly( int index )
		{
			int cumulativeSpan = 0;
			for(int i = 0; i < timeSpanHeaders.Length; i++ )
			{
				TimeSpanHeader header = timeSpanHeaders[i];

				if(index == cumulativeSpan)
				{
					return true;
				}

				cumulativeSpan += header.ColumnSpan;
			}
			return false;
		}

		private bool sectionEndWeekly( int index )
		{
			return sectionStartWeekly(index+1) || index == NumColumns-1;
		}

		private int dateToIndexMonthly( DateTime dateToConvert )
		{
			if(dateToConvert < startDate)
			{
				return 0;
			}

			int index=0;
			// The loop counts calendar months from startDate until the month and year match, then
			// caps the count at the last column.
			for(DateTime dt = startDate; 
				dt.Month != dateToConvert.Month || dt.Year != dateToConvert.Year; 
				dt = dt.AddMonths(1) )
			{
				index++;
			}

			if( index >= NumColumns)
			{
				return NumColumns-1;
			}

			return index;

		}

		private bool sectionStartMonthly( int index )
		{
			// Monthly columns are grouped in threes.
			return index % 3 == 0;
		}

		private bool sectionEndMonthly( int index )
		{
			return (index + 1) % 3 == 0;
		}

		private bool isOnWeekend( DateTime day )
		{
			if(day.DayOfWeek == DayOfWeek.Saturday || day.DayOfWeek == DayOfWeek.Sunday )
			{
				return true;
			}

			return false;
		}
	}
}
