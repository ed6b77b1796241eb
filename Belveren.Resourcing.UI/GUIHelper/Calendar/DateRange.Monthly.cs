/*
 * Lays out a monthly calendar. The range starts on the first day of its quarter and spans
 * numBlocks quarters. It gets one column header per month and one year header over each run of
 * months within a year.
 */
using System;
using System.Collections;

namespace Belveren.Resourcing.UI.GUIHelper.Calendar
{
	/// <summary>The monthly view of a date range: a column per month, sections of a quarter, headers per year.</summary>
	public partial class DateRange
	{
		private void initializeMonthly(DateTime start, int numBlocks)
		{
			// Rounds down to the quarter's first month. For May, (5-1)/3*3+1 = 4, so the range
			// starts on April 1.
			startDate = new DateTime(start.Year, (start.Month - 1) / 3 * 3 + 1, 1);
			int months = numBlocks * 3;
			// Ends one tick before the following quarter begins. Starting April 1 with two blocks,
			// the range ends at the last tick of September 30.
			endDate = startDate.AddMonths(months).AddTicks(-1);

			ArrayList columnHeaderList = new ArrayList();
			ArrayList yearHeaderList = new ArrayList();
			int columnSpan = 0;
			for (int i = 0; i < months; i++)
			{
				DateTime month = startDate.AddMonths(i);
				columnHeaderList.Add(month.ToString("MMM"));
				columnSpan++;
				// Closes a year header at December or at the last month. October to March gives
				// "2025" spanning 3, then "2026" spanning 3.
				if (i == months - 1 || month.AddMonths(1).Year != month.Year)
				{
					yearHeaderList.Add(new TimeSpanHeader(month.Year.ToString(), columnSpan, true, true));
					columnSpan = 0;
				}
			}
			columnHeader = (string[])columnHeaderList.ToArray(typeof(string));
			timeSpanHeaders = (TimeSpanHeader[])yearHeaderList.ToArray(typeof(TimeSpanHeader));
		}
	}
}
