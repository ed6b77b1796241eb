using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Web;
using System.Text;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Data;

namespace Belveren.Web.UI.WebControls
{
	/// <summary>
	/// Calendar control that renders event bars and holidays in month, week and day views.
	/// </summary>
	[ToolboxData("<{0}:BelverenCalendar runat=server></{0}:BelverenCalendar>")]
	[DefaultProperty("ViewMode")]
	public class BelverenCalendar : System.Web.UI.WebControls.Calendar, INamingContainer
	{
        #region Local Variables for View

        /// <summary>
        /// The localcellsize
        /// </summary>
        int cellWidth = 0;
        /// <summary>
        /// The localcellsize
        /// </summary>
        int cellHeight = 0;

        /// <summary>
        /// CellBorderWidth
        /// </summary>
        int cellBorderWidth = 1;
        /// <summary>
        /// EventList
        /// </summary>
        DataView eventList = null;
        /// <summary>
        /// SlotList
        /// </summary>
        DataView slotList = null;
        /// <summary>
        /// EvetDataList
        /// </summary>
        DataTable eventDataList = null;
        /// <summary>
        /// SlotDataList
        /// </summary>
        DataTable slotDataList = null;
        /// <summary>
        /// Constant for Total Bars in a Cell (Month Cal).
        /// </summary>
        private const int TOTAL_BARS_IN_CELL = 6;
        /// <summary>
        /// Constant for Content Bar to Occupy in Cell (Month Cal).
        /// </summary>
        private const int CONTENT_BARS_IN_CELL = 4;
        /// <summary>
        /// Constant for Slots in Cell (Month Cal).
        /// </summary>
        private const int MAX_SLOTS_IN_CELL = 4;
        /// <summary>
        /// Constant for Total Days In A Week.
        /// </summary>
        private const int TOTAL_DAYS_IN_WEEK = 7;
        /// <summary>
        /// Constant for Total Weeks In A Calendar.
        /// </summary>
        private const int TOTAL_WEEK_IN_CALENDAR = 6;
        /// <summary>
        /// Constant for Barheight in Month View.
        /// </summary>
        private int barHeight = 25;
        /// <summary>
        /// Constant for Event Border.
        /// </summary>
        private const int EVENT_BORDER_LENGTH = 1;
        /// <summary>
        /// cellsize
        /// </summary>
        int cellSize = 125;
        /// <summary>
        /// JavascriptOnDayHeaderClick
        /// </summary>
        string javascriptOnDayHeaderClick = string.Empty;
        /// <summary>
        /// DayHeaderToolTip
        /// </summary>
        string dayHeaderToolTip = string.Empty;
        /// <summary>
        /// mode
        /// </summary>
        ViewMode mode = ViewMode.Month;
        /// <summary>
        /// DayHeaderTextColor
        /// </summary>
        Color dayHeaderTextColor = Color.Black;
        /// <summary>
        /// MoreImageUrl
        /// </summary>
        string moreImageUrl = string.Empty;
        /// <summary>
        /// MoreButtonTooltip
        /// </summary>
        string moreButtonTooltip = string.Empty;
        /// <summary>
        /// IsHolidayClickable
        /// </summary>
        bool isHolidayClickable = false;
        /// <summary>
        /// HolidayHeaderTooltip
        /// </summary>
        string holidayHeaderTooltip = string.Empty;
        /// <summary>
        /// borderColor
        /// </summary>
        Color borderColor = Color.Black;
        /// <summary>
        /// DayHeaderHoverColor
        /// </summary>
        Color dayHeaderHoverColor = Color.FromArgb(128, 158, 191);
        /// <summary>
        /// HolidayColor
        /// </summary>
        Color holidayColor = Color.AliceBlue;
        /// <summary>
        /// CellBackColor
        /// </summary>
        Color cellBackColor = Color.White;
        /// <summary>
        /// HeaderBackColor
        /// </summary>
        Color headerBackColor = Color.White;
        /// <summary>
        /// DaySelectionImage
        /// </summary>
        string daySelectionImage = "day.jpg";
        /// <summary>
        /// DaySelectionImageMouseOver
        /// </summary>
        string daySelectionImageMouseOver = "currentDay.jpg";
        /// <summary>
        /// MaxYearToolTip
        /// </summary>
        string maxYearToolTip = string.Empty;
        /// <summary>
        /// cell width in week and day modes
        /// </summary>
        private int weekModeCellWidth;
        /// <summary>
        /// cell minimum height
        /// </summary>
        int weekDayDefaultHeight = 100;
        #endregion
        #region Local Variables for Behavior

        /// <summary>
        /// CanAddEvent
        /// </summary>
        bool canAddEvent = true;
        /// <summary>
        /// MaxYear
        /// </summary>
        int maxYear = 2;
        /// <summary>
        /// DayHeaderFormat
        /// </summary>
        string dayHeaderFormat = "dddd, d MMMM yyyy";
        /// <summary>
        /// WeekHeaderFormat
        /// </summary>
        string weekHeaderFormat = "ddd d";
		#endregion

        #region NON Property Local Variables

        /// <summary>
        /// Total Week Table Height.
        /// </summary>
        private int weekTableHight = 0;

        /// <summary>
        /// CalendarMode delegate.
        /// </summary>
        /// <param name="calendarMode">ViewMode</param>
        public delegate void CalendarModeChanged(ViewMode calendarMode);

        /// <summary>
        /// Event that fires when CalendarMode Changes.
        /// </summary>
        public event CalendarModeChanged ViewModeChanged;
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public BelverenCalendar()
        {
            this.DayHeaderStyle.HorizontalAlign = HorizontalAlign.Center;
            this.DayHeaderStyle.BorderStyle = BorderStyle.Solid;
            this.DayHeaderStyle.VerticalAlign = VerticalAlign.Middle;
            this.DayHeaderStyle.CssClass = "DayColumn";
            this.DayHeaderStyle.Height = Unit.Pixel(20);
            this.ShowNextPrevMonth = false;
            this.ShowTitle = false;
            // setting the width of the calendar.
            this.SelectedDate = DateTime.Now;
            this.Style["width"] = (cellWidth * 7).ToString() + "px";
            this.Style["left"] = "0";
            this.Style["top"] = "0";
            this.Style["position"] = "absolute";
            this.Style["border-collapse"] = "separate";
            CellSize = 125;
            this.Attributes["border"] = "1";
            this.Attributes["bordercolor"] = GetHexColor(BorderColor);
            this.Style["border-style"] = "solid";
            this.CellPadding = 0;
            this.CellSpacing = 0;
            dayHeaderTextFont = this.DayHeaderStyle.Font;
            dayHeaderTextFont.Bold = true;
            dayHeaderTextFont.Size = 8;
            dayHeaderTextFont.Names = new string[] { "Verdana,Arial" };
            DayHeaderTextFont = dayHeaderTextFont;
        }

        /// <summary>
        /// The font of the day header text.
        /// </summary>
        private FontInfo dayHeaderTextFont;

        /// <summary>
        /// The more Button
        /// </summary>
        protected ImageButton moreButton;

        /// <summary>
        /// Overriding OnInit
        /// </summary>
        /// <param name="e"></param>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            this.SelectionChanged += new EventHandler(BelverenCalendar_SelectionChanged);
		}
		#endregion

        #region Render

        /// <summary>
        /// Render method to override the existing method and to add holiday and event bars.
        /// </summary>
        /// <param name="output">output</param>
        protected override void Render(HtmlTextWriter output)
		{
			switch (Mode)
			{
				case ViewMode.Month:
                    RenderBeginTag(output);
                    base.Render(output);
					break;
				case ViewMode.Week:
					Table weekCalTable = RenderDayWeekCalendar(SelectedDate, SelectedDate.AddDays(6)); 
                    RenderBeginTag(output, weekCalTable.Style["width"]);
                    weekCalTable.RenderControl(output);
                    break;
				case ViewMode.Day:
					Table dayCalTable = RenderDayWeekCalendar(SelectedDate, SelectedDate);
                    RenderBeginTag(output, dayCalTable.Style["width"]);
                    dayCalTable.RenderControl(output);
                    break;
			}
			RenderEndTag(output);
		}

        public override void RenderBeginTag(HtmlTextWriter writer)
        {
            RenderBeginTag(writer, (CellHeight * 7).ToString() + "px;");
        }
		/// <summary>
		/// Renders the opening div of the calendar container with the given width and the calculated height.
		/// </summary>
        /// <param name="writer">HtmlTextWriter to write HTML to</param>
        /// <param name="width">Width of div calendar.</param>
		public void RenderBeginTag(HtmlTextWriter writer, string width)
		{
			writer.WriteBeginTag("div");
            writer.WriteAttribute("id", this.ClientID + "Container");
            int totalHeight;
            if (weekTableHight != 0)
            {
                totalHeight = weekTableHight + 11;
            }
            else
            {
                int calHeight = (this.CellHeight * TOTAL_WEEK_IN_CALENDAR);
                totalHeight = calHeight + (int)this.DayHeaderStyle.Height.Value + this.BarHeight + this.CellBorderWidth;
            }
            string style = "text-align:left;overflow:hidden;display:block;position: relative;" +
                "width:" + width.Trim() + ";height:" + totalHeight +"px;" ;
			writer.WriteAttribute("style", style);
			writer.Write('>');
		}

		/// <summary>
		/// Closing the begin tag, using the same format as in the base method.
		/// </summary>
        /// <param name="writer">HtmlTextWriter to write HTML to</param>
        public override void RenderEndTag(HtmlTextWriter writer)
		{
			writer.WriteEndTag("div");
		}

        #endregion

        #region Properties

        /// <summary>
        /// The Left position of the Panel in the calendar.
        /// </summary>
        private int CalendarLeft
        {
            get { string calLeft = this.Style["left"]; return Convert.ToInt32(calLeft); }
        }
        /// <summary>
        /// The Top position of the Panel in the calendar.
        /// </summary>
        private int CalendarTop
        {
            get { string calTop = this.Style["top"]; return Convert.ToInt32(calTop); }
		}

        /// <summary>
        /// Cell Height
        /// </summary>
		private int CellHeight
        {
            get { return this.cellHeight; }
        }
        /// <summary>
        /// Cell Width
        /// </summary>
		private int CellWidth
        {
            get { return this.cellWidth; }
		}
        /// <summary>
        /// Event DataView of the Events in the Calendar.
        /// </summary>
        [
        Category("Data"),
        DescriptionAttribute("The DataView of the Events displayed in the Calendar. Read Only.")
        ,Bindable(true)
        ]
        public DataView EventDataView
        {
            get
            {
                if (eventDataList != null)
                {
                    eventList = eventDataList.DefaultView;
                }
                else
                {
                    DataTable evenTable = CreateEventListStructure();
                    eventList = evenTable.DefaultView;
                }
                return eventList;
            }
        }

        ///<Summary>
        /// The Size which we intend to Set for each Cell.
        ///</Summary>
        [
        Category("Appearance"),
        BindableAttribute(true), 
        DescriptionAttribute("The Cell Size of each day in the Calendar.")
        ]
        public int CellSize
        {
            get
            {
                if (this.ViewState["CellSize"] == null)
                {
                    this.ViewState["CellSize"] = cellSize;
                }
                else
                {
                    cellSize = (int)this.ViewState["CellSize"];
                }
                return cellSize;
            }

            set
            {
                if (value < 5)
                {
                    throw new Exception("Cell Size cannot be less than 5");
                }
                cellSize = value;
                this.Style["width"] = (cellSize * 7).ToString() + "px";
                cellWidth = cellSize;
                cellHeight = cellSize;
                this.ViewState["CellSize"] = value;
            }
        }

        /// <summary>
        /// The Calendar Default height for other views.
        /// </summary>
        [
        Category("Appearance")
        ,Bindable(true), 
        Description("The Week/Day mode Calendar default height")
        ]
        public int WeekDayDefaultHeight
        {
            get
            {
                if (this.ViewState["WeekDayDefaultHeight"] == null)
                {
                    this.ViewState["WeekDayDefaultHeight"] = weekDayDefaultHeight;
                }
                else
                {
                    weekDayDefaultHeight = (int)this.ViewState["WeekDayDefaultHeight"];
                }
                return weekDayDefaultHeight;
            }
            set
            {
                this.ViewState["WeekDayDefaultHeight"] = value;
                this.weekDayDefaultHeight = value;
            }
        }

        /// <summary>
        /// The Mode of the Calendar
        /// </summary>
        [
        Category("Appearance"),
        Bindable(true), 
        Description("The Calendar View mode")
        ]
        public ViewMode Mode
        {
            get
            {
                if (this.ViewState["Mode"] == null)
                {
                    this.ViewState["Mode"] = mode;
                }
                else
                {
                    mode = (ViewMode)this.ViewState["Mode"];
                }
                return mode;
            }
            set
            {
                this.ViewState["Mode"] = value;
                this.mode = value;
            }
        }
        /// <summary>
        /// Cell Border Width
        /// </summary>
        private int CellBorderWidth
        {
            get { return cellBorderWidth; }
            set { cellBorderWidth = value; }
        }
        /// <summary>
        /// Bar Height
        /// </summary>
        private int BarHeight
        {
            get
            {
                barHeight = (cellHeight / TOTAL_BARS_IN_CELL) - CellBorderWidth;
                if (!IsIE) barHeight--;
                return barHeight;
            }
		}
		
		/// <summary>
        /// Property to return if the requestor is IE Browser.
        /// </summary>
        private bool IsIE
        {
			get
            {
                bool isIE = true;
                if (HttpContext.Current != null)
                {
                    string useragent = HttpContext.Current.Request.UserAgent;
                    if (useragent == null || useragent.IndexOf("MSIE") <= 0) isIE = false;
                }
                return isIE;
            }
        }
		
        /// <summary>
        /// The JavascriptOnDayHeaderClick to be Added Onclick the Day Header of the Calendar.
        /// </summary>
        ///
        [
        Category("Behavior"),
        Bindable(true), 
        Description("The Javascript to be executed while clicking the Day Header in any Viewmode.")
        ]
        public string JavascriptOnDayHeaderClick
        {
            get
            {
                if (this.ViewState["JavascriptOnDayHeaderClick"] == null)
                {
                    this.ViewState["JavascriptOnDayHeaderClick"] = javascriptOnDayHeaderClick;
                }
                else
                {
                    javascriptOnDayHeaderClick = (string)this.ViewState["JavascriptOnDayHeaderClick"];
                }
                return javascriptOnDayHeaderClick;
            }
            set
            {
                javascriptOnDayHeaderClick = value;
                this.ViewState["JavascriptOnDayHeaderClick"] = value;
            }
        }

		/// <summary>
		/// The DateFormat to be shown in Day Mode
		/// </summary>
        [
		Description("The Date format for the Day Mode"),
		Bindable(true), 
        Category("Behavior")
        ]
        public string DayHeaderFormat
		{
			get { 
				if(ViewState["DayHeaderFormat"] == null)
				{
					ViewState["DayHeaderFormat"] = this.dayHeaderFormat;
				}
				else
				{
					this.dayHeaderFormat = (string)ViewState["DayHeaderFormat"] ;
				}
				return dayHeaderFormat; 
			}
			set{
				dayHeaderFormat = value;
				this.ViewState["DayHeaderFormat"] = value;
			}
		}
		/// <summary>
		/// The DateFormat to be shown in Week Mode
		/// </summary>
        [
		Description("The Date format for the Week Mode"),
		Bindable(true), 
        Category("Behavior")
        ]
        public string WeekHeaderFormat
		{
			get { 
				if(ViewState["WeekHeaderFormat"] == null)
				{
					ViewState["WeekHeaderFormat"] = this.weekHeaderFormat;
				}
				else
				{
					this.weekHeaderFormat = (string)ViewState["WeekHeaderFormat"] ;
				}
				return weekHeaderFormat; 
			}
			set{
				weekHeaderFormat = value;
				this.ViewState["WeekHeaderFormat"] = value;
			}
		}
		/// <summary>
		/// Whether users will be able to add event by clicking on days
		/// </summary>
		[
		Bindable(true), 
		Category("Behavior"),
		Description("Whether user is able to add events.")
		]
		public bool CanAddEvent
		{
			get { 
				if(ViewState["CanAddEvent"] == null)
				{
					ViewState["CanAddEvent"] = this.canAddEvent;
				}
				else
				{
					this.canAddEvent = (bool)ViewState["CanAddEvent"];
				}
				return canAddEvent; 
			}
			set{
				canAddEvent = value;
				this.ViewState["CanAddEvent"] = value;
			}
		}
		/// <summary>
		/// Number of years to be added to the current Date to set the maximum selectable Date.
		/// </summary>
		[
		Bindable(true), 
		Category("Behavior"),
		Description("Restriction for Adding Events after specified year from current year.")
		]
		public int MaxYear
		{
			get { 
				if(ViewState["MaxYear"] == null)
				{
					ViewState["MaxYear"] = this.maxYear;
				}
				else
				{
					this.maxYear = (int)ViewState["MaxYear"];
				}
				return maxYear; 
			}
			set{
				maxYear = value;
				this.ViewState["MaxYear"] = value;
			}
		}
		/// <summary>
		/// Tooltip to be shown in the Day Headers
		/// </summary>
        [
        Category("Appearance"),
        Bindable(true), 
        Description("The Tooltip to be shown against each Days in the Calendar.")
        ]
        public string DayHeaderToolTip
		{
			get { 
				if(ViewState["DayHeaderToolTip"] == null)
				{
					ViewState["DayHeaderToolTip"] = this.dayHeaderToolTip;
				}
				else
				{
					this.dayHeaderToolTip = (string)ViewState["DayHeaderToolTip"];
				}
				return dayHeaderToolTip; 
			}
			set{dayHeaderToolTip = value;
				this.ViewState["DayHeaderToolTip"] = value;
			}
		}
		/// <summary>
		/// The font to be applied to the day header text i.e. DayHeaderTextFont.
		/// </summary>
		[
		Bindable(true), 
		Category("Appearance"),
		Description("The Font of the Day Header Text.")
		]
		public FontInfo DayHeaderTextFont
		{
			get
			{
				return DayHeaderStyle.Font;
			}
			set
			{
				DayHeaderStyle.Font.Name = value.Name;
				DayHeaderStyle.Font.Names = value.Names;
				DayHeaderStyle.Font.Size = value.Size;
				DayHeaderStyle.Font.Bold = value.Bold;
			}
		}
		/// <summary>
		/// The Color with which the Holiday Cell should be Colored.
		/// </summary>
        [
        Category("Appearance"),
        Bindable(true), 
        Description("The BackColor of the Holiday Cell.")
        ]
        public Color HolidayColor
		{
			get { 
				if(ViewState["HolidayColor"] == null)
				{
					ViewState["HolidayColor"] = this.holidayColor;
				}
				else
				{
					this.holidayColor = (Color)ViewState["HolidayColor"];
				}
				return holidayColor; 
			}
			set{holidayColor = value;
				this.ViewState["HolidayColor"] = value;
			}
		}
		/// <summary>
		/// The BackColor to be applied to the Header Row Cells.
		/// </summary>
        [
        Category("Appearance"),
        Bindable(true), 
        Description("The BackColor of the Day Header.")
        ]
        public Color HeaderBackColor
		{
			get { 
				if(ViewState["HeaderBackColor"] == null)
				{
					ViewState["HeaderBackColor"] = this.headerBackColor;
				}
				else
				{
					this.headerBackColor = (Color)ViewState["HeaderBackColor"];
				}
				return headerBackColor; 
			}
			set{
				headerBackColor = value;
				this.ViewState["HeaderBackColor"] = value;
				this.DayHeaderStyle.BackColor = value;
			}
		}
		/// <summary>
		/// The BackColor to be applied to the Calendar day Cells.
		/// </summary>
        [
        Category("Appearance"),
        Bindable(true), 
        Description("The BackColor of the Day Cell.")
        ]
        public Color CellBackColor
		{
			get { 
				if(ViewState["CellBackColor"] == null)
				{
					ViewState["CellBackColor"] = this.cellBackColor;
				}
				else
				{
					this.cellBackColor = (Color)ViewState["CellBackColor"];
				}
				return cellBackColor; 
			}
			set{
				cellBackColor = value;
				this.ViewState["CellBackColor"] = value;
			}
		}
		/// <summary>
		/// The Color of the Day Header Text.
		/// </summary>
        [
        Category("Appearance"),
        Bindable(true), 
        Description("The ForeColor of the Day Header Text.")
        ]
        public Color DayHeaderTextColor
		{
			get { 
				if(this.ViewState["DayHeaderTextColor"]==null)
				{
					this.ViewState["DayHeaderTextColor"] = dayHeaderTextColor;
				}
				else
				{
					dayHeaderTextColor = (Color)this.ViewState["DayHeaderTextColor"];
				}
				return dayHeaderTextColor; 
			}
			set
			{
				dayHeaderTextColor = value;
				this.ViewState["DayHeaderTextColor"] = value;
			}
		}
		/// <summary>
		/// Color of the calendar control border.
		/// </summary>
        [
        Category("Appearance"),
        Bindable(true), 
        Description("The BorderColor of the Calendar.")
        ]
        public Color BorderColor
		{
			get { 
				if(this.ViewState["BorderColor"]==null)
				{
					this.ViewState["BorderColor"] = borderColor;
				}
				else
				{
					borderColor = (Color)this.ViewState["BorderColor"];
				}
				return borderColor; 
			}
			set{
				borderColor = value;
				this.ViewState["BorderColor"] = value;
			}
		}
		/// <summary>
		/// The fore color to be applied when mouse is Hovering over the Day Header.
		/// </summary>
        [
        Category("Appearance"),
        Bindable(true), 
        Description("The Color while hovering the Day Header.")
        ]
        public Color DayHeaderHoverColor
		{
			get{
				if(ViewState["DayHeaderHoverColor"] == null)
				{
					ViewState["DayHeaderHoverColor"] = this.dayHeaderHoverColor;
				}
				else
				{
					dayHeaderHoverColor = (Color)this.ViewState["DayHeaderHoverColor"];
				}
				return dayHeaderHoverColor;}
			set{dayHeaderHoverColor = value;
				this.ViewState["DayHeaderHoverColor"] = value;}
		}
        /// <summary>
        /// The Location of the "More" Image Button Image Source
        /// </summary>
        [
        Category("Behavior"),
        Bindable(true), 
        Description("The Image location for More Button.")
        ]
        public string MoreImageUrl
		{
			get { 
				if(ViewState["MoreImageUrl"] == null)
				{
					ViewState["MoreImageUrl"] = this.moreImageUrl;
				}
				else
				{
					moreImageUrl = (string)	ViewState["MoreImageUrl"];
				}
				return moreImageUrl; 
			}
			set{moreImageUrl = value;
				this.ViewState["MoreImageUrl"] = value;
			}
		}
        /// <summary>
        /// The Tooltip of the "More" Image Button.
        /// </summary>
        [
        Category("Behavior"),
        Bindable(true), 
        Description("The Tooltip for More Button.")
        ]
        public string MoreButtonTooltip
		{
			get { 
				if(ViewState["MoreButtonTooltip"] == null)
				{
					ViewState["MoreButtonTooltip"] = this.moreButtonTooltip;
				}
				else
				{
					moreButtonTooltip = (string)ViewState["MoreButtonTooltip"];
				}
				return moreButtonTooltip; 
			}
			set{
				moreButtonTooltip = value;
				this.ViewState["MoreButtonTooltip"] = value;
			}
		}
        /// <summary>
        /// Whether the Holiday is clickable by the user.
        /// </summary>
        [
        Category("Behavior"),
        Bindable(true), 
        Description("Set to make holiday header clickable. ")
        ]
        public bool IsHolidayClickable
		{
			get { 
				if(ViewState["IsHolidayClickable"] == null)
				{
					ViewState["IsHolidayClickable"] = this.isHolidayClickable;
				}
				else
				{
					IsHolidayClickable = (bool)ViewState["IsHolidayClickable"];
				}
				return isHolidayClickable; 
			}
			set{
				isHolidayClickable = value;
				this.ViewState["IsHolidayClickable"] = value;
			}
		}
        /// <summary>
        /// Tooltip for the Holiday Cell Header.
        /// </summary>
        [
        Category("Behavior"),
        Bindable(true), 
        Description("The Tooltip for holiday header.")
        ]
        public string HolidayHeaderTooltip
		{
			get { 
				if(ViewState["HolidayHeaderTooltip"] == null)
				{
					ViewState["HolidayHeaderTooltip"] = this.holidayHeaderTooltip;
				}
				else
				{
					holidayHeaderTooltip = (string)ViewState["HolidayHeaderTooltip"];
				}
				return holidayHeaderTooltip; 
			}
			set{holidayHeaderTooltip = value;
				this.ViewState["HolidayHeaderTooltip"] = value;
			}
		}
        /// <summary>
        /// Tooltip for the Day Cells beyond the Max Year.
        /// </summary>
        [ 
        Bindable(true),
        Category("Behavior"),
        Description("The Tooltip for Days, if Date exceeds the Max Year.")
        ]
        public string MaxYearToolTip
		{
			get { 
				if(ViewState["MaxYearToolTip"] == null)
				{
					ViewState["MaxYearToolTip"] = this.maxYearToolTip;
				}
				else
				{
					maxYearToolTip = (string)	ViewState["MaxYearToolTip"];
				}
				return maxYearToolTip; 
			}
			set{
				maxYearToolTip = value;
				this.ViewState["MaxYearToolTip"] = value;
			}
		}
		/// <summary>
		/// Whether the Day cell Date should be appended to the day header click script.
		/// </summary>
		public bool IsAppendDateToScript
		{
			get
			{
				if(ViewState["IsAppendDateToScript"] == null)
				{
					ViewState["IsAppendDateToScript"] = false;				
				}
				return (bool)ViewState["IsAppendDateToScript"];
			}
			set{
				ViewState["IsAppendDateToScript"] = value;
			}
		}

		/// <summary>
		/// Whether the Day cell Date should be appended to the day header tool tip.
		/// </summary>
		public bool IsAppendDateToDayHeaderToolTip
		{
			get
			{
				if(ViewState["IsAppendDateToDayHeaderToolTip"] == null)
				{
					ViewState["IsAppendDateToDayHeaderToolTip"] = false;				
				}
				return (bool)ViewState["IsAppendDateToDayHeaderToolTip"];
			}
			set{
				ViewState["IsAppendDateToDayHeaderToolTip"] = value;
			}
		}
		#endregion
       
        #region Other Methods for Event bars
        /// <summary>
        /// Creates and adds a new event to the list.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="startDayHalf"></param>
        /// <param name="endDayHalf"></param>
        /// <param name="onClickJavascript"></param>
        /// <param name="toolTip"></param>
        /// <param name="backColor"></param>
        /// <param name="eventTextStyle"></param>
        /// <param name="borderType"></param>
        /// <param name="monthEventText"></param>
        /// <param name="dayWeekEventText"></param>
        public string AddEvent(
            string name,
            DateTime startDate,
            DateTime endDate,
            bool startDayHalf,
            bool endDayHalf,
            string onClickJavascript,
            string toolTip,
            System.Drawing.Color backColor,
            string eventTextStyle,
            BorderStyle borderType,
            string monthEventText,
            string dayWeekEventText
            )
        {
			CalendarEvent calEvent = new CalendarEvent(name, startDate, endDate, startDayHalf, endDayHalf, onClickJavascript, toolTip, backColor, eventTextStyle, borderType, monthEventText, dayWeekEventText); 
			AddEvent(calEvent);
			return calEvent.EventId;
        }
        /// <summary>
        /// Adds an event to the CalendarEvent list.
        /// </summary>
        /// <param name="newEvent"></param>
        public void AddEvent(CalendarEvent newEvent)
        {
            CalendarEvent[] eventArray = new CalendarEvent[1] { newEvent };
            AddEvent(eventArray);
        }
        /// <summary>
        /// Adds an array of events to the CalendarEvent list.
        /// </summary>
        /// <param name="newEvents"></param>
        public void AddEvent(CalendarEvent[] newEvents)
        {
            DataTable evenTable = null;
            DataRow evenTableRow = null;
            evenTable = EventDataView.Table;
            foreach (CalendarEvent calEvent in newEvents)
            {
                evenTableRow = evenTable.NewRow();
                evenTableRow["EventName"] = calEvent.EventName;
                evenTableRow["MonthEventText"] = calEvent.MonthEventText;
                evenTableRow["DayWeekEventText"] = calEvent.DayWeekEventText;
                evenTableRow["StartDate"] = calEvent.StartDate;
                evenTableRow["EndDate"] = calEvent.EndDate;
                evenTableRow["StartDayHalf"] = calEvent.StartDayHalf;
                evenTableRow["EndDayHalf"] = calEvent.EndDayHalf;
                evenTableRow["OnClickJS"] = calEvent.OnClickJavascript;
                evenTableRow["EventToolTip"] = calEvent.ToolTip;
				evenTableRow["BackColor"] = GetHexColor(calEvent.BackColor);
                evenTableRow["EventTextStyle"] = calEvent.EventTextStyle;
                evenTableRow["BorderType"] = calEvent.BorderType.ToString();
                evenTable.Rows.Add(evenTableRow);
            }
            evenTable.AcceptChanges();
            eventDataList = evenTable;
        }
        /// <summary>
        /// Returns a new EventBar.
        /// </summary>
        /// <param name="forDate"></param>
        /// <param name="eventData"></param>
        /// <param name="topPosition"></param>
        /// <param name="leftPosition"></param>
        /// <param name="spanningDays"></param>
        /// <param name="cellWidth"></param>
        /// <param name="reduceStart"></param>
        /// <param name="reduceEnd"></param>
        /// <param name="startDayBar"></param>
        /// <param name="endDayBar"></param>
        private EventBar GetEventBar(DateTime forDate, DataRowView eventData, int topPosition, int leftPosition, int spanningDays, int cellWidth, bool reduceStart, bool reduceEnd, BarUsedStatus startDayBar, BarUsedStatus endDayBar)
        {
            return GetEventBar(forDate, topPosition, leftPosition, spanningDays, cellWidth, reduceStart, reduceEnd, startDayBar, endDayBar, eventData["BackColor"].ToString(), eventData["MonthEventText"].ToString(), eventData["EventTooltip"].ToString(), eventData["OnClickJS"].ToString(), eventData["EventTextStyle"].ToString(), eventData["BorderType"].ToString());
        }
        /// <summary>
        /// Returns a new EventBar after setting the defaults for multiple properties.
        /// </summary>
        /// <param name="forDate"></param>
        /// <param name="eventData"></param>
        /// <param name="topPosition"></param>
        /// <param name="leftPosition"></param>
        /// <param name="spanningDays"></param>
        /// <param name="cellWidth"></param>
        /// <param name="reduceStart"></param>
        /// <param name="reduceEnd"></param>
        /// <param name="startDayBar"></param>
        /// <param name="endDayBar"></param>
        private EventBar GetEventBar(DateTime forDate, DataRow eventData, int topPosition, int leftPosition, int spanningDays, int cellWidth, bool reduceStart, bool reduceEnd, BarUsedStatus startDayBar, BarUsedStatus endDayBar)
        {
            return GetEventBar(forDate, topPosition, leftPosition, spanningDays, cellWidth, reduceStart, reduceEnd, startDayBar, endDayBar, eventData["BackColor"].ToString(), eventData["DayWeekEventText"].ToString(), eventData["EventTooltip"].ToString(), eventData["OnClickJS"].ToString(), eventData["EventTextStyle"].ToString(), eventData["BorderType"].ToString());
        }
        /// <summary>
		/// Returns a new Created EventBar.
		/// </summary>
		/// <param name="forDate">Date of the current Cell. Read Only.</param>
		/// <param name="topPosition">Top Position of the Bar inside the Cell. Read Only.</param>
		/// <param name="leftPosition">Left fps of the Bar inside the Cell. Read Only.</param>
		/// <param name="spanningDays">Number of Days that should be spanned on the Cell. Read Only.</param>
		/// <param name="cellWidth">Width of the CAlendar Cell. Read Only.</param>
		/// <param name="reduceStart">Whether the Size of the Bar should be reduced on the Left. Read Only.</param>
		/// <param name="reduceEnd">Whether the Size of the Bar should be reduced on the Right. Read Only.</param>
		/// <param name="startDayBar">BarStatus of the starting Cell.</param>
		/// <param name="endDayBar">BarStatus of the Ending Cell.</param>
		/// <param name="backColor">BackColor of the Event Bar as Background.</param>
		/// <param name="eventText">Text of the Event Bar which should be populated for Event Name.</param>
		/// <param name="eventToolTip">ToolTip of the Event Bar which should be populated for Event Tooltip.</param>
		/// <param name="onClickJavascript">Javascript for the Event Bar which should be populated from the Event Script.</param>
		/// <param name="evenTextStyle">TextStyling for the Event Name, such as Font, Font Color, Font Position etc.</param>
		/// <param name="borderType">BorderStyle for the Event Bar.</param>
		/// <returns>EventBar.</returns>
		private EventBar GetEventBar(DateTime forDate, int topPosition, int leftPosition,int spanningDays, int cellWidth, bool reduceStart, bool reduceEnd, BarUsedStatus startDayBar, BarUsedStatus endDayBar, string backColor, string eventText, string eventToolTip, string onClickJavascript, string evenTextStyle, string borderType)
		{
            
				//Variables Used
				int customWidth = 0;

				#region MODIFY WIDTH AND LEFT BASED ON START AND END

				//MODIFYING LEFT DUE TO START BAR
				if (startDayBar == BarUsedStatus.Right ) leftPosition = leftPosition + (cellWidth / 2);

				//MODIFYING START WIDTH
				if (startDayBar == BarUsedStatus.Left || startDayBar == BarUsedStatus.Right)
					customWidth = cellWidth/2;
				else
					customWidth = cellWidth;   
			
				//MODIFYING END WIDTH	
				if (endDayBar == BarUsedStatus.Left || endDayBar == BarUsedStatus.Right)
					customWidth = customWidth + (cellWidth/2);
				else if ( spanningDays > 1)
					customWidth = customWidth + (cellWidth);
			
				//MODIFYING WIDTH DUE TO SPANNING DAYS
				if (spanningDays > 2)
					customWidth = customWidth + ((spanningDays - 2)  * cellWidth);

				//REMOVE BORDER
				customWidth = customWidth - CellBorderWidth;

				#endregion

				#region MODIFY WIDTH AND LEFT TO FIX BORDERS

				int spaceValue = 0;
			
			    if (Mode == ViewMode.Day)
				    spaceValue = (int)(cellWidth * 0.02);
			    else
				    spaceValue = (int)(cellWidth * 0.08);

				// IF REDUCE START AND END ARE TRUE
				if (reduceStart && reduceEnd != false)
				{
					
					if (leftPosition == 1)
						customWidth = customWidth - (spanningDays*CellBorderWidth);

					leftPosition = leftPosition + spaceValue;
					customWidth = customWidth - (2 * spaceValue);				

					if (Mode == ViewMode.Day)
						customWidth = customWidth - CellBorderWidth;
					else if (startDayBar != BarUsedStatus.Full)
						customWidth = customWidth + CellBorderWidth;
				
				}
				// IF REDUCE START IS TRUE
				else if (reduceStart && !reduceEnd)
				{
					leftPosition = leftPosition + spaceValue;
					customWidth = customWidth - spaceValue;

					customWidth = (IsIE) ? customWidth : customWidth - CellBorderWidth;

				}
				// IF REDUCE END IS TRUE
				else if (!reduceStart && reduceEnd != false)
				{
					leftPosition = (IsIE) ? leftPosition : 0;
					customWidth = customWidth - (spaceValue + (2*CellBorderWidth) - ((IsIE) ? 0 : 1));
				}
				// IF BOTH REDUCE START AND END ARE FALSE
				else if (!reduceStart && !reduceEnd)
				{
					leftPosition = (IsIE) ? leftPosition : 0;
					customWidth = customWidth - (2 * CellBorderWidth);						
				}
				#endregion

				#region IE FF CROSS BROWSER CHECKS

					if (!IsIE)
					{
						customWidth = customWidth - 2 ;
						leftPosition = leftPosition + 2;
					}

				#endregion 

				#region BROWSER BASED AND CALENDAR MODE BASED MODIFICATIONS

				customWidth = ((Mode == ViewMode.Day) ? customWidth - 1 : customWidth);
				customWidth = ((Mode == ViewMode.Day) && (reduceStart != false) && (!reduceEnd)) ? customWidth - 2 : customWidth;
				#endregion

				BorderStyle borderStyle = (BorderStyle) Enum.Parse(typeof(BorderStyle),borderType); 
			
				EventBar eventBar = new EventBar();
				eventBar.Height = BarHeight;
				eventBar.Width = customWidth;
				eventBar.Left = leftPosition;
				eventBar.Top = topPosition;
				eventBar.TextAlign = HorizontalAlign.Center;
				eventBar.BackColor = backColor;
				eventBar.BorderColor = GetHexColor(BorderColor);
				eventBar.BorderWidth = EVENT_BORDER_LENGTH;
				eventBar.BorderStyle = borderStyle;
			    eventBar.EventText = eventText;
				eventBar.EventToolTip = eventToolTip;
				eventBar.EventTextStyle = evenTextStyle;

                if (!onClickJavascript.Equals(string.Empty))
					eventBar.Clickable = true;
					else
					eventBar.Clickable = false;
				eventBar.OnClickJavascript = onClickJavascript;
				
				return eventBar;
		}

        /// <summary>
        /// Returns the Table for the Holiday Cell.
        /// </summary>
        /// <param name="forDate"></param>
        /// <param name="parentCell"></param>
        private Table GetDayBar(DateTime  forDate, TableCell parentCell)
        {
            int barHeight;
            if (Mode != ViewMode.Month)
            {
                barHeight = (int)DayHeaderStyle.Height.Value;
            }
            else
                barHeight = BarHeight;
            CalendarHoliday holiday = ReturnDetailsIfHoliday(forDate.Date);
            bool weekend = ((holiday == null) && (!IsWeekend(forDate.Date))) ? false : true;
            if (Mode == ViewMode.Month)
            {
                // Setting the Background Color and Selectability of Each Cell
                parentCell.BackColor = CellBackColor;
                if (weekend)
                {
                    parentCell.BackColor = HolidayColor;
                }
                if (forDate.Month != SelectedDate.Month)
                {
                    parentCell.BackColor = OtherMonthDayStyle.BackColor;
                }
                if (forDate.Date.CompareTo(DateTime.Today.Date) == 0)
                {
                    parentCell.BackColor = TodayDayStyle.BackColor;
                }
            }
            #region RenderDayCell

            // The Table which forms the Day Bar Cell.
            Table cellTable = new Table();
            // The Row which Holds the Day Bar Cell Contents.
            TableRow cellRow = new TableRow();
            // The Cell Which holds the Holiday Icon or Nothing.
            TableCell headerCell = new TableCell();
            // The Cell Which holds the Day Selection Image.
            TableCell holidayCell = new TableCell();
            // The Cell which holds The Text.
            TableCell cellContents = new TableCell();

            // Setting Cell Property

            headerCell.CssClass = "HeaderTd";
            holidayCell.CssClass = "HeaderTd";
            cellContents.CssClass = "HeaderTd";
            headerCell.VerticalAlign = VerticalAlign.Middle;
            headerCell.HorizontalAlign = HorizontalAlign.Left;
            cellContents.VerticalAlign = VerticalAlign.Middle;
            cellContents.HorizontalAlign = (Mode == ViewMode.Month) ? HorizontalAlign.Right : HorizontalAlign.Center;
            headerCell.Style["width"] = "1%";
            cellContents.Style["width"] = "99%";
            cellContents.Wrap = false;
            headerCell.Wrap = false;
            // Preparing Holiday Icon.

            // Calculate Px
            string iconDimension = String.Empty;
            iconDimension = (barHeight - 1).ToString() + "px";

            // Create a Literal Control.
            string iconImage = (holiday == null) ? "&nbsp;" : string.Format("<img src=\"{0}\" title=\"{1}\" height =\"{2}\" width=\"{2}\">",holiday.HolidayImage, holiday.HolidayName,iconDimension);
            headerCell.Controls.Add(new LiteralControl(iconImage));

            //Preparing Day Cell.

            //Container Div.
            HtmlGenericControl innerDiv = new HtmlGenericControl("div");
            //Always Extends to 100%.
            innerDiv.Style["width"] = "100%";
            //Variables Local to Cell.
            string header = string.Empty;
            // Check for calendar view Mode.
            bool addJavaScript = false;
            bool holidayNotClickable = false;
            bool maxYearReached = false;
            if (this.CanAddEvent)
            {
                DateTime maxDate = DateTime.Today;
                int maxYear = maxDate.Year + this.MaxYear + 1;
                DateTime stopDate = new DateTime(maxYear, 1, 1);
                if (forDate.Date.CompareTo(stopDate.Date) < 0)
                {
                    addJavaScript = true;
                }
                else
                {
                    maxYearReached = true;
                }
                if ((weekend == true) && !this.IsHolidayClickable)
                {
                    holidayNotClickable = true;
                }
            }



            if ((addJavaScript == true) && (holidayNotClickable == false))
            {
                header = GetHeaderScript(forDate);
                innerDiv.Attributes.Add("onClick", header);
                string headerToolTip = GetHeaderToolTip(forDate);
                if (headerToolTip.Length > 0)
                {
                    innerDiv.Style["cursor"] = "pointer";
                    innerDiv.Attributes["title"] = headerToolTip;
                }
            }
            else if(holidayNotClickable)
            {
                innerDiv.Attributes["title"] = this.HolidayHeaderTooltip;
            }
            if (maxYearReached)
            {
                innerDiv.Attributes["title"] = MaxYearToolTip;
            }
            string htmlTemplate = "<span ";
            string dayToShow = String.Empty;
            switch (Mode)
            {
                case ViewMode.Month:
                    dayToShow = forDate.Day.ToString();
                    break;
                case ViewMode.Week:
                    dayToShow = forDate.ToString(WeekHeaderFormat, DateTimeFormatInfo.InvariantInfo);
                    break;
                case ViewMode.Day:
                    dayToShow = forDate.ToString(DayHeaderFormat, DateTimeFormatInfo.InvariantInfo);
                    break;
            }
            htmlTemplate = htmlTemplate + "class='DayText'>" + dayToShow + "</span>";
            innerDiv.Controls.Add(new LiteralControl(htmlTemplate));

            cellRow.Attributes.Add("onMouseOver", "javascript:this.style.\r\n            backgroundColor='" + GetHexColor(DayHeaderHoverColor) + "'");

            if (Mode == ViewMode.Month)
            {
                cellRow.Attributes.Add("onMouseOut", "javascript:this.style.backgroundColor='" + parentCell.Style["background-color"] + "'");
            }
            else
            {
                cellRow.Attributes.Add("onMouseOut", "javascript:this.style.backgroundColor='" + GetHexColor(HeaderBackColor) + "'");
            }

            cellRow.Style["height"] = barHeight.ToString() + "px";
            cellRow.VerticalAlign = VerticalAlign.Top;
            cellContents.Controls.Add(innerDiv);
            //Adding Day Selection Cell of Month Mode Only.
            if (Mode == ViewMode.Month)
            {
                cellRow.Cells.Add(GetDaySelectionCell(holidayCell, forDate, barHeight));
            }
            cellRow.Cells.Add(headerCell);
            cellRow.Cells.Add(cellContents);
            
            cellTable.Rows.Add(cellRow);
            cellTable.Attributes["cellPadding"] = "0";
            cellTable.Attributes["cellSpacing"] = "0";
            cellTable.Attributes["border"] = "0";
            cellTable.Attributes["Width"] = "100%";
            cellTable.Style["height"] = "100%";
            #endregion
            return cellTable;
        }

        /// <summary>
        /// Creates the selection of a day.
        /// </summary>
        /// <param name="cell"></param>
        /// <param name="forDate"></param>
        /// <param name="cellHeight"></param>
        private TableCell GetDaySelectionCell(TableCell cell, DateTime forDate, int cellHeight) 
        { 
            // The day selection image.
            System.Web.UI.WebControls.Image dayImage = new System.Web.UI.WebControls.Image();

            //The Day Image URLs.
            string imageName = ResolveUrl("~/images/" + daySelectionImage);
            string imageNameOnMouseOver = ResolveUrl("~/images/" + daySelectionImageMouseOver);
            dayImage.Style["cursor"] = "pointer";
            dayImage.Attributes.Add("src", imageName);
            dayImage.Attributes.Add("onMouseOver", "javascript:this.src='" + imageNameOnMouseOver + "'");
            dayImage.Attributes.Add("onMouseOut", "javascript:this.src='" + imageName + "'");
            dayImage.Attributes.Add("title", "View this day");
            //Sets the cell click event.
            dayImage.Attributes.Add("onClick", GetPostBackScript(forDate));
            dayImage.Style["height"] = cellHeight.ToString();
            //Adds day image to cell control.
            cell.Controls.Add(dayImage);
            return cell;
        }

        /// <summary>
        /// Returns more bar in the calendar control.
        /// </summary>
        /// <param name="forDate"></param>
        private Table GetMoreBar(DateTime forDate)
        {
            Table moreBar = new Table();
            TableRow moreBarRow = new TableRow();
            TableCell moreBarCell = new TableCell();

            moreBar.Attributes["Width"] = "100%";
            moreBar.Attributes["cellPadding"] = "0";
            moreBar.Attributes["cellSpacing"] = "0";

            moreBarCell.VerticalAlign = VerticalAlign.Bottom;
            moreBarCell.HorizontalAlign = HorizontalAlign.Right;
            moreBarCell.Wrap = false;

            System.Web.UI.WebControls.Image moreImageButton = new System.Web.UI.WebControls.Image();

            moreImageButton.Attributes.Add("src", this.MoreImageUrl);

            moreImageButton.Style["cursor"] = "pointer";

            moreImageButton.Attributes.Add("title", this.MoreButtonTooltip);

            moreImageButton.Attributes.Add("onClick", this.GetPostBackScript(forDate));

            moreBarCell.Controls.Add(moreImageButton);

            moreBarRow.Cells.Add(moreBarCell);

            moreBar.Rows.Add(moreBarRow);

            return moreBar;
        }

        /// <summary>
        /// Gets the PostBackScript from the DateTime.
        /// </summary>
        /// <param name="forDate"></param>
        private string GetPostBackScript(DateTime forDate)
        {
            string postBackScript;
            int daysSince2000 = 0;
            TimeSpan dateDiff = forDate.Subtract(new DateTime(2000, 1, 1));
            daysSince2000 = dateDiff.Days;
            postBackScript = @"javascript:__doPostBack('" + this.ID + "','" + daysSince2000 + "')";
            return postBackScript;
        }
        /// <summary>
		/// Creates a new Control Collection for the Control.
		/// </summary>
		/// <returns>New ControlCollection.</returns>
		protected override ControlCollection CreateControlCollection()
		{
			return new ControlCollection(this);
		}

		/// <summary>
		/// Returns the Row from the SlotTable.Current Day is Row.
		/// </summary>
		/// <param name="forDate">Current Cell Date. Read Only.</param>
		/// <returns>Int</returns>
		private int GetTopPosition(DateTime forDate)
		{
			int row = 0;
			DateTime strtDate = new DateTime(this.SelectedDate.Year,this.SelectedDate.Month,1);
			DayOfWeek dayOfWeek = strtDate.DayOfWeek;
			DateTime calenderLeftMonth;
			int col = (7 -(int)this.FirstDayOfWeek + (int)dayOfWeek) %7;
			col = (col==0)? 7 :col;
			calenderLeftMonth= strtDate.AddDays(-col);
			TimeSpan dateDifference = forDate.Subtract(calenderLeftMonth);
			int dayDifference = dateDifference.Days;
			row = dayDifference / 7;
			return row;
		}

		/// <summary>
		/// Returns the Dates to be shown in the Calendar.Array[0]=Start Date,Array[1]=End Date
		/// </summary>
		/// <param name="date">Initial Date i.e. the SelectedDate. Read Only.</param>
		/// <param name="mode">Mode of the View. Read Only.</param>
		/// <returns>DateTime[]</returns>
		public DateTime[] GetCalendarViewDateRange(DateTime date, ViewMode mode)
		{
			DateTime[] dates = new DateTime[2];
			// Select the date on which we want to focus, its required so that we can show the focused date in correct manner.
			this.SelectedDate = date;
			//Variable for Number Of Selectable days.
			int selectDays = 0;
			//Variables for the Total Days in the Month
			int totalDays = DateTime.DaysInMonth(SelectedDate.Year, SelectedDate.Month);
			// Variable for the Start Date of the Calendar.
			DateTime startDate=this.SelectedDate;
			// Variable for the End Date of the calendar.
			DateTime endDate =this.SelectedDate;
			// Day of Week for the Selected Date.
			DayOfWeek dayOfWeek =  this.SelectedDate.DayOfWeek;
			// Setting the Dates and Days according to Mode.
			switch(mode)
			{
				case ViewMode.Month:
					selectDays = 41;
					startDate = new DateTime(this.SelectedDate.Year,this.SelectedDate.Month,1);
					endDate = new DateTime(this.SelectedDate.Year,this.SelectedDate.Month,totalDays);
					break;
				case ViewMode.Week:
					selectDays = 6;
					endDate = startDate.AddDays(6);
					break;
			}
			
			dayOfWeek = startDate.DayOfWeek;

			int columnForStartDate = (mode == ViewMode.Day)?0:(7-(int)this.FirstDayOfWeek + (int)dayOfWeek) %7;
			columnForStartDate=((mode == ViewMode.Month)&&(columnForStartDate == 0))? 7 : columnForStartDate;


			DateTime calenderStartDate=startDate.AddDays(-columnForStartDate);

			if(mode == ViewMode.Week)
				startDate=calenderStartDate;
			
			dates[0]=calenderStartDate;
			dates[1]=calenderStartDate.AddDays(selectDays);
			
			this.SelectedDates.Clear();
			this.SelectedDate=startDate;
			for(DateTime date1 = startDate; date1<=endDate;date1=date1.AddDays(1))
			{
				this.SelectedDates.Add(date1);
			}
			return dates;
		}
		
		/// <summary>
		/// Returns the Column Position.
		/// </summary>
		/// <param name="forDate">Current Date. Read Only.</param>
		/// <returns>Int</returns>
		private int ColumnPosition(DateTime forDate)
		{
			int col = 0;
			col = (7 -(int)this.FirstDayOfWeek + (int)forDate.DayOfWeek) %7;
			return col ;
		}


		/// <summary>
		/// Create Record Set Structure for the Event bars.
		/// </summary>
		/// <returns>DataTable.</returns>
		private DataTable CreateEventListStructure()
		{
			DataTable eventTable = new DataTable("Events");
			DataColumn dataColumn = null;

			// Setting the event name string to event name.
			dataColumn = new DataColumn("EventName");
			eventTable.Columns.Add(dataColumn);

			// Setting the MoneventText same as event name.
			dataColumn = new DataColumn("MonthEventText");
			eventTable.Columns.Add(dataColumn);

			// Setting the weekday event text same as the event name.
			dataColumn = new DataColumn("DayWeekEventText");
			eventTable.Columns.Add(dataColumn);

			// Setting the event stardate and enddate.
			dataColumn = new DataColumn("StartDate", Type.GetType("System.DateTime"));
			eventTable.Columns.Add(dataColumn);

			dataColumn = new DataColumn("EndDate", Type.GetType("System.DateTime"));
			eventTable.Columns.Add(dataColumn);

			// Setting whether the start date is a half day and whether the end date is a half day.
			dataColumn = new DataColumn("StartDayHalf", Type.GetType("System.Boolean"));
			eventTable.Columns.Add(dataColumn);
			dataColumn = new DataColumn("EndDayHalf", Type.GetType("System.Boolean"));
			eventTable.Columns.Add(dataColumn);

			// Setting the event javascript.
			dataColumn = new DataColumn("OnClickJS");
			eventTable.Columns.Add(dataColumn);

			dataColumn = new DataColumn("EventToolTip");
			eventTable.Columns.Add(dataColumn);

			dataColumn = new DataColumn("BackColor");
			eventTable.Columns.Add(dataColumn);

			dataColumn = new DataColumn("EventTextStyle");
			eventTable.Columns.Add(dataColumn);

			dataColumn = new DataColumn("BorderType");
			eventTable.Columns.Add(dataColumn);

            return eventTable;
            
		}

		/// <summary>
		/// Returns whether the more button is required for the cell.
		/// </summary>
		/// <param name="forDate">Current Date. Read Only.</param>
		/// <param name="slotRow">Current Row. Read Only.</param>
		/// <returns>bool</returns>
		private bool IsMoreRequired(DateTime forDate, int slotRow)
		{
			bool moreRequired = false;

			eventList.RowFilter="";
			eventList.RowFilter=@"#"+ DateToString(forDate ,"MM/dd/yyyy") + @"# >= StartDate and 
				#"+ DateToString(forDate ,"MM/dd/yyyy") + @"# <= EndDate";
			if(eventList.Count>0)
			{
				slotList=slotDataList.DefaultView;
				slotList.RowFilter=@"EventDate = #" + DateToString(forDate ,"MM/dd/yyyy") + @"#";

				int barUsed = 0;
				int slot = 0;
				Hashtable tempSlots = new Hashtable();
				if(slotList.Count>0)
				{
					foreach(DataRowView slotView in slotList)
					{
						barUsed=Convert.ToInt32(slotView["BarUsed"]);
						slot=Convert.ToInt32(slotView["Slot"]);
						if((barUsed!=0) &&(tempSlots[slot.ToString()]==null))
						{
							if(barUsed==3)
							{
								tempSlots[slot.ToString()+"_Left"]=barUsed;
								tempSlots[slot.ToString()+"_right"]=barUsed;
							}
							else
							{
								tempSlots[slot.ToString()]=barUsed;
							}
						}
					}
					if(tempSlots.Count<eventList.Count)
					{
						moreRequired = true;
					}
				}
			}
			eventList.RowFilter="";
			return moreRequired ;
		}

		/// <summary>
		/// Returns the free Slot Detials of the current Date;
		/// </summary>
		/// <param name="forDate">Current Date. Read Only.</param>
		/// <param name="slotRow">Current Row of the Slot Table. Read Only.</param>
		/// <returns>SlotAllotmentDetials structure.</returns>
		private SlotAllotmentDetials GetNextSlot(DateTime forDate, int slotRow)
		{
			SlotAllotmentDetials slotDetails = new SlotAllotmentDetials();
			if(slotDataList!=null)
			{
				slotList = slotDataList.DefaultView;
				slotList.RowFilter=@"EventDate = #" + DateToString(forDate ,"MM/dd/yyyy") 
									+ @"#
					and SlotRow = " + slotRow;

				slotList.Sort="Slot";
				if(slotList.Count>0)
				{
					int barUsed = 0;
					int slot = 0;
					bool found= false; 
					foreach(DataRowView slotRow1 in slotList)
					{
						barUsed=Convert.ToInt32(slotRow1["BarUsed"]);
						slot=Convert.ToInt32(slotRow1["Slot"]);
						if((barUsed == 0) || (barUsed == 1))
						{
							slotDetails.BarUsed=(BarUsedStatus)barUsed;
							slotDetails.SlotNumber = slot;
							found=true;
							break;
						}
					}
					if(!found)
					{
						slotDetails.BarUsed=BarUsedStatus.Free;
						slotDetails.SlotNumber = slot + 1;
					}
				}
				else
				{
					slotDetails.BarUsed=BarUsedStatus.Free;
					slotDetails.SlotNumber = 1;
				}
			}
			else
			{
				DataTable slotTable = CreateSlotDateStructure();
				slotDataList = slotTable;
				slotDetails.BarUsed=BarUsedStatus.Free;
				slotDetails.SlotNumber = 1;
			}
			return slotDetails;
		}

		/// <summary>
		/// Retursn the Status of a Cell after updating the BarUsedStatus.
		/// </summary>
		/// <param name="updatedStatus">Updated Status of the Existing Cell. Read Only.</param>
		/// <param name="barUsed">Bar Used Status of the New Cell. Read Only.</param>
		/// <returns>int</returns>
		private int ReturnRowStatus(object updatedStatus, int barUsed) 
		{
			int addedStatus = barUsed;
			if(updatedStatus!=DBNull.Value)
			{
				int existingUsedStatus = Convert.ToInt32(updatedStatus);
				if(existingUsedStatus!=barUsed)
				{
					addedStatus=3;
				}
			}
			return addedStatus;
		}

		/// <summary>
		/// Populates the row and returns after populating the recordset.
		/// </summary>
		/// <param name="updatingRow">Row to Update. Read Only.</param>
		/// <param name="slotRow">Row to Update. Read Only.</param>
		/// <param name="forDate">Date to which the Bar Belongs. Read Only.</param>
		/// <param name="slot">Slot to Which the Bar belongs. Read Only.</param>
		/// <param name="startBarUsed">Whether the Start should be used.</param>
		/// <param name="endBarUsed">Whether the End Date should be Used.</param>
        /// <param name="fromDate">From Which Event Starts.</param>
        /// <param name="toDate">To WHich Event Ends.</param>
		/// <returns>DataRow</returns>
		private DataRow GetRowToUpdate(DataRow updatingRow, int slotRow, DateTime forDate, int slot, BarUsedStatus startBarUsed, BarUsedStatus endBarUsed,DateTime fromDate,DateTime toDate) 
		{
			updatingRow["EventDate"]=forDate;
			updatingRow["SlotRow"]=slotRow;
			updatingRow["Slot"]=slot;
			if(fromDate.Date.CompareTo(toDate.Date)==0)
				updatingRow["BarUsed"]=(int)startBarUsed;
			else if(forDate.Date.CompareTo(fromDate.Date)==0)
			{
				updatingRow["BarUsed"]=ReturnRowStatus(updatingRow["BarUsed"],(int)startBarUsed);
			}
			else if(forDate.Date.CompareTo(toDate.Date)==0)
			{
				updatingRow["BarUsed"]=ReturnRowStatus(updatingRow["BarUsed"],(int)endBarUsed);
			}
			else 
			{
				updatingRow["BarUsed"]=4;
			}
			return updatingRow;
		}

		/// <summary>
		/// Updates the Slot Table for the Given Slot in the Date Range.
		/// </summary>
		/// <param name="slotRow">Slot Row to Update. Read Only.</param>
		/// <param name="fromDate">From Date for the Range. Read Only.</param>
		/// <param name="toDate">To Date for the Range. Read Only.</param>
		/// <param name="slot">Column to update for the Given Date Range.</param>
		/// <param name="startBarUsed">Whether the Bar in the Start Should be used or skipped.</param>
		/// <param name="endBarUsed">Whether the Bar at the End Should be used or skipped</param>
		private void UpdateSlot(int slotRow, DateTime fromDate, DateTime toDate, int slot, BarUsedStatus  startBarUsed,BarUsedStatus endBarUsed)
		{
			DataTable slotsTable = null;
			DataRow newRecord = null;
			DataRow[] existingRecords = null;
			string query = string.Empty;
			query = "EventDate >= #" + DateToString(fromDate,"MM/dd/yyyy") + "# and EventDate <= #" + DateToString(toDate,"MM/dd/yyyy") + "#";

			if(slotDataList!=null)
			{
				slotList=slotDataList.DefaultView;
				slotsTable=slotList.Table;
			}
			else
			{
				slotsTable=CreateSlotDateStructure();
			}
			
			if(slotsTable.Rows.Count <1 )
			{
                AddNewSlotsToSlotTable(slotRow, ref fromDate, ref toDate, startBarUsed, endBarUsed, slotsTable, ref newRecord);
			}
			else 
			{
                UpdateExistingSlot(slotRow, ref fromDate, ref toDate, slot, startBarUsed, endBarUsed, slotsTable, ref newRecord, ref existingRecords);
			}
			slotsTable.AcceptChanges();
            int maxSlotUpdated = 0;
            UpdateMaxSlot(slotRow, ref fromDate, ref toDate, slotsTable, ref newRecord, ref existingRecords, ref query, ref maxSlotUpdated);
			slotDataList = slotsTable;
		}

        private object UpdateMaxSlot(int slotRow, ref DateTime fromDate, ref DateTime toDate, DataTable slotsTable, ref DataRow newRecord, ref DataRow[] existingRecords, ref string query, ref int maxSlotUpdated)
        {
            query = "SlotRow = " + slotRow + " and " + query;
            object slot = slotsTable.Compute("Max(Slot)", query);
            if (slot != null)
            {
                maxSlotUpdated = (int)slot;
                // If New Slot Is Added to records, sync the other slots of the table to have records for the newly added slot.
                if (maxSlotUpdated > 1)
                {
                    for (int count = 1; count <= maxSlotUpdated; count++)
                    {
                        for (DateTime forDate = fromDate; forDate.Date.CompareTo(toDate.Date) <= 0; forDate = forDate.AddDays(1))
                        {
                            existingRecords = slotsTable.Select("EventDate = #" + DateToString(forDate, "MM/dd/yyyy") + "# And SlotRow = " + slotRow.ToString() + " And Slot = " + count.ToString());
                            if (existingRecords.Length <= 0)
                            {
                                newRecord = slotsTable.NewRow();
                                newRecord["EventDate"] = forDate;
                                newRecord["SlotRow"] = slotRow;
                                newRecord["Slot"] = count;
                                newRecord["BarUsed"] = 0;
                                slotsTable.Rows.Add(newRecord);
                            }
                        }
                    }
                    slotsTable.AcceptChanges();
                }
            }
            return slot;
        }

        private void UpdateExistingSlot(int slotRow, ref DateTime fromDate, ref DateTime toDate, int slot, BarUsedStatus startBarUsed, BarUsedStatus endBarUsed, DataTable slotsTable, ref DataRow newRecord, ref DataRow[] existingRecords)
        {
            string sqlQuery = "EventDate = #{0}# and Slot={1} and SlotRow={2}";
            for (DateTime forDate = fromDate; forDate.Date.CompareTo(toDate.Date) <= 0; forDate = forDate.AddDays(1))
            {
                existingRecords = slotsTable.Select(String.Format(sqlQuery, DateToString(forDate, "MM/dd/yyyy"), slot, slotRow));
                if (existingRecords.Length <= 0)
                {
                    newRecord = slotsTable.NewRow();
                    newRecord = GetRowToUpdate(newRecord, slotRow, forDate, slot, startBarUsed, endBarUsed, fromDate, toDate);
                    slotsTable.Rows.Add(newRecord);
                }
                else
                {
                    foreach (DataRow existingRow in existingRecords)
                    {
                        existingRow.BeginEdit();
                        GetRowToUpdate(existingRow, slotRow, forDate, slot, startBarUsed, endBarUsed, fromDate, toDate);
                        existingRow.EndEdit();
                    }
                }
            }
        }

        private void AddNewSlotsToSlotTable(int slotRow, ref DateTime fromDate, ref DateTime toDate, BarUsedStatus startBarUsed, BarUsedStatus endBarUsed, DataTable slotsTable, ref DataRow newRecord)
        {
            for (DateTime forDate = fromDate; forDate.Date.CompareTo(toDate.Date) <= 0; forDate = forDate.AddDays(1))
            {
                newRecord = slotsTable.NewRow();
                newRecord = GetRowToUpdate(newRecord, slotRow, forDate, 1, startBarUsed, endBarUsed, fromDate, toDate);
                slotsTable.Rows.Add(newRecord);
            }
        }

		/// <summary>
		/// Creates a new Slot Table Structure.
		/// </summary>
		/// <returns>DataTable.</returns>
		private DataTable CreateSlotDateStructure()
		{
			// Structure to Hold Slots information.
			DataTable datetable = new DataTable("Slots");
			DataColumn dataColumn = null;
			//Slot Table Structure.
			dataColumn = new DataColumn("SlotRow",Type.GetType("System.Int32"));
			datetable.Columns.Add(dataColumn);

			dataColumn = new DataColumn("EventDate",Type.GetType("System.DateTime"));
			datetable.Columns.Add(dataColumn);

			dataColumn = new DataColumn("Slot",Type.GetType("System.Int32"));
			datetable.Columns.Add(dataColumn);
			
			dataColumn = new DataColumn("BarUsed",Type.GetType("System.Int32"));
			datetable.Columns.Add(dataColumn);

			return datetable;
		}

		/// <summary>
		/// Clears the Calendar of all the Event bars by clearing the Datatable.
		/// </summary>
		public void ClearEvents()
		{
			DataTable slotsTable = CreateSlotDateStructure();
			slotDataList=slotsTable;

			DataTable eventTable = CreateEventListStructure();
			eventDataList=eventTable;
		}

        /// <summary>
        /// Changes the Mode of the calendar Control.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
		public void ViewModeChangedHandler(object sender, CommandEventArgs e)
		{
			ViewMode calMode = (ViewMode)Convert.ToInt32(e.CommandName);
			this.Mode=calMode;
			ViewModeChanged(calMode);
        }
        #endregion

        #region Events Handlers

        /// <summary>
        /// Event Handler for the SelectionChanged Event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BelverenCalendar_SelectionChanged(object sender, EventArgs e)
        {
            BelverenCalendar calCtrl = (BelverenCalendar)sender;
            this.SelectedDate = calCtrl.SelectedDates[0].Date;
            this.Mode = ViewMode.Day;
        }
        #endregion

        #region Day Header Methods

        /// <summary>
        /// Returns the day header click script, with the date appended to its arguments if required.
        /// </summary>
        /// <param name="date">Date of the day header.</param>
        private string GetHeaderScript(DateTime date)
        {
            string script = JavascriptOnDayHeaderClick;
            if (IsAppendDateToScript && script.Length > 0)
            {
                int closingIndex = script.LastIndexOf(")");
                string dateArguments = ", {0}, {1}, {2}";
                script = script.Insert(closingIndex, dateArguments);
                script = string.Format(script, date.Year, date.Month, date.Day);
            }
            return script;
        }

        /// <summary>
        /// Returns the day header tool tip, with the date appended if required.
        /// </summary>
        /// <param name="date">Date of the day header.</param>
        private string GetHeaderToolTip(DateTime date)
        {
            string toolTip = DayHeaderToolTip;
            if (IsAppendDateToDayHeaderToolTip && DayHeaderToolTip.Length > 0)
            {
                toolTip += " {0}";
                toolTip = string.Format(toolTip.Replace("  ", " "), date.ToString(DateFormat, CultureInfo.InvariantCulture));
            }
            return toolTip;
        }
        #endregion

        #region BelverenCalendar Spcific
        /// <summary>
        /// Request handler for OnDayRedner event. Calls the RenderContentCell method to render
        /// the cell into calendar.
        /// </summary>
        /// <param name="cell">TableCell to be rendered.</param>
        /// <param name="day">CalendarDay to be rendered.</param>
        protected override void OnDayRender(TableCell cell, CalendarDay day)
        {
            base.OnDayRender(cell, day);
            //Height property is ignored by IE, setting all three properties
            //to make it to work cross browser platform
            cell.Height = Unit.Pixel(this.CellHeight);
            cell.Width = Unit.Pixel(this.CellWidth);

            cell.HorizontalAlign = HorizontalAlign.Left;
            cell.VerticalAlign=VerticalAlign.Top;
            cell.BorderWidth = Unit.Pixel(CellBorderWidth);
            cell.Style["width"] = this.CellSize.ToString() + "px";
            cell.Style["height"] = this.CellSize.ToString() + "px";
            cell.Style["border-width"] = this.CellBorderWidth.ToString() + "px";
            cell.Style["border-style"] = "solid";
            cell.Style["border-color"] = GetHexColor(this.BorderColor);
            RenderContentCell(cell, day.Date);
        }

        /// <summary>
        /// Render content row for a specified date range 
        /// even if those dates do not exist in the calendar
        /// </summary>
        /// <param name="weekTable">The Table to RenderContentRow into</param>
        /// <param name="renderStartDate">The DateTime to start the row with</param>
        /// <param name="renderEndDate">The DateTime to end the row with</param>
        private void RenderContentRow(Table weekTable, DateTime renderStartDate, DateTime renderEndDate)
        {
            TableRow weekRow = new TableRow();
            for (DateTime currentDate = renderStartDate; currentDate <= renderEndDate; currentDate = currentDate.AddDays(1))
            {
                TableCell cell = new TableCell();
                CalendarHoliday currentHoliday = ReturnDetailsIfHoliday(currentDate);
                cell.BackColor = CellBackColor;
                if (currentHoliday != null || IsWeekend(currentDate.Date))
                {
                    cell.BackColor = HolidayColor;
                }
                if (currentDate.Month != this.SelectedDate.Month)
                {
                    cell.BackColor = OtherMonthDayStyle.BackColor;
                }
                if (currentDate.Date.CompareTo(DateTime.Today.Date) == 0)
                {
                    cell.BackColor = TodayDayStyle.BackColor;
                }
                cell.Style["font-size"] = "1";
                RenderContentCell(cell, currentDate, weekRow);

            }
            weekTable.Rows.Add(weekRow);
        }

        /// <summary>
        /// Gets the day bars for the start day of the week and end day of the week, using the overall width
        /// also base on the calendar mode view as we use a one column for each calendar day in the 
        /// week and day modes instead of seven as we use in the month mode.
        /// </summary>
        /// <param name="startDate">start date of the week</param>
        /// <param name="endDate">end day of the week</param>
        /// <returns>Header row</returns>
        private TableRow GetHeaderRow(DateTime startDate, DateTime endDate)
        {
            TableRow dayRow = new TableRow();
            TableCell dayCell;
            for (DateTime currentDate = startDate; currentDate <= endDate; currentDate = currentDate.AddDays(1) )          
            {
                dayCell = new TableCell();
                dayCell.BackColor = this.HeaderBackColor;
                dayCell.Style["height"] = this.DayHeaderStyle.Height.Value.ToString();
                dayCell.CssClass = "DayColumn";
                
				dayCell.Width= weekModeCellWidth; 
				Table headerCell = GetDayBar(currentDate, dayCell);
				dayCell.Controls.Add(headerCell);
                dayRow.Cells.Add(dayCell);
            }
            return dayRow;
        }

        /// <summary>
        /// Set the style tags in the head tag and pass it to the pages's startup script.
        /// </summary>
        private void RenderStyle()
        {
            StringBuilder myStyle = new StringBuilder("<style ");
            myStyle.Append("type=text/css>" );
            string colorHex = GetHexColor(BorderColor);
            myStyle.Append(".CalendarTable {");
            myStyle.Append("   border-width:1px;");
            myStyle.Append("   border-style:solid;");
            myStyle.Append("   border-collapse:separate;");
            myStyle.Append("   left:0;");
            myStyle.Append("   top:0;");
            myStyle.Append("   position:absolute;");
            myStyle.Append("   border-color:black;");
            myStyle.Append("   border-color:" + GetHexColor(BorderColor)+";");
            myStyle.Append("}");
            myStyle.Append(".DayHeader {");
            myStyle.Append("   border-width:1px;");
            myStyle.Append("   border-style:solid;");
            myStyle.Append("   border-color:" + colorHex +";");
            myStyle.Append("\t color:Black;");
            myStyle.Append("   font-family:Verdana,Arial;");
            myStyle.Append("   font-size:11px;");
            myStyle.Append("   font-weight:bold;");
            myStyle.Append("}");
            myStyle.Append(".LeftHeader {");
            myStyle.Append("   border-width:1px;");
            myStyle.Append("   border-style:solid;");
            myStyle.Append("   border-color:black;");
            myStyle.Append("\t border-color:" + colorHex + ";");
            myStyle.Append("   font-family:Verdana,Arial;");
            myStyle.Append("   font-size:11px;");
            myStyle.Append("}");
            string[] fontNames = DayHeaderTextFont.Names;
            string fontName = DayHeaderTextFont.Name;
            if(fontNames.Length >0)
            {
				fontName = string.Join(",", fontNames);
            }
            myStyle.Append(".DayColumn {");
            myStyle.Append("  ");
            myStyle.Append("border-width:" + this.CellBorderWidth.ToString() + "px;");
            myStyle.Append("border-style:solid;");
            myStyle.Append("height:20;");
            myStyle.Append("vertical-align:center;");
            myStyle.Append("align:top;");
            myStyle.Append("color:" + GetHexColor(this.DayHeaderTextColor) + ";");
            myStyle.Append("font-family:" + fontName + ";");
            myStyle.Append("font-size:" + DayHeaderTextFont.Size.Unit.Value.ToString() + "px;");
            if (DayHeaderTextFont.Bold == true) myStyle.Append("font-weight:bold;");
            myStyle.Append("text-decoration:none;");
            myStyle.Append("border-style:" + colorHex + ";");
            myStyle.Append("}");
            myStyle.Append(".DayText {");
            myStyle.Append("  ");
            myStyle.Append(" color:black;");
            myStyle.Append(" font-family:Verdana,Arial;");
            myStyle.Append(" font-size:11px;");
            myStyle.Append(" font-weight:bold;");
            myStyle.Append(" text-decoration:none;");
            myStyle.Append("}");
            myStyle.Append(".HeaderTd {");
            myStyle.Append("FONT-SIZE: 8px;");
            myStyle.Append("FONT-FAMILY: Verdana, Arial;");

            myStyle.Append("</style>");
            this.Page.RegisterStartupScript("style", myStyle.ToString());
        }

        /// <summary>
        /// Registers the calendar styles before rendering.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            RenderStyle();
        }

        /// <summary>
        /// Renders the Calendar in Day / Week Mode
        /// </summary>
        /// <param name="startDate">StartDate of the Calendar Rendering.</param>
        /// <param name="endDate">EndDate of the Calendar Rendering.</param>
        private Table RenderDayWeekCalendar(DateTime startDate, DateTime endDate)
        {
            int mainCellWidth;
            if (this.Mode == ViewMode.Day)
            {
                this.weekModeCellWidth = this.CellWidth * 7;
                mainCellWidth = weekModeCellWidth;
            }
            else
            {
                this.weekModeCellWidth = this.CellWidth;
                mainCellWidth = weekModeCellWidth * 7;
            }
            // Create the Main Table Control
            Table weekCalendar = new Table();
            weekCalendar.Style["width"] = mainCellWidth.ToString() + "px";
            weekCalendar.Style["border-width"] = CellBorderWidth.ToString() + "px";
            weekCalendar.Style["border-collapse"] = "separate"; 
            weekCalendar.Style["border-color"] = GetHexColor(BorderColor);
            weekCalendar.Style["border-style"] = "solid";
            weekCalendar.Style["left"] = "0";
            weekCalendar.Style["top"] = "0";
            weekCalendar.Style["position"] = "absolute";
            weekCalendar.CellPadding = 0;
            weekCalendar.CellSpacing = 0;


            weekCalendar.Rows.Add(GetHeaderRow(startDate, endDate));
            RenderContentRow(weekCalendar, startDate, endDate);
            return weekCalendar;
        }

        #region Holiday Methods

        /// <summary>
        /// Creates the Holiday Table Structure in the ViewState.
        /// </summary>
        private void CreateHolidayStructure()
        {
            DataTable holidayTable = new DataTable();
            holidayTable.Columns.Add(new DataColumn("HolidayName", Type.GetType("System.String")));
            holidayTable.Columns.Add(new DataColumn("HolidayImage", Type.GetType("System.String")));
            holidayTable.Columns.Add(new DataColumn("HolidayDate", Type.GetType("System.DateTime")));
            this.ViewState["HolidayTable"] = holidayTable;
        }

        /// <summary>
        /// Creates the WeekEnd Table Structure in the ViewState.
        /// </summary>
        private void CreateWeekEndStructure()
        {
            DataTable weekendTable = new DataTable();
            weekendTable.Columns.Add(new DataColumn("WeekendDay", Type.GetType("System.Int32")));
            this.ViewState["WeekendTable"] = weekendTable;
        }

        /// <summary>
        /// Adds Holidays to the Calendar based on the Parameters.
        /// </summary>
        /// <param name="holidayDate">Date on which the holiday would appear.</param>
        /// <param name="holidayName">Text of the Holiday.</param>
        /// <param name="holidayImage">Image which will be added to the side of the Holiday.</param>
        private void AddCalendarHolidays(DateTime holidayDate, string holidayName, string holidayImage)
        {
            DataTable holidayTable = null;
            if (this.ViewState["HolidayTable"] == null)
            {
                this.CreateHolidayStructure();
            }
            holidayTable = (DataTable)this.ViewState["HolidayTable"];
            DataRow holidayRow = holidayTable.NewRow();
            holidayRow["HolidayName"] = holidayName;
            holidayRow["HolidayImage"] = holidayImage;
            holidayRow["HolidayDate"] = holidayDate;
            holidayTable.Rows.Add(holidayRow);
            this.ViewState["HolidayTable"] = holidayTable;
        }

		/// <summary>
		/// Adds a Holiday into the Calendar.
		/// </summary>
		/// <param name="holidayName">HolidayName.</param>
		/// <param name="holidayImage">HolidayImage.</param>
		/// <param name="holidayDate">HolidayDate.</param>
		public void AddHolidays(string holidayName, string holidayImage, DateTime holidayDate) 
		{ 
            this.AddCalendarHolidays(holidayDate, holidayName, holidayImage); 
		}

		/// <summary>
		/// Adds a Holiday into the Calendar using CalendarHoliday.
		/// </summary>
		/// <param name="calHoliday">CalendarHoliday to be Added.</param>
		public void AddHolidays(CalendarHoliday calHoliday) 
		{ 
            this.AddCalendarHolidays(calHoliday.HolidayDate, calHoliday.HolidayName, calHoliday.HolidayImage); 
		}

		/// <summary>
		/// Adds an Array of Holidays into the Calendar using CalendarHoliday.
		/// </summary>
		/// <param name="calHolidayList">CalendarHoliday Array to be Added to the Calendar.</param>
		public void AddHolidays(CalendarHoliday[] calHolidayList)
		{
			foreach(CalendarHoliday calHoliday in calHolidayList)
			{
				this.AddHolidays(calHoliday);
			}
		}

        /// <summary>
        /// Gets the CalendarHoliday from the Holidays List.
        /// </summary>
        /// <param name="holidayDate">Date of which the Holiday is required.</param>
        private CalendarHoliday ReturnDetailsIfHoliday(DateTime holidayDate)
        {
            CalendarHoliday details = null;
            if (this.ViewState["HolidayTable"] == null)
            {
                this.CreateHolidayStructure();
            }
            DataTable holidayTable = (DataTable)this.ViewState["HolidayTable"];
            DataView holidayView = holidayTable.DefaultView;
            holidayView.RowFilter = "";
            holidayView.RowFilter = @"
				HolidayDate = #"+DateToString(holidayDate, "MM/dd/yyyy")+ @"#";
            holidayView.Sort = "HolidayName ASC,HolidayImage DESC";
            if (holidayView.Count > 0)
            {
                details = new CalendarHoliday();
                details.HolidayDate = Convert.ToDateTime(holidayView[0]["HolidayDate"]);
                details.HolidayName = Convert.ToString(holidayView[0]["HolidayName"]);
                details.HolidayImage = Convert.ToString(holidayView[0]["HolidayImage"]);
            }
            holidayView.RowFilter = "";
            return details;
        }
        #endregion


        #region WeekEnd Methods


        /// <summary>
        /// Add a Weekend Day to the Calendar. When Custom WeekEnds Are Set with the Methods, it Overrides the Default WeekEnds.
        /// </summary>
        /// <param name="calWeekend"></param>
        public void AddWeekends(CalendarWeekend calWeekend)
        {
            DataTable weekEndTable = null;
            if (this.ViewState["WeekendTable"] == null)
            {
                this.CreateWeekEndStructure();
            }
            weekEndTable = (DataTable)this.ViewState["WeekendTable"];
            DataView weekEndView = weekEndTable.DefaultView;
            weekEndView.RowFilter = "";
            weekEndView.RowFilter = @"WeekendDay =" + ((int)calWeekend).ToString();
            if (weekEndView.Count <= 0)
            {
                DataRow weekRow = weekEndTable.NewRow();
                weekRow["WeekendDay"] = (int)calWeekend;
                weekEndTable.Rows.Add(weekRow);
            }
            this.ViewState["WeekendTable"] = weekEndTable;
        }

        /// <summary>
        /// Method to Return if the a certain Date is WeekEnd.
        /// </summary>
        /// <param name="forDate">Date to be Checked for.</param>
        private bool IsWeekend(DateTime forDate)
        {
            DataTable weekEndTable = null;
            bool weekend = false;
            int day = Convert.ToInt32(forDate.DayOfWeek);

            if (this.ViewState["WeekendTable"] == null)
            {
                this.CreateWeekEndStructure();
            }
            weekEndTable = (DataTable)this.ViewState["WeekendTable"];
            DataView weekEndView = weekEndTable.DefaultView;
            weekEndView.RowFilter = "";
            weekEndView.RowFilter = @"WeekendDay =" + day.ToString();
            if (weekEndView.Count > 0)
            {
                weekend = true;
            }
            weekEndView.RowFilter = "";
            return weekend;
        }

        #endregion


        #region Case and Html Method

        /// <summary>
        /// The date format used when appending the date to the day header tool tip.
        /// </summary>
        public string DateFormat
        {
            get
            {
                if (ViewState["DateFormat"] == null)
                {
                    ViewState["DateFormat"] = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
                }
                return ViewState["DateFormat"].ToString();
            }
            set
            {
                ViewState["DateFormat"] = value;
            }
        }

        /// <summary>
		/// Converts a given date to string based on the given format.
		/// </summary>
		/// <param name="dateToConvert">DateTime to be Converted.</param>
		/// <param name="format">Format in which the DateTime should be converted.</param>
		/// <returns>String.</returns>
		private string DateToString(DateTime dateToConvert, string format)
		{
		    return dateToConvert.ToString(format, DateTimeFormatInfo.InvariantInfo);
        }


		/// <summary>
        /// method to get HEX color
        /// </summary>
        /// <param name="color"></param>
        /// <returns></returns>
        private string GetHexColor(Color color)
        {
            string colorValue = string.Empty;
            colorValue = "#" + string.Format("{0:x2}", color.R) + string.Format("{0:x2}", color.G) + string.Format("{0:x2}", color.B);

            return colorValue;
        }
        #endregion

        #region Content Rendering Methods


        /// <summary>
        /// Render Content Cell when called by day render event.
        /// </summary>
        /// <param name="cell">The content cell</param>
        /// <param name="day">The DateTime for that cell.</param>
        public void RenderContentCell(TableCell cell, DateTime day)
        {
            RenderContentCell(cell, day, null);
        }

        /// <summary>
        /// Render the Content in Row to show the Events.
        /// </summary>
        /// <param name="cell">Cell to Render</param>
        /// <param name="day">Date of the Cell</param>
        /// <param name="row">Row of the Cell</param>
        public void RenderContentCell(TableCell cell, DateTime day, TableRow row)
        {

            // Declaring Common Local Variables.
            int slotCount = 0;
            Table cellContents=null;
            TableRow cellRow = null;
            TableCell contentCell=null;
            TableCell headerCell=null;
            TableCell moreCell=null;
            int topPosition;
            // Common Formula And Settings.
            day = SetMonthViewRelatedControls(cell, day, out cellContents, out cellRow, out contentCell, out headerCell, out moreCell);
            int rowsInCell = (Mode == ViewMode.Day) ? 1 : TOTAL_DAYS_IN_WEEK;
            int cellPosition = (Mode == ViewMode.Day) ? 0 : ColumnPosition(day.Date);

            int cellTopPosition = (Mode == ViewMode.Month) ? GetTopPosition(day.Date) : 0;

            // Get All Events Ending / Starting / and on this Date
            eventList = EventDataView;
            DateTime cellStartDate = day.Date.AddDays(-cellPosition);
            DateTime cellEndDate = day.Date.AddDays((rowsInCell - (cellPosition + 1)));


            eventList.RowFilter = string.Empty;
            eventList.RowFilter = string.Format(@"{0} >= StartDate and  {0} <= EndDate", this.DateToString(day.Date, @"\#MM/dd/yyyy\#"));
            // Renders the EventBar.
            eventList.Sort = "StartDate ASC, EndDate DESC, StartDayHalf,EndDayHalf, EventName";

            SlotAllotmentDetials slot = GetNextSlot(day.Date, cellTopPosition+1);
            // Renders the EventBar.
            if (eventList.Count > 0)
            {
                foreach (DataRowView currentRow in eventList)
                {              
                    // Get the first available slot to add the bar.
                    slot = GetNextSlot(day.Date, cellTopPosition+1);
                    if ((slot.SlotNumber > 4) && (Mode == ViewMode.Month)) break;
                    if ((slot.BarUsed == BarUsedStatus.Free) || (slot.BarUsed == BarUsedStatus.Left))
                    {
                        // Bar Details.
                        DateTime eventStartDate = Convert.ToDateTime(currentRow["StartDate"]);
                        DateTime eventEndDate = Convert.ToDateTime(currentRow["EndDate"]);
                        DateTime panelEndDate = System.DateTime.Now;
                        DateTime panelStartDate = System.DateTime.Now;
                        bool isStartHalfDay = Convert.ToBoolean(currentRow["StartDayHalf"]);
                        bool isEndHalfDay = Convert.ToBoolean(currentRow["EndDayHalf"]);

                        // Setting Internal RecordSets to calculate the Reduce StartDate and EndDate Its not to be used in ViewModeChanged.
                        panelStartDate = (eventStartDate.CompareTo(cellStartDate.Date) >= 0) ? eventStartDate : cellStartDate;
                        panelEndDate = (eventEndDate.Date.CompareTo(cellEndDate.Date) <= 0) ? eventEndDate : cellEndDate;
                        // Modifying the Half day flags for the begin date and end date.
                        SetHalfDayFlags(ref day, ref eventStartDate, ref eventEndDate, ref panelEndDate, ref panelStartDate, ref isStartHalfDay, ref isEndHalfDay);
                        if (day.Date.CompareTo(panelStartDate.Date) == 0)
                        {
                            // Setting Internal Flags.
                            BarUsedStatus startDayBar = BarUsedStatus.Free;
                            BarUsedStatus endDayBar = BarUsedStatus.Free;
                            bool isCreatingBar = false;
                            bool reduceStart = false;
                            bool reduceEnd = false;

                            // Check for Reduce Start and Reduce End.
                            SetReducedStartAndReducedEndFlags(ref day, ref cellEndDate, ref slot, ref eventStartDate, ref eventEndDate, ref panelEndDate, ref panelStartDate, isStartHalfDay, isEndHalfDay, ref startDayBar, ref endDayBar, ref isCreatingBar, ref reduceStart, ref reduceEnd);
                            if(isCreatingBar)
                            {
                                // Create The Bar and add to the cell.
                                int leftPosition = 0;
                                leftPosition = SetLeftPosition(cellPosition, leftPosition);
                                topPosition = 0;

                                SetTopPosition(cellTopPosition, ref slot, ref topPosition);

                                TimeSpan dateDifference = panelEndDate.Subtract(panelStartDate);
                                int dayDifference = dateDifference.Days + 1;
                                int cellWidth = (Mode == ViewMode.Month) ? this.CellWidth : weekModeCellWidth;
                                EventBar calEventBar = GetEventBar(day.Date, currentRow, topPosition, leftPosition, dayDifference, cellWidth, reduceStart, reduceEnd, startDayBar, endDayBar);
                                cell.Controls.Add(calEventBar);
                                if ((startDayBar == BarUsedStatus.Right) && (slot.BarUsed == BarUsedStatus.Left))
                                {
                                    if (eventStartDate.Date.CompareTo(eventEndDate.Date) == 0)
                                        startDayBar = BarUsedStatus.Both;
                                }

                                UpdateSlot(cellTopPosition + 1, panelStartDate, panelEndDate, slot.SlotNumber, startDayBar, endDayBar);
                            }
                        }
                    }
                }
            }
            if (Mode == ViewMode.Month)
            {
                SetCellStyleAndPropertyForMonthView(cell, ref day, cellContents, ref cellRow, contentCell, headerCell, moreCell, cellTopPosition);
            }
            else
            {
                SetCellStyleAndPropertyForWeekAndDayView(cell, row, ref slotCount, ref slot);
			}
		}

        /// <summary>
        /// Half Day Flags checking.
        /// </summary>
        /// <param name="day"> Date for which the rendering is going on.</param>
        /// <param name="startDate">StartDate of the event.</param>
        /// <param name="endDate">EndDate of the event.</param>
        /// <param name="panelEndDate">EndDate of the event to be rendered on the cell.</param>
        /// <param name="panelStartDate">StartDate of the event to be rendered on the cell.</param>
        /// <param name="isStartHalfDay">Bool for indicating where event starts or ends.</param>
        /// <param name="isEndHalfDay">Bool for indicating where event starts or ends.</param>
        private void SetHalfDayFlags(ref DateTime day, ref DateTime startDate, ref DateTime endDate, ref DateTime panelEndDate, ref DateTime panelStartDate, ref bool isStartHalfDay, ref bool isEndHalfDay)
        {
            if (day.Date.CompareTo(startDate.Date) != 0)
            {
                // If the cell doesnt repressent the start day then start cannot be half day.
                 if (isStartHalfDay)
                    isStartHalfDay = false;
            }
            if (panelEndDate.Date.CompareTo(endDate.Date) != 0)
            {
                // If the cell doesnt repressent the end day then start cannot be half day.
                 if (isEndHalfDay)
                    isEndHalfDay = false;
            }
            // Setting the default isStartHalfDay taking into Consideration when end date is a half day for day view or month / week view.
            if (Mode == ViewMode.Day)
            {
                if (day.Date.CompareTo(endDate.Date) == 0)
                {
                    if (isEndHalfDay)
                    {
                        //If the current Cell represents the End Date and EndHalf is true then set StartHalf to true because it will not
                        //Result to an unprecedented case of the if-else block below
                        isStartHalfDay = true;
                    }
                }
            }
            else if (Mode == ViewMode.Month)
            {
                if (panelStartDate.Date.CompareTo(endDate.Date) == 0)
                {
                    if(isEndHalfDay == true)
                    {
                        //If the current Cell represents the End Date and EndHalf is true then set StartHalf to true because it will not
                        //Result to an unprecedented case of the if-else block below
                        isStartHalfDay = true;
                    }
                }                
            }
        }


        /// <summary>
        /// Method is called to check for the reduction in start day or end day.
        /// </summary>
        /// <param name="day">The day for which is it creating the bar.</param>
        /// <param name="weekEndDate">The Week end Date.</param>
        /// <param name="slot">Slot on which the Event would be renered.</param>
        /// <param name="startDate">Starting day of the event.</param>
        /// <param name="endDate">Ending day of the event.</param>
        /// <param name="panelEndDate">The end date in the panel.</param>
        /// <param name="panelStartDate">The start date in the panel.</param>
        /// <param name="isStartHalfDay">Whether the event has a half day on the start.</param>
        /// <param name="isEndHalfDay">Whether the event has a half day on the end.</param>
        /// <param name="startDayBar">The Start day Bar.</param>
        /// <param name="endDayBar">The end day bar.</param>
        /// <param name="isCreatingBar">Whether the Bar needs to be cretaed.</param>
        /// <param name="reduceStart">Whether the start has to be reduced.</param>
        /// <param name="reduceEnd">Whether the end has to be reduced.</param>
        private static void SetReducedStartAndReducedEndFlags(ref DateTime day, ref DateTime weekEndDate, ref SlotAllotmentDetials slot, ref DateTime startDate, ref DateTime endDate, ref DateTime panelEndDate, ref DateTime panelStartDate, bool isStartHalfDay, bool isEndHalfDay, ref BarUsedStatus startDayBar, ref BarUsedStatus endDayBar, ref bool isCreatingBar, ref bool reduceStart, ref bool reduceEnd)
        {
            // Check if the Start is Reduced.
            if ((panelStartDate.CompareTo(startDate.Date) == 0) && (panelStartDate.CompareTo(day.Date) == 0))
                reduceStart = true;


            // Now Rendering.
            if (panelStartDate.Date.CompareTo(day.Date) == 0)
            {
                if ((slot.BarUsed == BarUsedStatus.Free) && (isStartHalfDay != false))
                {
                    if ((panelStartDate.Date.CompareTo(panelEndDate.Date) == 0) && (panelEndDate.Date.CompareTo(endDate.Date) == 0))
                        startDayBar = BarUsedStatus.Left;
                    else
                        startDayBar = BarUsedStatus.Right;
                }
                else if ((slot.BarUsed == BarUsedStatus.Free) && (isStartHalfDay == false))
                {
                    startDayBar = BarUsedStatus.Full;
                }
                else if ((slot.BarUsed == BarUsedStatus.Left) && (isStartHalfDay != false))
                {
                    startDayBar = BarUsedStatus.Right;
                }
                else if ((slot.BarUsed == BarUsedStatus.Left) && (isStartHalfDay == false))
                {
                    startDayBar = BarUsedStatus.Full;
                    slot.SlotNumber = slot.SlotNumber + 1;
                }
                isCreatingBar = true;
            }
            if (panelStartDate.Date.CompareTo(panelEndDate.Date) != 0)
            {
                if ((panelEndDate.Date.CompareTo(endDate.Date) == 0) && (isEndHalfDay != false))
                    endDayBar = BarUsedStatus.Left;
                else
                    endDayBar = BarUsedStatus.Full;
            }
            else
                endDayBar = BarUsedStatus.Free;
            // Check if the end is Reduced.
            if ((panelEndDate.Date.CompareTo(endDate.Date) == 0) || ((weekEndDate.Date.CompareTo(endDate.Date) == 0) && (panelEndDate.Date.CompareTo(weekEndDate.Date) == 0)))
                reduceEnd = true;
        }


        /// <summary>
        /// Sets the Style, Border and Adds the content of the Week and Day views
        /// </summary>
        /// <param name="cell">The cell to which the style is to be set.</param>
        /// <param name="row">The Row of the week table.</param>
        /// <param name="slotCount">The slot count to find out the highest height.</param>
        /// <param name="slot">Next Slot Structure.</param>
        private void SetCellStyleAndPropertyForWeekAndDayView(TableCell cell, TableRow row, ref int slotCount, ref SlotAllotmentDetials slot)
        {
            //To bypass the EmptyDataSet validation
            cell.Controls.Add(new LiteralControl("&nbsp;"));
            cell.Style["border-collapse"] = "separate";
            cell.Style["border-color"] = this.GetHexColor(this.BorderColor);
            cell.Style["border-width"] = this.CellBorderWidth.ToString() + "px";
            cell.Style["border-style"] = "solid";

            row.Cells.Add(cell);

            //Total Slots on the Cell.
            slotCount = (slot.SlotNumber > slotCount) ? slot.SlotNumber : slotCount;
            // Total Height of Cells.
            int barlength = slotCount * (this.BarHeight + ((IsIE) ? 0 : 1));
            if ((barlength != 0) && (barlength < this.WeekDayDefaultHeight))
                barlength = this.WeekDayDefaultHeight;
            barlength = ((IsIE) ? barlength : barlength + 2);
            int totalHeight = barlength + this.BarHeight;
            weekTableHight = (weekTableHight > totalHeight) ? weekTableHight : totalHeight;
            row.Style["height"] = weekTableHight.ToString();
        }

        /// <summary>
        /// Sets the Style, Border and Adds the content of the Month views cell
        /// </summary>
        /// <param name="cell">Month cell to render.</param>
        /// <param name="day">TheDate being rendered in the cell.</param>
        /// <param name="cellContents">The Cell content.</param>
        /// <param name="cellRow">The Cell row containing cell contents.</param>
        /// <param name="contentCell">Cell to hold cell contents.</param>
        /// <param name="headerCell">Cell to hold the header bar.</param>
        /// <param name="moreCell">Cell to hold the bar if more lines are needed.</param>
        /// <param name="cellTopPosition">The top position of the cell.</param>
        private void SetCellStyleAndPropertyForMonthView(TableCell cell, ref DateTime day, Table cellContents, ref TableRow cellRow, TableCell contentCell, TableCell headerCell, TableCell moreCell, int cellTopPosition)
        {
            Table bar;
            if (IsMoreRequired(day.Date, cellTopPosition + 1))
            {
                bar = GetMoreBar(day.Date);
                moreCell.Controls.Add(bar);
            }

            cellRow.Cells.Add(headerCell);
            cellRow.Height = Unit.Pixel(BarHeight - CellBorderWidth);
            cellRow.Style["height"] = BarHeight.ToString() + "px";
            cellContents.Rows.Add(cellRow);

            //Appending the container to the cell
            cellRow = new TableRow();
            cellRow.Cells.Add(contentCell);
            int h = CONTENT_BARS_IN_CELL * BarHeight - CellBorderWidth;
            cellRow.Style["height"] = h.ToString() + "px";
            cellContents.Rows.Add(cellRow);

            cellRow = new TableRow();
            cellRow.Style["height"] = BarHeight.ToString() + "px";
            cellRow.Cells.Add(moreCell);
            cellRow.Height = Unit.Pixel(BarHeight - CellBorderWidth);
            cellContents.Rows.Add(cellRow);

            //Add the cell contents to cell
            cell.Controls.Add(cellContents);
        }

        /// <summary>
        /// Set Top Position of the cell.
        /// </summary>
        /// <param name="cellTopPosition">Required Height for the cell.</param>
        /// <param name="slot">SlotAllotmentDetails.</param>
        /// <param name="topPosition">Top position of the Cell</param>
        private void SetTopPosition(int cellTopPosition, ref SlotAllotmentDetials slot, ref int topPosition)
        {
            if (Mode == ViewMode.Month)
            {
                // Setting the Top Position of the Panel Start.
                topPosition = this.CalendarTop + (int)DayHeaderStyle.Height.Value + (CellHeight * cellTopPosition) + (BarHeight * slot.SlotNumber) + (CellBorderWidth * cellTopPosition) + cellTopPosition;
            }
            else
                topPosition = this.CalendarTop + (CellBorderWidth * 2) + (int)DayHeaderStyle.Height.Value + (BarHeight * (slot.SlotNumber - 1));
            if (!IsIE)
                topPosition = topPosition + (1 + slot.SlotNumber);
        }

        /// <summary>
        /// Set Left position of the Cell.
        /// </summary>
        /// <param name="cellPosition">Inside the Calendar table what is the Row of current Table.</param>
        /// <param name="leftPosition">Left Position.</param>
        private int SetLeftPosition(int cellPosition, int leftPosition)
        {
            leftPosition = this.CalendarLeft + (CellWidth * cellPosition) - CellBorderWidth;
            if (leftPosition <= 0)
                leftPosition = CellBorderWidth;
            return leftPosition;
        }
        /// <summary>
        /// Method to initialize month values.
        /// </summary>
        /// <param name="cell">Cell for which the initialization is going to happen.</param>
        /// <param name="day">Date for which the operation is going to happen.</param>
        /// <param name="cellContents">Table control inside the cell.</param>
        /// <param name="cellRow">Row of Table inside the cell.</param>
        /// <param name="contentCell">Cell which actually holds controls.</param>
        /// <param name="headerCell">Cell holding the day bar.</param>
        /// <param name="moreCell">This cell holds the more bar if required.</param>
        private DateTime SetMonthViewRelatedControls(TableCell cell, DateTime day, out Table cellContents, out TableRow cellRow, out TableCell contentCell, out TableCell headerCell, out TableCell moreCell)
        {
            //Setting in case the method returns nothing but intialized values.
            cellContents = null;
            cellRow = null;
            contentCell = null;
            headerCell = null;
            moreCell = null;

            // Check for Month Mode.
            if (Mode == ViewMode.Month)
            {
                cell.Controls.Clear();
                // Setting the Common Grid Needed for All Cells.
                cellContents = new Table();
                cellRow = new TableRow();
                contentCell = new TableCell();


                //Display the number on the same cell
                cellContents.Attributes["Width"] = "100%";
                cellContents.Style["Height"] = CellHeight.ToString() + "px";
                cellContents.Attributes["cellPadding"] = "0";
                cellContents.Attributes["cellSpacing"] = "0";
                headerCell = new TableCell();

                // Setting Header Details.
                moreCell = new TableCell();
                Table headerBar = GetDayBar(day.Date, cell);
                headerCell.VerticalAlign = VerticalAlign.Top;
                headerCell.Style["height"] = BarHeight.ToString();
                headerCell.Controls.Add(headerBar);
            }
            return day;
        }
        #endregion
        #endregion
    }
}
