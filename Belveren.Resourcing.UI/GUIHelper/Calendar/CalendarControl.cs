/*
 * Renders a paged, scrollable calendar grid of resources or projects as one HTML table: two date
 * header rows, one row per calendar item, then closing rows. CreateBlockSet builds a
 * CalendarBlockSet from the date settings, view options and expand states. CreateChildControls
 * then lays out the rows for the current page from that set. The date settings (granularity,
 * section count, weekends, start date) live in the session and fall back to system preferences,
 * while view options, expand states and the page number live in view state. Scroll, expand and
 * collapse click handlers change that state, and OnPreRender rebuilds the table so the response
 * shows the changes.
 */
using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Drawing;
using System.Globalization;
using Belveren.Resourcing.Model;
using Belveren.Resourcing.UI.UserControls;

namespace Belveren.Resourcing.UI.GUIHelper.Calendar
{
	[
	DefaultProperty("Text"),
	ToolboxData("<{0}:CalendarControl runat=server></{0}:CalendarControl>")
	]
    
	public class CalendarControl : WebControl, INamingContainer
    {
        #region Constants

        /// <summary>
        /// The background constants already carry an images/ prefix and are written into
        /// "background" attributes as they are, so they do not follow PathToImageDirectory; the
        /// bare file names further down are joined to that directory by the path properties.
        /// </summary>
        private const string greenUpperMiddleBackground = "images/bar_green_background.gif";
        private const string grayUpperMiddleBackground = "images/bar_bubblegrey_background.gif";
        private const string greenLowerMiddle = "images/bar_undergreen_background.gif";
        private const string projectMultipleBookingBackground = "images/calendar_doubleclosed_tile.gif";
        private const string projectSingleBookingBackground = "images/calendar_singlebooked_tile.gif";
        private const string timeOffBackground = "images/calendar_vacation_tile.gif";
        private const string placeHolderBackground = "images/calendar_placeholder_tile.gif";
        private const string projectTentativeBackground = "images/tile_tentative.gif";
        
        private const string leftScrollWeeklyImage = "arrow_left_over.gif";
        private const string rightScrollWeeklyImage = "arrow_right_over.gif";
        private const string leftScrollMonthlyImage = "arrow_left_off.gif";
        private const string rightScrollMonthlyImage = "arrow_right_off.gif";

        private const string greenLeftUpperCorner = "bar_green_leftcorner.gif";
        private const string greenRightUpperCorner = "bar_green_rightcorner.gif";
        private const string greenUpperMiddleForground = "bar_green_background.gif";

        private const string grayUpperLeft = "bar_bubblegrey_leftcorner.gif";
        private const string grayUpperMiddleForground = "bar_bubblegrey_background.gif";
        private const string grayUpperRight = "bar_bubblegrey_rightcorner.gif";

        private const string shortDotsImage = "dots_horizontal.gif";

        
        private const string greenLeftLowerCorner = "bar_undergreen_leftcorner.gif";
        private const string greenRightLowerCorner = "bar_undergreen_rightcorner.gif";


        /// <summary>
        /// Font settings shared by every label and link the table creates.
        /// </summary>
        private const string fontName = "Verdana";
        private const int fontSize = 8;

        /// <summary>
        /// Pixel sizes for rows and fixed columns. Every row that has date cells spends five table
        /// columns before them (calendar button, two for the expander, the name cell, the left
        /// scroll cell, or cells spanning their place), so the date columns line up across all
        /// rows.
        /// </summary>
        private const int MonthRowHeight = 21;
        private const int ResourceNameColumnWidth = 120;
        private const int WidthOfCurlyImage = 10;
        private const int ExpanderColumnWidth = 16;
        private const int CalendarDrillDownColumnWidth = 24;
        private const int ShortDateRowHeight = 23;
        private const int EndCalendarHeight = 15;
        private const int DefaultRowHeight = 23;
        private const int WhiteSpaceHeight = 15;

        /// <summary>
        /// The first three keys and TentativeProjectString index Page.Session, so those values
        /// carry over between pages for the same user; PathToImageDirectoryString indexes this
        /// control's view state instead.
        /// </summary>
        public const string TimeGranularitySessionString = "TimeGranularity";
        public const string NumSectionsSessionString = "NumSections";
        public const string ShowWeekendsSessionString = "ShowWeekends";
        public const string TentativeProjectString = "TentativeProjectString";
        public const string PathToImageDirectoryString = "PathToImageDirectory";

        #endregion

        #region Fields

        /// <summary>
        /// Built afresh by each CreateChildControls call; every row builder appends to it, and the
        /// link ID generators read its current row count.
        /// </summary>
        private Table table;
        /// <summary>
        /// Background for label cells whose CalendarCell reports InProjectTimeSpan.
        /// </summary>
        private Color ProjectDurationColor = Color.FromArgb(117, 119, 111);
        /// <summary>
        /// Block set last built by CreateBlockSet; the scroll handler reads its DateRange, and the
        /// expand handlers replace it.
        /// </summary>
        private CalendarBlockSet blockSet;

        #endregion

        #region Delegates

        public delegate void ScrollDelegate();

        #endregion

        #region Events

        /// <summary>
        /// Invoked directly by scrollClick once StartDate has moved, so a page must attach a
        /// handler before a scroll click is processed.
        /// </summary>
        public event ScrollDelegate Scroll;

        #endregion

        #region Properties
        
        /// <summary>
        /// Each image path property joins PathToImageDirectory and a file name with "/"; with the
        /// default directory, LeftScrollWeeklyImagePath is "images/arrow_left_over.gif".
        /// </summary>
        public string LeftScrollWeeklyImagePath { get { return PathToImageDirectory + "/" + leftScrollWeeklyImage; } }
        public string RightScrollWeeklyImagePath { get { return PathToImageDirectory + "/"+ rightScrollWeeklyImage; } }
        public string LeftScrollMonthlyImagePath { get { return PathToImageDirectory + "/"+ leftScrollMonthlyImage; } }
        public string RightScrollMonthlyImagePath { get { return PathToImageDirectory + "/" + rightScrollMonthlyImage; } }

        public string GreenLeftUpperCornerPath { get { return PathToImageDirectory + "/" + greenLeftUpperCorner; } }
        public string GreenRightUpperCornerPath { get { return PathToImageDirectory + "/" + greenRightUpperCorner; } }
        public string GreenUpperMiddleForgroundPath { get { return PathToImageDirectory + "/" + greenUpperMiddleForground; } }

        public string GrayUpperMiddleForgroundPath { get { return PathToImageDirectory + "/" + grayUpperMiddleForground; } }
        public string GrayUpperLeftPath { get { return PathToImageDirectory + "/" + grayUpperLeft; } }
        public string GrayUpperRightPath { get { return PathToImageDirectory + "/" + grayUpperRight; } }

        public string ShortDotsImagePath { get { return PathToImageDirectory + "/" + shortDotsImage; } }

        public string GreenLeftLowerCornerPath { get { return PathToImageDirectory + "/" + greenLeftLowerCorner; } }
        public string GreenRightLowerCornerPath { get { return PathToImageDirectory + "/" + greenRightLowerCorner; } }

        public string PathToImageDirectory
        { 
            // Defaults to "images" when nothing was stored, so the path properties give relative
            // URLs unless a page sets another directory.
            get 
            {
                object o = ViewState[PathToImageDirectoryString];
                return o == null ? "images" : (string)o;  
            }
            set { ViewState[PathToImageDirectoryString] = value; }
        }
        
        // Granularity
        public DateRange.TimeGranularity Granularity
		{
			// A session value wins; otherwise the CalendarGranularity preference is parsed with
			// Enum.Parse on every read and not written back, so a preference value that matches no
			// member throws here.
			get
			{
                object o = Page.Session[TimeGranularitySessionString];
                if (o == null)
                {
                    SystemPreference gran = SystemPreference.CalendarGranularity;
                    string val = gran.Value;
                    o = (DateRange.TimeGranularity)Enum.Parse(typeof(DateRange.TimeGranularity), val);
                }
				return (DateRange.TimeGranularity)o;
			}
			set
			{
				Page.Session[TimeGranularitySessionString] = value;
			}
		}

        // NumSections
        public int NumSections
        {
            // Same fallback as Granularity, through int.Parse. NumSections is a divisor in
            // ShortDateWidth and AddCell, so a value of zero throws DivideByZeroException there.
            get
            {
                object o = Page.Session[NumSectionsSessionString];
                if (o == null)
                {
                    SystemPreference num = SystemPreference.CalendarNumSections;
                    string val = num.Value;
                    o = int.Parse(val);
                }
                return (int)o;
            }
            set
            {
                Page.Session[NumSectionsSessionString] = value;
            }
        }

        // Show weekends property
        public bool ShowWeekends
		{
			// Falls back to the CalendarShowWeekends preference through bool.Parse, which accepts
			// only "True" or "False" in any letter case, with surrounding white space allowed.
			get
			{
                object o = Page.Session[ShowWeekendsSessionString];
                if (o == null)
                {
                    SystemPreference show = SystemPreference.CalendarShowWeekends;
                    string val = show.Value;
                    o = bool.Parse(val);
                }
                return (bool)o;
			}
			set
			{
				Page.Session[ShowWeekendsSessionString] = value;
			}
		}

        // Start date
        public DateTime StartDate
        {
            // Unlike the other date settings, a missing start date is stored: the first read saves
            // DateTime.Now in the session, and later reads return that same moment rather than the
            // current time.
            get
            {
                object o = Page.Session["StartDate"];
                if (o == null)
                {
                    StartDate = DateTime.Now;
                }
                return (DateTime)Page.Session["StartDate"];
            }
            set
            {
                Page.Session["StartDate"] = value;
            }
        }
        
        public CalendarBlockSet.ViewType ViewType
        {
            // Has no default: reading it before a page sets it throws ApplicationException, and
            // CreateBlockSet and the row builders all read it.
            get
            {
                object o = ViewState["ViewType"];
                if (o == null)
                {
                    throw new ApplicationException("NumSections property not set.");
                }

                return (CalendarBlockSet.ViewType)ViewState["ViewType"];
            }
            set
            {
                ViewState["ViewType"] = value;
            }
        }

        // Single object ID
        public string SingleObjectId
        {
            get
            {
                // Null means the multi-item listing; any value makes CreateBlockSet show just that
                // item.
                object o = ViewState["SingleObjectId"];
                return o == null ? null : (string)ViewState["SingleObjectId"];
            }
            set
            {
                ViewState["SingleObjectId"] = value;
            }
        }

         public bool RowHeadersAreLinks
         {
            get
            {
                // Must be set by the page before rendering, because an unset value throws rather
                // than defaulting. Together with resource view and popup mode off, it decides
                // whether item rows get a drill-down button and whether name links are enabled.
                object o = ViewState["RowHeadersAreLinks"];
                if (o == null)
                {
                    throw new ApplicationException("RowHeadersAreLinks property not set.");
                }

                return (bool)ViewState["RowHeadersAreLinks"];
            }
            set
            {
                ViewState["RowHeadersAreLinks"] = value;
            }
        }

         public bool CalendarViewPopupMode
         {
             get
             {
                 // Defaults to false. When true, the enable flag of every name and cell link is
                 // false and no drill-down button is made; if SingleObjectId is also set,
                 // CreateBlockSet forces the resource view and attaches TentativeProject.
                 object o = ViewState["CalendarViewPopupMode"];
                 return o == null ? false : (bool)ViewState["CalendarViewPopupMode"];
             }
             set
             {
                 ViewState["CalendarViewPopupMode"] = value;
             }
         }


         public bool CellContentsAreLinks
         {
            get
            {
                // Like RowHeadersAreLinks, it has no default and throws when read unset; it feeds
                // the enable flag of the links inside booked cells.
                object o = ViewState["CellContentsAreLinks"];
                if (o == null)
                {
                    throw new ApplicationException("RowHeadersAreLinks property not set.");
                }

                return (bool)ViewState["CellContentsAreLinks"];
            }
            set
            {
                ViewState["CellContentsAreLinks"] = value;
            }
         }

        public ExpandStateList ExpandStates
        {
            get
            {
                // Null until a block set has been built. CreateBlockSet passes the current list
                // into the new CalendarBlockSet, and every rebuild stores the set's list back, so
                // toggles survive postbacks in view state.
                object o = ViewState["ExpandStates"];
                return o == null ? null : (ExpandStateList)ViewState["ExpandStates"];
            }
            set
            {
                ViewState["ExpandStates"] = value;
            }
        }

        public int CurrentPage
        {
            get
            {
                // One-based page number defaulting to 1; CreateChildControls indexes the block set
                // with CurrentPage - 1, so page 1 shows block 0.
                if (ViewState["currentPage"] == null) return 1;
                return (int)ViewState["currentPage"];
            }
            set
            {
                ViewState["currentPage"] = value;
            }
        }

        public Project TentativeProject
        {
            get
            {
                // Read-only here: the value is whatever other code stored under
                // TentativeProjectString, and CreateBlockSet passes it on only in popup mode with
                // a single item.
                return (Page.Session[TentativeProjectString] == null) ? null : (Project)Page.Session[TentativeProjectString];
            }
        }

        #endregion

        #region Override Methods

        /// <summary>
        /// Rebuilds the whole table just before rendering, after postback click handlers have run,
        /// so a changed StartDate or expand state shows in the same response.
        /// </summary>
        protected override void OnPreRender(EventArgs e) 
        {
            CreateChildControls();
        }

        protected override void CreateChildControls()
        {
            // Clears earlier children so that a repeated call, such as the one from OnPreRender,
            // leaves only one table behind.
            Controls.Clear();

            // The block set comes first because every row builder reads its DateRange; its expand
            // states are stored so the next postback starts from them.
            blockSet = CreateBlockSet();
            ExpandStates = blockSet.ExpandStates;

            table = new Table();
            table.CellPadding = 0;
            table.CellSpacing = 0;

            table.BorderColor = Color.Black;
            table.BorderStyle = BorderStyle.Solid;

            table.ID = "tblCalendar";

            // Rows are added in rendered order: month headers, column headers, one row per item of
            // the current page, an optional no-data row, the closing bar and a spacer.
            CreateLongDateRow();
            CreateShortDateRow();

            CalendarBlock block = blockSet[CurrentPage - 1];
            for (int i = 0; i < block.Length; i++)
            {
                CreateResourceOrProjectRow(block[i]);
            }

            // With an empty block, the header and closing rows still render around the no-data
            // message.
            if (block.Length == 0)
            {
                DisplayNoDataMessage();
            }

            // end calendar bar
            EndCalendarBar();

            // the white space after the calender block is to appease the ie rendering gods
            // -- it is not really neccessary to the look of the control
            WhiteSpaceAfterCalendarBlock();

            Controls.Add(table);
        }
        #endregion

        #region Public Instance Methods

        /// <summary>
        /// Builds a DateRange from the four session-backed date settings and reads the ListingRows
        /// preference. With no SingleObjectId it makes a paged set in the current view, with
        /// ItemsPerPage taken from that preference. With a single ID, popup mode forces the
        /// resource view and attaches TentativeProject, and otherwise the current view is kept;
        /// neither single-item branch sets ItemsPerPage. Initialize runs last, after every setting
        /// is in place.
        /// </summary>
        public CalendarBlockSet CreateBlockSet()
        {
            CalendarBlockSet blockSet;

            DateRange range = new DateRange(Granularity, ShowWeekends, StartDate, NumSections);
            SystemPreference rows = SystemPreference.ListingRows;
            int itemsPerPage = int.Parse(rows.Value);

            if (SingleObjectId == null)
            {
                blockSet = new CalendarBlockSet(ViewType, range, ExpandStates);
                blockSet.ItemsPerPage = itemsPerPage;
            }
            else if (CalendarViewPopupMode)
            {
                Project tentativeProject = TentativeProject;

                //in calendar popup mode, we always do the resource level.  
                blockSet = new CalendarBlockSet(CalendarBlockSet.ViewType.Resource, range, ExpandStates);
                blockSet.SingleItemId = SingleObjectId;
                blockSet.TentativeProject = tentativeProject;
            }
            else
            {
                blockSet = new CalendarBlockSet(ViewType, range, ExpandStates);
                blockSet.SingleItemId = SingleObjectId;
            }
            blockSet.Initialize();
            return blockSet;
        }
        #endregion

        #region Private Instance Methods

        /// <summary>
        /// Builds the top header row: the fixed leading cells, a backward big-scroll arrow, one
        /// cell per time span header covering that span's columns, and a forward big-scroll arrow.
        /// Each span is framed by gray images, with the curly edge images only where the span
        /// reports its left or right extent.
        /// </summary>
        private void CreateLongDateRow()
        {
            TableRow row = new TableRow();
            DateRange range = blockSet.DateRange;
        
            AddSpaceForCalendarButton(row, Color.White, MonthRowHeight);
            AddExpanderCell(row, Color.White, RowState.None, null, MonthRowHeight);

            TableCell cell = new TableCell();
            cell.Width = ResourceNameColumnWidth;
            row.Cells.Add(cell);

            addScrollCell(row, "scrollLeftMonth", LeftScrollMonthlyImagePath,
                DateRange.ScrollAmount.BigScroll | DateRange.ScrollAmount.Backward);

            for (int i = 0; i < range.TimeSpanHeaderCount; i++)
            {
                TableCell periodBorderCell = new TableCell();

                periodBorderCell.Height = MonthRowHeight;
                
                TimeSpanHeader span = range.GetTimeSpanHeader(i);
                int viewLength = span.ColumnSpan;
                string shorterPeriod = span.Header;

                // if we're viewing only 1 or 2 columns in weekly view, make the year and month shorter
                if (range.Granularity != DateRange.TimeGranularity.Monthly
                    && NumSections >= 2 && viewLength <= 3)
                {
                    // The header is cut to three letters when the view is not monthly, NumSections
                    // is at least 2 and the span covers at most three columns; a header such as
                    // "September" then shows as "Sep".
                    shorterPeriod = shorterPeriod.Substring(0, 3);
                }

                ViewHelper.AddLabelToCell(periodBorderCell, shorterPeriod, Color.Black, fontName, fontSize, false, true);

                string leftCurlyPath = GrayUpperMiddleForgroundPath;
                if (span.UseCurlyForLeftExtent) leftCurlyPath = GrayUpperLeftPath;

                string rightCurlyPath = GrayUpperMiddleForgroundPath;
                if (span.UseCurlyForRightExtent) rightCurlyPath = GrayUpperRightPath;
                TableCell graphicsCell = ViewHelper.CreateGraphicsColumn(periodBorderCell,
                        WidthOfCurlyImage,
                        leftCurlyPath,
                        grayUpperMiddleBackground,
                        rightCurlyPath);
                // Only the returned graphics cell goes into the row, so the span's column count is
                // set on it rather than on periodBorderCell.
                graphicsCell.ColumnSpan = viewLength;

                row.Cells.Add(graphicsCell);
            }

            addScrollCell(row, "scrollRightMonth", RightScrollMonthlyImagePath,
                DateRange.ScrollAmount.BigScroll | DateRange.ScrollAmount.Forward);

            table.Rows.Add(row);

        }

        /// <summary>
        /// Builds the second header row: the fixed cell, expand/collapse links spanning three
        /// columns, a backward small-scroll arrow, one green header cell per date column, and a
        /// forward small-scroll arrow. Green corner images mark the first and last column of each
        /// section.
        /// </summary>
        private void CreateShortDateRow()
        {
            DateRange range = blockSet.DateRange;
            TableRow row = new TableRow();

            AddSpaceForCalendarButton(row, Color.White, ShortDateRowHeight);
            AddExpandCollapseAllLinks(row, "Top");

            addScrollCell(row, "scrollLeftWeekly", LeftScrollWeeklyImagePath,
                DateRange.ScrollAmount.LittleScroll | DateRange.ScrollAmount.Backward);

            for (int i = 0; i < range.NumColumns; i++)
            {
                TableCell cell = new TableCell();

                
                cell.Height = MonthRowHeight;
                
                cell.Attributes.Add("background", greenUpperMiddleBackground);
                cell.HorizontalAlign = HorizontalAlign.Center;
                cell.ForeColor = Color.White;
                // With NumSections 4, ShortDateWidth is 240 / 4 = 60, so the cell asks for 40
                // pixels; the height set below replaces the MonthRowHeight assigned above.
                cell.Width = ShortDateWidth-20;
                cell.Height = ShortDateRowHeight;

                string columnHeader = range.GetColumnHeader(i);


                // A one-character header gets a leading non-breaking space and the remaining
                // spaces become &nbsp;, so the text stays on one line in its narrow column; "1"
                // becomes "&nbsp;1".
                if (columnHeader.Length == 1)
                {
                    columnHeader = "&nbsp;" + columnHeader;
                }

                columnHeader = columnHeader.Replace(" ", "&nbsp;");

                ViewHelper.AddLabelToCell(cell, columnHeader, Color.Black, fontName, fontSize, false, true);

                string leftCornerPath = GreenUpperMiddleForgroundPath;
                if (range.SectionStart(i)) leftCornerPath = GreenLeftUpperCornerPath;

                string rightCornerPath = GreenUpperMiddleForgroundPath;
                if (range.SectionEnd(i)) rightCornerPath = GreenRightUpperCornerPath;
                TableCell graphicsCell = ViewHelper.CreateGraphicsColumn(cell,
                        WidthOfCurlyImage,
                        leftCornerPath,
                        greenUpperMiddleBackground,
                        rightCornerPath);
                row.Cells.Add(graphicsCell);
            
            }

            addScrollCell(row, "scrollRightWeekly", RightScrollWeeklyImagePath,
                DateRange.ScrollAmount.LittleScroll | DateRange.ScrollAmount.Forward);

            table.Rows.Add(row);

        }

        /// <summary>
        /// Builds one item row: a drill-down button or an empty cell, the expander cells, the name
        /// cell, then the date cells. Continuation rows (MiddleItem, LastItem) never get the
        /// button, which also needs resource view, header links turned on and popup mode off.
        /// </summary>
        private void CreateResourceOrProjectRow(CalendarRow calendarRow)
        {
            TableRow row = new TableRow();

            if (calendarRow.RowState != RowState.MiddleItem &&
                calendarRow.RowState != RowState.LastItem &&
                ViewType == CalendarBlockSet.ViewType.Resource &&
                RowHeadersAreLinks == true &&
                CalendarViewPopupMode == false)
            {
                addCalendarButton(row, DetermineAlternatingBackColor(calendarRow), calendarRow.Id, calendarRow, DefaultRowHeight);
            }
            else
            {
                AddSpaceForCalendarButton(row, DetermineAlternatingBackColor(calendarRow), DefaultRowHeight);
            }
            
            AddExpanderCell(row, DetermineAlternatingBackColor(calendarRow), calendarRow.RowState, calendarRow.Id, DefaultRowHeight);
            createNameColumn(calendarRow, row);

            for (int col = 0; col < calendarRow.DateRange.NumColumns; col++)
            {
                // A booking that covers several columns becomes one cell. AddCell creates it at
                // its first column, the inner loop widens it and moves col over the covered
                // columns, and the outer loop's col++ then goes to the next free column.
                int length = calendarRow.GetItemLength(col);
                TableCell cell = AddCell(calendarRow, row, col);

                //first cell needs a border on the left
                if (col == 0)
                {
                    cell.Style.Add("border-left", "2px solid");
                }

                for (int i = 0; i < length - 1; i++)
                {
                    // ColumnSpan 0 means the default single column, so the first widening jumps
                    // straight to 2. For example, length 3 at column 2 gives spans 2 then 3 and
                    // leaves col at 4, so the next pass starts at 5.
                    cell.ColumnSpan += (cell.ColumnSpan == 0) ? 2 : 1;
                    col++;
                    // Stops widening at the last date column, so a length that runs past the range
                    // advances col no further.
                    if (col == calendarRow.DateRange.NumColumns)
                        break;

                }
                
                // Checked at the last covered column, so a merged cell that ends a section gets
                // the heavy right border even when its first column does not; AddCell checks only
                // the first column.
                if (calendarRow.DateRange.SectionEnd(col))
                {
                    cell.Style.Add("border-right", "2px solid");
                }
            }

            table.Rows.Add(row);
        }

        /// <summary>
        /// Stands in for item rows when the current block is empty. It keeps the same five leading
        /// columns as an item row and puts the message in one cell spanning all date columns; the
        /// text names resources in resource view and projects in any other view.
        /// </summary>
        private void DisplayNoDataMessage()
        {
            TableRow noDataRow = new TableRow();
            AddSpaceForCalendarButton(noDataRow, Color.White, DefaultRowHeight);
            AddExpanderCell(noDataRow, Color.White, RowState.None, null, DefaultRowHeight);
            
            TableCell noDataNameCell = new TableCell();
            noDataNameCell.Width = ResourceNameColumnWidth;
            noDataNameCell.ColumnSpan = 2;
            noDataRow.Cells.Add(noDataNameCell);
            

            TableCell noDataInfoCell = new TableCell();

            string noDataStr = "<i>No resources to display.</i>";
            if (ViewType != CalendarBlockSet.ViewType.Resource)
            {
                noDataStr = "<i>No projects to display.</i>";
            }

            noDataInfoCell.Controls.Add(new LiteralControl(noDataStr));
            noDataInfoCell.ColumnSpan = blockSet.DateRange.NumColumns;
            noDataInfoCell.HorizontalAlign = HorizontalAlign.Center;
            noDataInfoCell.Style.Add("border-left", "2px solid");
            noDataInfoCell.Style.Add("border-right", "2px solid");
            noDataInfoCell.Style.Add("border-bottom", "1px solid");
            
            
            noDataRow.Cells.Add(noDataInfoCell);
            table.Rows.Add(noDataRow);
        }

        /// <summary>
        /// The closing row repeats the expand/collapse links with the ID suffix "Bottom", which
        /// keeps their IDs apart from the header copies. An empty cell and one green lower bar
        /// spanning all date columns follow.
        /// </summary>
        private void EndCalendarBar()
        {
            TableRow endRow = new TableRow();
            
            AddSpaceForCalendarButton(endRow, Color.White, EndCalendarHeight);
            AddExpandCollapseAllLinks(endRow, "Bottom");
            endRow.Cells.Add(new TableCell());

            TableCell endNameCell = new TableCell();

            // add something to the cell to force it into a reasonable height
            endNameCell.Text = "&nbsp;";

            TableCell endPeriodCell = ViewHelper.CreateGraphicsColumn(endNameCell,
                WidthOfCurlyImage, GreenLeftLowerCornerPath,
                greenLowerMiddle, GreenRightLowerCornerPath);
            endPeriodCell.ColumnSpan = blockSet.DateRange.NumColumns;

            endRow.Cells.Add(endPeriodCell);

            table.Rows.Add(endRow);
        }

        /// <summary>
        /// A spacer row with only the leading cells and no date cells.
        /// </summary>
        private void WhiteSpaceAfterCalendarBlock()
        {
            // Don't show any more info on page
            TableRow endRow = new TableRow();

            AddSpaceForCalendarButton(endRow, Color.White, WhiteSpaceHeight);
            AddExpanderCell(endRow, Color.White, RowState.None, null, WhiteSpaceHeight);
            table.Rows.Add(endRow);
        }

        /// <summary>
        /// Puts an "expand all" and a "collapse all" link button in one cell spanning three
        /// columns, taking the place of the expander and name columns. idLinkName keeps the IDs of
        /// the top and bottom copies apart, and both copies share the same click handlers.
        /// </summary>
        private void AddExpandCollapseAllLinks(TableRow row, string idLinkName)
        {
            TableCell cell = new TableCell();

            LinkButton expandAllLink = CreateExpandCollapseLinkButton("expand&nbsp;all");
            expandAllLink.ID = "expandAll" + idLinkName;
            expandAllLink.CssClass = "expandcollapse";
            
            expandAllLink.Click += new EventHandler(expandAll_Click);
            cell.Controls.Add(expandAllLink);

            Label pttSeperator = new Label();
            pttSeperator.CssClass = "expandcollapse";
            pttSeperator.Text = "&nbsp;|&nbsp;";
            cell.Controls.Add(pttSeperator);

            LinkButton collapseAllLink = CreateExpandCollapseLinkButton("collapse&nbsp;all");
            collapseAllLink.ID = "collapseAllLink" + idLinkName;
            collapseAllLink.CssClass = "expandcollapse";
            collapseAllLink.Click += new EventHandler(collapseAll_Click);
            
            cell.Controls.Add(collapseAllLink);

            cell.ColumnSpan = 3;

            row.Cells.Add(cell);
        }

        /// <summary>
        /// Shared styling for both link buttons: underlined gray text.
        /// </summary>
        private LinkButton CreateExpandCollapseLinkButton(string text)
        {
            LinkButton linkButton = new LinkButton();
            linkButton.Text = text;
            linkButton.Font.Underline = true;
            linkButton.ForeColor = Color.FromArgb(102, 102, 102);

            return linkButton;
        }


        // the cell with the left and right scrolling arrows
        private void addScrollCell(TableRow row, string id,
            string image, DateRange.ScrollAmount scrollAmount)
        {
            // A fixed 20-pixel centered cell. ViewHelper.AddScrollTimeButton receives the scroll
            // amount and the shared scrollClick handler, which casts the button's DataObject back
            // to DateRange.ScrollAmount.
            TableCell scrollCell = new TableCell();
            scrollCell.HorizontalAlign = HorizontalAlign.Center;
            scrollCell.Width = 20;

            ViewHelper.AddScrollTimeButton(scrollCell, image, id,
                scrollAmount,
                new ImageClickEventHandler(scrollClick));
            row.Cells.Add(scrollCell);
        }

        /// <summary>
        /// Always fills two table columns. Expanded or Collapsed rows get a minus or plus toggle
        /// cell followed by a dotted connector cell; every other state gets one cell spanning both.
        /// </summary>
        private void AddExpanderCell(TableRow row, Color backgroundColor, RowState rowState, string resourceOrProjectId, int cellHeight)
        {
            TableCell expanderCell = new TableCell();
            expanderCell.Width = ExpanderColumnWidth;
            expanderCell.Height = cellHeight;

            TableCell vertDotsCell = null;

            if (rowState == RowState.Expanded || rowState == RowState.Collapsed)
            {
                // We need an expander button
                DataImageButton expanderToggle = new DataImageButton();
                expanderToggle.ImageUrl = rowState == RowState.Expanded ? "images/minus.gif" : "images/plus.gif";
                expanderToggle.EnableViewState = true;
                expanderToggle.DataObject = resourceOrProjectId;
                // The item id serves as both the toggle's ID and its DataObject; expanderClick
                // toggles the expand state stored under that id.
                expanderToggle.ID = resourceOrProjectId;
                expanderToggle.Click += new ImageClickEventHandler(expanderClick);

                expanderCell.Controls.Add(expanderToggle);

                // We need small connecting dots
                vertDotsCell = new TableCell();
                System.Web.UI.WebControls.Image vertDots = new System.Web.UI.WebControls.Image();

                vertDots.ImageUrl = ShortDotsImagePath;
                vertDotsCell.BackColor = backgroundColor;
                vertDotsCell.Controls.Add(vertDots);
            }

            if (vertDotsCell == null)
            {
                expanderCell.ColumnSpan = 2;
            }

            expanderCell.BackColor = backgroundColor;
            row.Cells.Add(expanderCell);

            if (vertDotsCell != null)
            {
                row.Cells.Add(vertDotsCell);
            }
        }

        /// <summary>
        /// Empty fixed-width cell for the first column, used wherever no drill-down button is
        /// shown, so that column stays aligned.
        /// </summary>
        private void AddSpaceForCalendarButton(TableRow row, Color backgroundColor, int cellHeight)
        {
            TableCell spaceForCalendarCell = new TableCell();
            spaceForCalendarCell.Width = CalendarDrillDownColumnWidth;
            spaceForCalendarCell.Height = cellHeight;
            spaceForCalendarCell.BackColor = backgroundColor;

            row.Cells.Add(spaceForCalendarCell);
        }

        /// <summary>
        /// Adds the drill-down cell. The button is created only in resource view; otherwise the
        /// cell stays empty but keeps its width and color. The button's DataObject carries the item
        /// id that calendarDrillDownClick redirects with.
        /// </summary>
        private void addCalendarButton(
            TableRow row,
            Color backgroundColor,
            string resourceOrProjectId, 
            CalendarRow calendarRow,
            int cellHeight)
        {
            TableCell cell = new TableCell();
            cell.Width = CalendarDrillDownColumnWidth;
            cell.Height = cellHeight;

			// We need a calendar button.
            if (ViewType == CalendarBlockSet.ViewType.Resource)
            {
                DataImageButton calendarDrillDown = new DataImageButton();
                calendarDrillDown.ImageUrl = "images/icon_calendar_drilldown.gif";
                calendarDrillDown.CssClass = "calendardrilldown";
                calendarDrillDown.EnableViewState = true;
                calendarDrillDown.DataObject = resourceOrProjectId;
                calendarDrillDown.ID = calendarRow.GenerateUniqueIdForCalendarButton();
                calendarDrillDown.Click += new ImageClickEventHandler(calendarDrillDownClick);
                cell.Controls.Add(calendarDrillDown);
            }



            cell.BackColor = backgroundColor;
            row.Cells.Add(cell);
        }

        /// <summary>
        /// Fills the name cell, which always spans two columns. Continuation rows show a
        /// right-aligned dots image, with the last one aligned to the bottom. Other rows show the
        /// HTML-encoded row header as a link: to the user page in resource view, to the project
        /// page otherwise. The link is enabled only when RowHeadersAreLinks is set and popup mode
        /// is off.
        /// </summary>
        private void createNameColumn(CalendarRow calendarRow, TableRow row)
        {
            TableCell nameCell = new TableCell();
            nameCell.Width = ResourceNameColumnWidth;
            nameCell.BackColor = DetermineAlternatingBackColor(calendarRow);
            if (calendarRow.RowState == RowState.MiddleItem ||
                calendarRow.RowState == RowState.LastItem)
            {
                System.Web.UI.WebControls.Image overflowMark = new System.Web.UI.WebControls.Image();
                if (calendarRow.RowState == RowState.MiddleItem)
                {
                    overflowMark.ImageUrl = "images/dots_continued.gif";
                    overflowMark.Attributes["align"] = "right";
                }
                else // LastItem
                {
                    overflowMark.ImageUrl = "images/dots_complete.gif";
                    overflowMark.Attributes["align"] = "right";
                    nameCell.VerticalAlign = VerticalAlign.Bottom;
                }
                nameCell.HorizontalAlign = HorizontalAlign.Right;
                nameCell.ColumnSpan = 2;
                nameCell.Controls.Add(overflowMark);

            }
            else
            {
                string pageUrl;
                if (ViewType == CalendarBlockSet.ViewType.Resource)
                {
                    pageUrl = UserPage.URL(calendarRow.Id);
                }
                else
                {
                    pageUrl = ProjectPage.URL(calendarRow.Id);
                }

                // table.Rows.Count is read before this row is added, so it equals the row's coming
                // index and makes the link ID differ from row to row.
                string urlId = calendarRow.GenerateUniqueIdForCalendarRowHeaderLink(table.Rows.Count);

                SecurityHyperLink headerLink = new SecurityHyperLink(RowHeadersAreLinks && CalendarViewPopupMode == false,
					urlId, pageUrl, Color.Black, fontSize, true, fontName, System.Web.HttpUtility.HtmlEncode(calendarRow.RowHeader));
                nameCell.Controls.Add(headerLink);
                nameCell.ColumnSpan = 2;
            }
            row.Cells.Add(nameCell);
        }

        /// <summary>
        /// Creates and adds one date cell starting at col, and returns it so the caller can widen
        /// it. The full text goes into the tooltip; the shown text is truncated and HTML-encoded,
        /// then the cell gets a background by cell kind and either a link or a plain label.
        /// </summary>
        private TableCell AddCell(CalendarRow calendarRow, TableRow row, int col)
        {
            TableCell contentCell = new TableCell();
            contentCell.CssClass = "projectbar";
            int length = calendarRow.GetItemLength(col);
            string displayString= calendarRow.DisplayString(col);

            contentCell.ToolTip = displayString;

            // The character limit is length * (16 / NumSections) - 2 with integer division, never
            // below 2. NumSections 2 with length 3 gives 3 * 8 - 2 = 22; NumSections above 16
            // gives 0 per column and so the floor of 2.
            displayString = System.Web.HttpUtility.HtmlEncode(ViewHelper.TruncateString(displayString, 
                Math.Max(length*(ExpanderColumnWidth/NumSections) - 2, 2)));

            CalendarCell currentCell = calendarRow[col];

            Color textColor = Color.White;

            bool underline = false;

            // only change background color if there is a project here
            if (displayString.Length > 0)
            {
                // Background priority: multiple bookings, then unavailability, then placeholder,
                // then a tentative first item, then a single booking. Unavailable text is black
                // and underlined; placeholder text is black.
                if (currentCell.HasMultipleItems)
                {
                    contentCell.Attributes.Add("background", projectMultipleBookingBackground);
                }
                else if (currentCell.IsUnavailable)
                {
                    contentCell.Attributes.Add("background", timeOffBackground);
                    textColor = Color.Black;
                    underline = true;
                }
                else if (currentCell.IsPlaceholder)
                {
                    contentCell.Attributes.Add("background", placeHolderBackground);
                    textColor = Color.Black;
                }
                else if (currentCell[0].IsTentative)
                {
                    contentCell.Attributes.Add("background", projectTentativeBackground);
                }
                else
                {
                    contentCell.Attributes.Add("background", projectSingleBookingBackground);
                }
            }
            
            // Only a non-empty cell with a single, available, non-placeholder booking gets a link,
            // and tentative bookings count here. The link points across views: a project-view cell
            // links to the user page of its first item, any other view to the project page.
            if (!currentCell.HasMultipleItems && !currentCell.IsUnavailable &&
                displayString.Length > 0 && !currentCell.IsPlaceholder)
            {
                string pageUrl;
                if (ViewType == CalendarBlockSet.ViewType.Project)
                {
                    pageUrl = UserPage.URL(currentCell[0].Id);
                }
                else
                {
                    pageUrl = ProjectPage.URL(currentCell[0].Id);
                }

                string urlId = calendarRow.GenerateUniqueIdForCalendarCellLink(table.Rows.Count, col);

                SecurityHyperLink contentLink = new SecurityHyperLink(CellContentsAreLinks && CalendarViewPopupMode == false,
					urlId, pageUrl, textColor, fontSize, false, fontName, displayString);
                contentCell.Controls.Add(contentLink);
            }
            else
            {
                // An empty cell's label is &nbsp;. InProjectTimeSpan tints only these label cells,
                // never linked ones.
                if (displayString.Length == 0)
                {
                    displayString = "&nbsp;";
                }

                ViewHelper.AddLabelToCell(contentCell, displayString, textColor,
                    fontName, fontSize, underline, false);
                if (currentCell.InProjectTimeSpan)
                {
                    contentCell.BackColor = ProjectDurationColor;
                }
            }

            // cell with link
            contentCell.HorizontalAlign = HorizontalAlign.Center;

            contentCell.Style.Add("border-top", "1px solid");
            contentCell.Style.Add("border-left", "1px solid");
            contentCell.Style.Add("border-right", "1px solid");
            contentCell.Style.Add("border-bottom", "1px solid");

            // The heavier right border marks a section end judged at this cell's first column.
            if (calendarRow.DateRange.SectionEnd(col))
            {
                contentCell.Style.Add("border-right", "2px solid");
            }

            row.Cells.Add(contentCell);

            return contentCell;
        }
        #endregion

        #region Private Instance Properties

        /// <summary>
        /// Integer division: NumSections 3 gives 80 and NumSections 7 gives 34.
        /// </summary>
        private int ShortDateWidth
        {
            get { return 240 / NumSections; }
        }

        #endregion

        #region Private Instance Methods

        /// <summary>
        /// Even RowIndex values get light gray and odd ones white.
        /// </summary>
        private static Color DetermineAlternatingBackColor(CalendarRow row)
        {
            return row.RowIndex % 2 == 0 ? Color.LightGray : Color.White;
        }

        #endregion

        #region Private Instance Methods (Event Handling)

        /// <summary>
        /// Moves StartDate by the amount stored in the clicked arrow's DataObject, using the
        /// current block set's DateRange, then raises Scroll. The table itself is rebuilt in
        /// OnPreRender from the new session value.
        /// </summary>
        private void scrollClick(object sender, ImageClickEventArgs e)
        {
            DataImageButton button = (DataImageButton)sender;

            StartDate = blockSet.DateRange.Scroll(StartDate, (DateRange.ScrollAmount)button.DataObject);

            Scroll();
        }
        
        /// <summary>
        /// Flips the expand state stored under the clicked button's item id, then rebuilds the
        /// block set from the changed list and stores the set's list back, so the next build starts
        /// from the new state.
        /// </summary>
        public void expanderClick(object sender, ImageClickEventArgs e)
        {
            DataImageButton button = (DataImageButton)sender;
            string uniqueId = (string)button.DataObject;
            ExpandStates.Toggle(uniqueId);

            // Rebuild block so expanding and collapsing is immediate.  We could
            // always save it and only build when needed, but that seems unnecessary.
            blockSet = CreateBlockSet();
            ExpandStates = blockSet.ExpandStates;
        }

        /// <summary>
        /// Leaves the page by redirecting to the calendar view for the item id the drill-down
        /// button carried.
        /// </summary>
        private void calendarDrillDownClick(object sender, ImageClickEventArgs e)
        {
            DataImageButton button = (DataImageButton)sender;
            string resourceId = (string)button.DataObject;

            Page.Response.Redirect(CalendarView.URL(resourceId));
        }

        /// <summary>
        /// Sets every expand state to expanded, then rebuilds the block set and stores its list
        /// back, as expanderClick does.
        /// </summary>
        private void expandAll_Click(object sender, EventArgs e)
        {
            ExpandStates.ExpandAll(true);

            // Rebuild block so expanding and collapsing is immediate.
            blockSet = CreateBlockSet();
            ExpandStates = blockSet.ExpandStates;
        }

        /// <summary>
        /// Sets every expand state to collapsed, then rebuilds the same way.
        /// </summary>
        private void collapseAll_Click(object sender, EventArgs e)
        {
            ExpandStates.ExpandAll(false);

            // Rebuild block so expanding and collapsing is immediate.
            blockSet = CreateBlockSet();
            ExpandStates = blockSet.ExpandStates;
        }
        #endregion

    }
}
