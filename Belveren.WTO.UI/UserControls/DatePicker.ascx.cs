/*
 * A date-entry control that pairs a text box with a popup calendar and mirrors its settings into
 * hidden inputs so client script can check and sync the date without a round trip. On the first
 * request Page_Load styles the calendar, installs a fixed culture on the thread, fills the hidden
 * fields and attaches the onchange and onblur handlers. On every request it also registers a
 * client array and a startup script. On the server, the calendar's SelectedDate is the one stored
 * date: typed text and calendar picks both write to it. DateFormat, AllowEmpty and
 * InvalidDateErrorMessage read back from the posted hidden fields, so their values survive a
 * postback through the form.
 */
namespace Belveren.WTO.UI.UserControls
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using eWorld.UI;
	using Belveren.WTO;
	using System.Web.UI;
	using System.Configuration;
	using System.Globalization;
	using System.Threading;
	using ComponentArt.Web.UI;
	using Belveren.WTO.Util;

    public class DatePicker : UserControl 
    {
        protected System.Web.UI.WebControls.TextBox TbxDate;
        protected eWorld.UI.CalendarPopup CalendarPopup1;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hdndateformat;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hdnselectedDate;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hdnAllowEmpty;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hdnjavascriptFunction;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hdnMaxYear;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hdnErrorMessage;
        protected System.Web.UI.WebControls.Label lblErrorMessage;

        private string dateFormat = string.Empty;
        private string text = String.Empty;
        private string errorMessage = String.Empty;

        /// <summary>
        /// Backing delegate for DateChanged. It stays null until something subscribes, which is why
        /// every invoke below checks for null first.
        /// </summary>
        private DateChangedDelegate DateChangedDelegates;
        public event DateChangedDelegate DateChanged 
        {
            // Synchronized accessors lock on the instance, so concurrent add and remove calls
            // cannot lose a handler.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add 
            {
                DateChangedDelegates += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove 
            {
                DateChangedDelegates -= value;
            }
        }

        #region Instance Variable
        private DateTime selectedDate = System.DateTime.Now.Date;
        #endregion

        #region Page Level Events

        private void Page_Load(object sender, System.EventArgs e)
        {
            // Runs on every request because registered arrays are not kept between requests.
            // Client script can start from the calendar's id and find the text box, format field,
            // callback-name field and error label through this array.
            this.Page.RegisterArrayDeclaration(this.CalendarPopup1.ClientID + "Array","'" + this.TbxDate.ClientID + "','" + this.hdndateformat.ClientID + "','" + this.hdnjavascriptFunction.ClientID+ "','" + lblErrorMessage.ClientID  + "'");
            if(!IsPostBack)
            {
                this.CalendarPopup1.MonthHeaderStyle.CssClass = "DatePickerMonthHeader";
                this.CalendarPopup1.DayHeaderStyle.CssClass="DatePickerDayHeader";
                this.CalendarPopup1.HolidayStyle.CssClass="DatePickerHoliday";
                this.CalendarPopup1.WeekendStyle.CssClass="DatePickerHoliday";
                this.CalendarPopup1.TodayDayStyle.CssClass="DatePickerToday";
                this.CalendarPopup1.OffMonthStyle.CssClass="DatePickerOffMonth";
                this.CalendarPopup1.TodayDayStyle.CssClass="DatePickerToday";
                this.CalendarPopup1.SelectedDateStyle.CssClass="DatePickerSelector";
                this.CalendarPopup1.WeekdayStyle.CssClass="DatePickerDay";
                
                //Setting culture for the calendar control.
                this.CalendarPopup1.Culture = null;
                // An empty name gives the invariant culture. Swapping in a fresh
                // DateTimeFormatInfo makes weeks start on Sunday and short dates use M/d/yyyy. The
                // thread cultures are changed only on the first request, so later
                // ToShortDateString calls on postbacks use whatever culture the thread already
                // has.
                CultureInfo newCulture =new CultureInfo("");
                DateTimeFormatInfo newformat = new DateTimeFormatInfo();
                newformat.FirstDayOfWeek = DayOfWeek.Sunday;
                newformat.ShortDatePattern = "M/d/yyyy";
                newformat.DateSeparator = "/" ;
                this.CalendarPopup1.DayNameFormat = DayNameFormat.FirstTwoLetters;
                newCulture.DateTimeFormat = newformat;
                this.CalendarPopup1.Culture = newCulture;
                Thread.CurrentThread.CurrentCulture = newCulture;
                Thread.CurrentThread.CurrentUICulture = newCulture;

                // The DateFormat getter returns the hidden field, falling back to the private
                // field, so an unset format reads as empty here and gets the MM/dd/yyyy default.
                if(this.DateFormat.Equals(String.Empty) || this.dateFormat == null)
                {
                    this.DateFormat = "MM/dd/yyyy";
                }
                // Only pre-fills the box when an empty value is not allowed. Formatting with
                // InvariantInfo keeps the text independent of the thread culture.
                if(!this.AllowEmpty)
                {
                    this.TbxDate.Text = this.SelectedDate.ToString(this.DateFormat,DateTimeFormatInfo.InvariantInfo);
                }
                this.CalendarPopup1.LowerBoundDate  =	Constants.APP_MIN_DATE;
                // MaximumYearPeriod defaults to 2, so this branch runs unless it was set to zero
                // or less. The client gets the first disallowed day as yyyyMMdd, while the
                // calendar's last allowed day is the day before it. "NA" tells the client there is
                // no limit.
                if(this.MaximumYearPeriod > 0)
                {
                    DateTime dt = ReturnMaxDate();
                    this.hdnMaxYear.Value = dt.ToString("yyyyMMdd");
                    this.CalendarPopup1.UpperBoundDate  =	dt.Date.AddDays(-1);
                }
                else
                {
                    this.hdnMaxYear.Value = "NA";
                }

                this.hdnAllowEmpty.Value = this.AllowEmpty.ToString();
                this.CalendarPopup1.AutoPostBack = this.AutoPostBack;
                this.TbxDate.AutoPostBack = this.AutoPostBack;
                this.hdndateformat.Value = this.DateFormat;
                this.hdnselectedDate.Value = this.SelectedDate.ToShortDateString();
                // Both handlers receive the client ids of every hidden field and the error label.
                // onblur omits the callback-name field that onchange passes.
                this.TbxDate.Attributes.Add("onchange", "setDate('"+this.TbxDate.ClientID+"','"+ this.hdnselectedDate.ClientID+"','"+this.hdndateformat.ClientID+"','"+this.CalendarPopup1.ClientID+ "','"+this.hdnAllowEmpty.ClientID+"','"+this.hdnjavascriptFunction.ClientID+"','"+ this.hdnMaxYear.ClientID +"','" + hdnErrorMessage.ClientID + "','" + lblErrorMessage.ClientID + "');");
                // Name of the client function the calendar calls when the user picks a date, so
                // the text box can be refreshed on the client.
                this.CalendarPopup1.JavascriptOnChangeFunction = "setDateinTextBox" ;
                this.TbxDate.Attributes.Add("onblur", "setDateWhileTyping('"+this.TbxDate.ClientID+"','"+ this.hdnselectedDate.ClientID+"','"+this.hdndateformat.ClientID+"','"+this.CalendarPopup1.ClientID+ "','"+this.hdnAllowEmpty.ClientID+"','" + this.hdnMaxYear.ClientID +"','" + hdnErrorMessage.ClientID + "','" + lblErrorMessage.ClientID + "');");
                this.hdnjavascriptFunction.Value = JavascriptOnDateChangeFunction;
            }
            string ChangeDateScriptId=String.Empty, ChangeDateScript=String.Empty;
            ChangeDateScriptId = String.Concat(this.CalendarPopup1.ClientID, "changedate");
            // Re-emitted on every request so the popup opens on the month of the current
            // SelectedDate. The script assigns the date as invariant M/d/yyyy to a client variable
            // named after the calendar's id.
            ChangeDateScript="<script language='javascript'>eval("+this.CalendarPopup1.ClientID+"_outer_VisibleDate = '"+this.SelectedDate.ToString("M/d/yyyy",DateTimeFormatInfo.InvariantInfo)+"')</script>";
			if (!this.Page.IsClientScriptBlockRegistered(ChangeDateScriptId))
			{
				this.Page.RegisterStartupScript(ChangeDateScriptId, (ChangeDateScript));
			}

			// Applies the Right offsets the first time only. After that the stored string is
			// already in view state.
			if(this.ViewState["CalendarDisplayLocation"] == null)
			{
				this.CalendarDisplayLocation = "Right";
			}
        }

        #endregion

        #region Web Form Designer generated code

        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Required method for Designer support - do not modify the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.TbxDate.TextChanged += new System.EventHandler(this.TbxDate_TextChanged);
            this.CalendarPopup1.DateChanged += new eWorld.UI.DateChangedEventHandler(this.CalendarPopup1_DateChanged);
            this.Load += new System.EventHandler(this.Page_Load);
        }

        #endregion

        #region CalendarPosition

        /// <summary>
        /// Converts a named position into pixel offsets of the popup from its anchor: left
        /// positions use X -130, top positions use Y -75. A value without a case leaves the offsets
        /// unchanged.
        /// </summary>
        private void SetCalendarPosition(Location location)
        {
            switch(location)
            {
                case Location.Left:
                    CalendarPopup1.DisplayOffsetY=5;
                    CalendarPopup1.DisplayOffsetX=-130;
                    break;
                case Location.Right:
                    CalendarPopup1.DisplayOffsetY=5;
                    CalendarPopup1.DisplayOffsetX=20;
                    break;
                case Location.TopRight:
                    CalendarPopup1.DisplayOffsetY=-75;
                    CalendarPopup1.DisplayOffsetX=5;
                    break;
                case Location.TopLeft:
                    CalendarPopup1.DisplayOffsetY=-75;
                    CalendarPopup1.DisplayOffsetX=-130;
                    break;
                case Location.BottomRight:
                    CalendarPopup1.DisplayOffsetY=20;
                    CalendarPopup1.DisplayOffsetX=5;
                    break;
                case Location.BottomLeft:
                    CalendarPopup1.DisplayOffsetY=20;
                    CalendarPopup1.DisplayOffsetX=-130;
                    break;
            }
        }

        #endregion

        #region properties
        public string CalendarDisplayLocation
        {
            get
            {
                if(ViewState["CalendarDisplayLocation"] == null)
                {
                    ViewState["CalendarDisplayLocation"] = Location.Right.ToString();
                }
                return (string)ViewState["CalendarDisplayLocation"];
            }
            set
            {
                // The raw string is stored even when it fails to parse. Enum.Parse is
                // case-sensitive and throws on null or unknown names, and both fall back to Right
                // offsets.
                ViewState["CalendarDisplayLocation"] = value;
                Location location;
                try
                {
                    location = (Location)Enum.Parse(typeof(Location),value);
                }
                catch
                {
                    location = Location.Right;
                }
                SetCalendarPosition(location);
            }
        }

        public string DateFormat
        {
            get
            {
                // The hidden field is posted back, so it wins over the private field, which only
                // fills the gap when the hidden field is empty.
                if(this.hdndateformat.Value.Equals(String.Empty))
                {
                    this.hdndateformat.Value = this.dateFormat;
                }
                return this.hdndateformat.Value;
            }
            set
            {
                this.hdndateformat.Value = value;
                this.dateFormat = value;
                // Re-renders existing text in the new format only when the box is non-empty and an
                // empty value is not allowed. An empty, optional box stays empty.
                if(!this.TbxDate.Text.Equals(String.Empty) && !this.AllowEmpty)
                {
                    this.TbxDate.Text = this.SelectedDate.ToString(this.dateFormat,DateTimeFormatInfo.InvariantInfo);
                }
            }
        }

        public string Text
        {
            get
            {
                return this.TbxDate.Text.Trim();
            }
            set
            {
                this.TbxDate.Text = value;
                // Mirrors the text into the value attribute and drops that attribute for an empty
                // string, so a cleared box does not render a leftover value.
                this.TbxDate.Attributes.Add("value",value);
                if(value.Equals(String.Empty))
                {
                    this.TbxDate.Attributes.Remove("value");
                }
            }
        }
        public string InvalidDateErrorMessage
        {
            get
            {
                // Same fallback as DateFormat. A non-empty message also changes how
                // TbxDate_TextChanged handles text it cannot parse.
                if(this.hdnErrorMessage.Value.Equals(String.Empty))
                {
                    this.hdnErrorMessage.Value = this.errorMessage;
                }
                return this.hdnErrorMessage.Value;
            }
            set
            {
                this.errorMessage = value;
                this.hdnErrorMessage.Value = value;
            }
        }
        public DateTime SelectedDate
        {
            get
            {
                return this.CalendarPopup1.SelectedDate;
            }
            // Keeps the calendar's selection and visible month, the text box and the hidden field
            // in step. DateChanged fires only on postbacks with AutoPostBack on, so assigning a
            // date on the first load raises nothing.
            set
            {
                this.CalendarPopup1.SelectedDate = value;
                this.CalendarPopup1.VisibleDate = value;
                this.TbxDate.Text = value.ToString(this.DateFormat,DateTimeFormatInfo.InvariantInfo);
                this.hdnselectedDate.Value = value.ToShortDateString();
                if(this.AutoPostBack && IsPostBack)
                {
                    if(this.DateChangedDelegates!=null)
                    {
                        this.DateChangedDelegates.Invoke(this, new EventArgs());
                    }
                }
            }
        }
        /// <summary>
        /// The parameter is ignored and the box text is parsed with DateFormat. If parsing fails,
        /// the calendar's current date is assigned back, which rewrites the box with it.
        /// </summary>
        private void SetSelectedDate(string value)
        {
            try
            {
                this.SelectedDate = DateTime.ParseExact(TbxDate.Text, this.DateFormat, new DateTimeFormatInfo());
                CalendarPopup1.SelectedDate = this.SelectedDate;
                CalendarPopup1.VisibleDate = this.SelectedDate;
            }
            catch
            {
                this.SelectedDate = this.CalendarPopup1.SelectedDate;
            }
        }

        #endregion

        #region Events Functions
        /// <summary>
        /// Rewrites the box in DateFormat from the calendar's new date. DateChanged is raised on
        /// any postback here, whether or not AutoPostBack is set.
        /// </summary>
        private void CalendarPopup1_DateChanged(object sender, EventArgs e)
        {
            this.TbxDate.Text = this.SelectedDate.ToString(this.DateFormat,DateTimeFormatInfo.InvariantInfo);
            if(this.DateChangedDelegates!=null && IsPostBack)
            {
                this.DateChangedDelegates.Invoke(this, new EventArgs());
            }
        }

        private void TbxDate_TextChanged(object sender, EventArgs e)
        {
            DateTime dt = this.CalendarPopup1.SelectedDate;
            // A cleared box is accepted as-is when empty is allowed. The calendar keeps its
            // previous date and only DateChanged is raised.
            if(this.TbxDate.Text.Equals(String.Empty) && this.AllowEmpty)
            {
                if(this.DateChangedDelegates!=null && IsPostBack)
                {
                    this.DateChangedDelegates.Invoke(this, new EventArgs());
                }
                return;
            }
            try
            {
                // The text must match DateFormat exactly. On success the box is re-rendered from
                // the parsed value, and the calendar is set directly, so DateChanged is not raised
                // on this path.
                dt = DateTime.ParseExact(TbxDate.Text, this.DateFormat, new DateTimeFormatInfo());
                this.CalendarPopup1.SelectedDate = dt;
                this.CalendarPopup1.VisibleDate = dt;
                this.TbxDate.Text = dt.ToString(this.DateFormat,DateTimeFormatInfo.InvariantInfo);
            }
            catch
            {
                // With no error message configured, unparsable text is replaced by the calendar's
                // last date. With a message, the bad text stays in the box.
                if(this.InvalidDateErrorMessage.Equals(String.Empty))
                {
                    dt = this.CalendarPopup1.SelectedDate;
                    this.TbxDate.Text =dt.ToString(this.DateFormat,DateTimeFormatInfo.InvariantInfo);
                }
            }
        }

        #endregion

        #region Attributes

        public bool AllowEmpty
        {
            get
            {
                // An empty hidden field means "False". Convert.ToBoolean accepts "True" or "False"
                // in any letter case, matching what the setter writes.
                if(this.hdnAllowEmpty.Value.Equals(String.Empty))
                {
                    this.hdnAllowEmpty.Value = Boolean.FalseString;
                }
                return Convert.ToBoolean(this.hdnAllowEmpty.Value);
            }
            set
            {
                this.hdnAllowEmpty.Value = value.ToString();
            }
        }

        public bool AutoPostBack
        {
            get
            {
                if(ViewState["AutoPostBack"] == null)
                {
                    ViewState["AutoPostBack"] = false;
                }
                return (bool)ViewState["AutoPostBack"];
            }
            set
            {
                ViewState["AutoPostBack"] = value;
                // Pushes the flag to both child controls at once. Page_Load copies it again only
                // on the first request.
                this.CalendarPopup1.AutoPostBack = value;
                this.TbxDate.AutoPostBack = value;
            }
        }

        public string JavascriptOnDateChangeFunction
        {
            set
            {
                ViewState["OnDateChangeFunction"] = value;
                // Stored both in view state, for the getter, and in the hidden field, which is
                // what client script reads through the registered array.
                this.hdnjavascriptFunction.Value = value;
            }
            get
            {
                if(ViewState["OnDateChangeFunction"] == null)
                {
                    ViewState["OnDateChangeFunction"] = "";
                }
                return (string)ViewState["OnDateChangeFunction"];
            }
        }
        // Exposes the ClientID of the textbox so as to get a 
        // hold of it from client script
        public string EntryBoxClientId
        {
            get
            {
                return this.TbxDate.ClientID;
            }
        }
        public string CalendarClientId
        {
            get
            {
                return this.CalendarPopup1.ClientID;
            }
        }

        #region MaximumYearPeriod

        public int MaximumYearPeriod
        {
            // Recomputes the bound as soon as it is set, using the same logic as Page_Load, so a
            // value set in markup or code takes effect without waiting for the load.
            set
            {
                ViewState["MaximumYearPeriod"] = value;
                if(value>0)
                {
                    DateTime dt = ReturnMaxDate();
                    this.hdnMaxYear.Value = dt.ToString("yyyyMMdd");
                    this.CalendarPopup1.UpperBoundDate  =	dt.Date.AddDays(-1);
                }
                else
                {
                    this.hdnMaxYear.Value = "NA";
                }
            }
            get
            {
                if(ViewState["MaximumYearPeriod"] == null)
                {
                    ViewState["MaximumYearPeriod"] = 2;
                }
                return (int)ViewState["MaximumYearPeriod"];
            }
        }

        /// <summary>
        /// Example: with a period of 2 and the current year Y, AddYears gives year Y+2, so the
        /// result is 1 January of Y+3 and callers set 31 December of Y+2 as the last allowed day.
        /// Only the year of the shifted date is used.
        /// </summary>
        private DateTime ReturnMaxDate()
        {
            DateTime currentDate = DateTime.Now; 
            currentDate = currentDate.AddYears(this.MaximumYearPeriod);
            int year = currentDate.Year;
            DateTime dt = new DateTime(year + 1,1,1);  
            return dt;
        }

        #endregion


        #endregion
    }
}
