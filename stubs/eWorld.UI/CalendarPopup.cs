// Stand-in for eWorld.UI (eWorld's date popup control), which can't be had here.
// Written from this project's calls (DatePicker.ascx.cs, CalendarPopUp.ascx.cs and the pages using them):
// a plain text input holding a date, with no popup calendar.
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace eWorld.UI
{
    public delegate void DateChangedEventHandler(object sender, EventArgs e);

    /// <summary>
    /// A date input: renders &lt;input type="text"&gt; holding <see cref="SelectedDate"/> as a short date, reads the
    /// posted text back and raises <see cref="DateChanged"/> when it names another date.
    /// </summary>
    public class CalendarPopup : WebControl, IPostBackDataHandler
    {
        private CultureInfo culture;
        private readonly System.Collections.Hashtable styles = new System.Collections.Hashtable();

        public CalendarPopup() : base(HtmlTextWriterTag.Input) { }

        public event DateChangedEventHandler DateChanged;

        /// <summary>Today until set.</summary>
        public DateTime SelectedDate
        {
            get { return Get("SelectedDate", DateTime.Today); }
            set { ViewState["SelectedDate"] = value; }
        }

        public DateTime VisibleDate { get; set; }

        /// <summary>Posted dates before this one are ignored.</summary>
        public DateTime LowerBoundDate
        {
            get { return Get("LowerBoundDate", DateTime.MinValue); }
            set { ViewState["LowerBoundDate"] = value; }
        }

        /// <summary>Posted dates after this one are ignored.</summary>
        public DateTime UpperBoundDate
        {
            get { return Get("UpperBoundDate", DateTime.MaxValue); }
            set { ViewState["UpperBoundDate"] = value; }
        }

        /// <summary>
        /// The culture whose short date pattern writes and reads the date; null means the current culture.
        /// Its pattern is kept in view state, since callers set the culture on the first request only.
        /// </summary>
        public CultureInfo Culture
        {
            get { return culture; }
            set
            {
                culture = value;
                ViewState["DatePattern"] = value == null ? null : value.DateTimeFormat.ShortDatePattern;
            }
        }

        /// <summary>The client script function called with this control's id when its date is changed.</summary>
        public string JavascriptOnChangeFunction
        {
            get { return Get("JavascriptOnChangeFunction", string.Empty); }
            set { ViewState["JavascriptOnChangeFunction"] = value; }
        }

        // Kept only: there is no popup calendar here to draw or place.
        public DayNameFormat DayNameFormat { get; set; }
        public int DisplayOffsetX { get; set; }
        public int DisplayOffsetY { get; set; }

        public bool AutoPostBack
        {
            get { return Get("AutoPostBack", false); }
            set { ViewState["AutoPostBack"] = value; }
        }

        // Styles of the calendar parts; kept only, as no calendar is drawn.
        public Style MonthHeaderStyle { get { return Style("MonthHeaderStyle"); } }
        public Style DayHeaderStyle { get { return Style("DayHeaderStyle"); } }
        public Style HolidayStyle { get { return Style("HolidayStyle"); } }
        public Style WeekendStyle { get { return Style("WeekendStyle"); } }
        public Style TodayDayStyle { get { return Style("TodayDayStyle"); } }
        public Style OffMonthStyle { get { return Style("OffMonthStyle"); } }
        public Style SelectedDateStyle { get { return Style("SelectedDateStyle"); } }
        public Style WeekdayStyle { get { return Style("WeekdayStyle"); } }

        private Style Style(string name)
        {
            Style style = (Style)styles[name];
            if (style == null) styles[name] = style = new Style();
            return style;
        }

        private T Get<T>(string key, T defaultValue)
        {
            object value = ViewState[key];
            return value == null ? defaultValue : (T)value;
        }

        private IFormatProvider FormatCulture
        {
            get { return culture ?? CultureInfo.CurrentCulture; }
        }

        private string DatePattern
        {
            get
            {
                if (culture != null)
                    return culture.DateTimeFormat.ShortDatePattern;
                return (string)ViewState["DatePattern"] ?? CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
            }
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Type, "text");
            writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            base.AddAttributesToRender(writer);
            writer.AddAttribute(HtmlTextWriterAttribute.Value, SelectedDate.ToString(DatePattern, FormatCulture));
            string onChange = JavascriptOnChangeFunction.Length == 0 ? "" : JavascriptOnChangeFunction + "('" + ClientID + "');";
            if (AutoPostBack && Page != null)
                onChange += Page.ClientScript.GetPostBackEventReference(this, string.Empty);
            if (onChange.Length > 0)
                writer.AddAttribute(HtmlTextWriterAttribute.Onchange, onChange);
        }

        public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            string posted = postCollection[postDataKey];
            DateTime date;
            if (posted == null
                || !DateTime.TryParseExact(posted.Trim(), DatePattern, FormatCulture, DateTimeStyles.None, out date)
                || date < LowerBoundDate || date > UpperBoundDate
                || date == SelectedDate)
                return false;
            SelectedDate = date;
            return true;
        }

        public void RaisePostDataChangedEvent()
        {
            OnDateChanged(EventArgs.Empty);
        }

        protected virtual void OnDateChanged(EventArgs e)
        {
            if (DateChanged != null)
                DateChanged(this, e);
        }
    }
}
