using System;
using System.Drawing;
using System.Web.UI.WebControls;

namespace Belveren.Web.UI.WebControls
{
   #region Enumerated Types used for the Control
   /// <summary>
   /// Struct holding slot numbers to be allotted for different bar in the control. 
   /// </summary>
   internal struct SlotAllotmentDetials {
      /// <summary>
      /// Holds the number of the slot in which the bar should be allotted.
      /// </summary>
      public Int32 SlotNumber;
      /// <summary>
      /// Holds whether the slot indicated by SlotNumber is used by a complete bar, half of bar or no bar.
      /// </summary>
      public BarUsedStatus BarUsed;
      /// <summary>
      /// Constructor for the slot allotment details.
      /// </summary>
      /// <param name="slotNumber">Holds the number of the slot in which the bar should be allotted.</param>
      /// <param name="barUsed">Holds whether the slot indicated by SlotNumber is used by a complete bar, half of bar or no bar.</param>
      public SlotAllotmentDetials(Int32 slotNumber, BarUsedStatus barUsed) {
         // As a struct, a copy read from a list or array changes alone; it must be written back
         // for the change to stick.
         this.SlotNumber = slotNumber;
         this.BarUsed = barUsed;
      }
   }
   #endregion

   #region Calendar Event BO
   /// <summary>
   /// Class for holding details of individual event
   /// </summary>
   public class CalendarEvent
   {
      private string eventName = string.Empty;

      /// <summary>
      /// Stays empty for an event made with the default constructor. Only the full constructor
      /// generates an id, and EventId has no setter.
      /// </summary>
      private string eventId = string.Empty;

      /// <summary>
      /// Both dates default to the local time when the object is made, so an event from the default
      /// constructor starts and ends at that moment.
      /// </summary>
      private DateTime startDate = DateTime.Now;

      private DateTime endDate = DateTime.Now;

      /// <summary>
      /// Both halves default to false, a whole-day start and end.
      /// </summary>
      private bool startDayHalf;

      private bool endDayHalf;

      private string onClickJavascript = string.Empty;

      private string toolTip = string.Empty;

      /// <summary>
      /// With the default constructor the event has a white background and a solid border.
      /// </summary>
      private Color backColor = Color.White;

      private string eventTextStyle = string.Empty;

      private BorderStyle borderType = BorderStyle.Solid;

      private string monthEventText = string.Empty;

      private string dayWeekEventText = string.Empty;

      /// <summary>
      /// Constructor of CalendarEvent function
      /// </summary>
      /// <param name="name">CalendarEvent description</param>
      /// <param name="startDate">CalendarEvent starting date with time</param>
      /// <param name="endDate">CalendarEvent ending date with time</param>
      /// <param name="startDayHalf">If true CalendarEvent starts in Half of the day</param>
      /// <param name="endDayHalf">If true CalendarEvent ends in Half of the day</param>
      /// <param name="onClickJavascript">If any javascript has to be executed upon onclick event of the CalendarEvent</param>
      /// <param name="toolTip">Tooltip for the CalendarEvent</param>
      /// <param name="backColor">background color of the CalendarEvent</param>
      /// <param name="eventTextStyle">CalendarEvent text css style class if any</param>
      /// <param name="borderType">CalendarEvent border style type</param>
      /// <param name="monthEventText">text which appears in month view column</param>
      /// <param name="dayWeekEventText">text which appears in day view/week view column</param>
      public CalendarEvent(string name, DateTime startDate, DateTime endDate, bool startDayHalf, bool endDayHalf, string onClickJavascript, string toolTip, Color backColor, string eventTextStyle, BorderStyle borderType, string monthEventText, string dayWeekEventText)
      {
         // A new GUID each time, so two events with the same data still get different ids.
         // ToString() gives the 36-character hyphenated form.
         Guid guidEvent = Guid.NewGuid();
         this.eventId = guidEvent.ToString();
         // Values go through the properties unchecked: an end before the start, or null text in
         // place of the empty defaults, is kept as given.
         this.EventName = name;
         this.StartDate = startDate;
         this.EndDate = endDate;
         this.StartDayHalf = startDayHalf;
         this.EndDayHalf = endDayHalf;
         this.OnClickJavascript = onClickJavascript;
         this.ToolTip = toolTip;
         this.BackColor = backColor;
         this.EventTextStyle = eventTextStyle;
         this.BorderType = borderType;
         this.MonthEventText = monthEventText;
         this.DayWeekEventText = dayWeekEventText;
      }

      /// <summary>
      /// Default constructor.
      /// </summary>
      public CalendarEvent() { }

      /// <summary>
      /// Gets the generated eventId for the event
      /// </summary>
      public string EventId
      {
         get
         {
            return this.eventId;
         }
      }

      /// <summary>
      /// Gets /sets the EventName
      /// </summary>
      public string EventName
      {
         get
         {
            return this.eventName;
         }
         set
         {
            this.eventName = value;
         }
      }

      /// <summary>
      /// Gets /sets the events text for the month view
      /// </summary>
      public string MonthEventText
      {
         get
         {
            return this.monthEventText;
         }
         set
         {
            this.monthEventText = value;
         }
      }

      /// <summary>
      /// Gets /sets the events text for the day/week view
      /// </summary>
      public string DayWeekEventText
      {
         get
         {
            return this.dayWeekEventText;
         }
         set
         {
            this.dayWeekEventText = value;
         }
      }
      /// <summary>
      /// Gets /sets the Events starting date.
      /// To add an event of a particular time specify the date along with the timne  as below 
      /// DateTime date = new DateTime(2007,12,25,10,1,1);
      /// </summary>
      public DateTime StartDate
      {
         get
         {
            return this.startDate;
         }
         set
         {
            this.startDate = value;
         }
      }

      /// <summary>
      /// Gets /sets the Events ending date.
      /// To add an event of a particular time specify the date along with the timne  as below 
      /// DateTime date = new DateTime(2007,12,25,10,1,1);
      /// </summary>
      public DateTime EndDate
      {
         get
         {
            return this.endDate;
         }
         set
         {
            this.endDate = value;
         }
      }

      /// <summary>
      /// Gets /sets the control for eventstarts in half a day
      /// </summary>
      public bool StartDayHalf
      {
         get
         {
            return this.startDayHalf;
         }
         set
         {
            this.startDayHalf = value;
         }
      }

      /// <summary>
      /// Gets /sets the control for eventends in half a day
      /// </summary>
      public bool EndDayHalf
      {
         get
         {
            return this.endDayHalf;
         }
         set
         {
            this.endDayHalf = value;
         }
      }

      /// <summary>
      /// Gets /sets the  onlclick event in CalendarEvent block,which calls a function which does required redirection
      /// </summary>
      public string OnClickJavascript
      {
         get
         {
            return this.onClickJavascript;
         }
         set
         {
            // Stored as given. In this file only the holiday name is entity-encoded.
            this.onClickJavascript = value;
         }
      }

      /// <summary>
      /// Gets /sets the tooltip description on hovering on the CalendarEvent.
      /// </summary>
      public string ToolTip
      {
         get
         {
            return this.toolTip;
         }
         set
         {
            this.toolTip = value;
         }
      }

      /// <summary>
      /// Gets /sets the color for the CalendarEvent.
      /// </summary>
      public Color BackColor
      {
         get
         {
            return this.backColor;
         }
         set
         {
            this.backColor = value;
         }
      }

      /// <summary>
      /// Gets /sets the CSS class for the CalendarEvent text
      /// </summary>
      public string EventTextStyle
      {
         get
         {
            return this.eventTextStyle;
         }
         set
         {
            this.eventTextStyle = value;
         }
      }

      /// <summary>
      /// Gets/sets the BorderStyle for CalendarEvent
      /// </summary>
      public BorderStyle BorderType
      {
         get
         {
            return this.borderType;
         }
         set
         {
            this.borderType = value;
         }
      }
   }
   #endregion

   #region Calendar Holiday BO
   /// <summary>
   /// Class for holding details of individual holiday
   /// </summary>
   public class CalendarHoliday
   {

      /// <summary>
      /// A holiday from the default constructor has a null name and image, and a date of
      /// DateTime.MinValue.
      /// </summary>
      private string holidayName;

      private string holidayImage;

      private DateTime holidayDate;


      /// <summary>
      /// Function for setting name of holiday
      /// </summary>
      public string HolidayName
      {
         get
         {
            return this.holidayName;
         }

         set
         {
            // Quote, greater-than, less-than and apostrophe become HTML entities, and the getter
            // returns the encoded text: Kid's "Day" is kept as Kid&#39;s &quot;Day&quot;. An
            // ampersand is left as it is, and a null value throws.
            this.holidayName = value.Replace("\"", "&quot;").Replace(">", "&gt;").Replace("<", "&lt;").Replace("'", "&#39;");
         }
      }

      /// <summary>
      /// Function for setting image of the holiday
      /// </summary>
      public string HolidayImage
      {
         get
         {
            return this.holidayImage;
         }
         set
         {
            // The image name is stored without encoding.
            this.holidayImage = value;
         }
      }

      /// <summary>
      /// function for setting dat of the holiday
      /// </summary>
      public DateTime HolidayDate
      {
         get
         {
            return this.holidayDate;
         }
         set
         {
            this.holidayDate = value;
         }
      }
      /// <summary>
      /// Default Constructor
      /// </summary>
      public CalendarHoliday() { }

      /// <summary>
      /// Constructor of the fuction, which  sets the Holidayname, HolidayImage and HolidayDate
      /// </summary>
      /// <param name="holidayName">Holiday name in string format</param>
      /// <param name="holidayImage">Image name in string format</param>
      /// <param name="holidayDate">Holiday date in DateTime format.</param>
      public CalendarHoliday(string holidayName, string holidayImage, DateTime holidayDate)
      {
         // The name is encoded here and again by the setter. The entities contain none of the four
         // characters, so the second pass changes nothing. A null name throws here.
         this.HolidayName = holidayName.Replace("\"", "&quot;").Replace(">", "&gt;").Replace("<", "&lt;").Replace("'", "&#39;");
         this.HolidayImage = holidayImage;
         this.HolidayDate = holidayDate;
      }
   }
   #endregion
}
