/*
 * Shows a project-view calendar whose start date, time granularity and number of sections the user
 * controls through a date popup, three mutually exclusive radio links and a more-or-less selector.
 * Page_Load relabels the page on every request, syncs those controls from the calendar only on the
 * first request, checks access, pushes view settings into the calendar and binds a pager holding
 * one calendar block per page. Button, radio, pager and scroll events arrive after Page_Load and
 * adjust the calendar. setCalendarProperties is the one place that turns the radio state and the
 * principal's permissions into calendar settings.
 */
namespace Belveren.Resourcing.UI
{
	using System;
	using System.Security.Principal;
	using System.Threading;
	using System.Web;
	using System.Web.UI.WebControls;

	using Belveren.Platform.Util;
	using Belveren.Platform.Web.Controls;
	using Belveren.Resourcing.UI.UserControls;
	using Belveren.Resourcing.UI.Security;	
	using Belveren.Resourcing.UI.GUIHelper.Calendar;
	using Belveren.Resourcing.UI.Helper;
	using Belveren.Resourcing.UI.Help;
	using Belveren.Resourcing.Util;

	public class CalendarProjectView : System.Web.UI.Page, IPage
	{
		#region HelpContext
		public HelpContext.Id HelpContext()
		{
			return Help.HelpContext.Id.CalendarProjectView;
		}
		#endregion

		#region Page load and initial population of the page

		/// <summary>
		/// Unlike a list page, the text is set on every request, postbacks included.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			this.SetPageText();
			if(!IsPostBack)
			{
				// Only the first request copies the calendar's section count and granularity into
				// the selector and radio links; after that the controls keep the user's choices.
				this.setControls();
			}
			// Must be set before setCalendarProperties, which reads it; later handlers that call
			// that method rely on this assignment having happened.
			customPrincipal = (CustomPrincipal) Thread.CurrentPrincipal;
			if(!Belveren.Resourcing.UI.Security.CalendarProjectView.CanVisitPage(customPrincipal.Actions))
			{
				// Response.Redirect(string) ends the response, so an unauthorized user never
				// reaches the calendar setup below.
				Response.Redirect(Forbidden.URL());
			}
			this.setCalendarProperties();
			// PageSize and ItemsPerPage are both 1, so each pager page maps to exactly one
			// calendar block: three blocks give three pages.
			PagingArrayList pal = new PagingArrayList( this.calendar.CreateBlockSet().CalendarBlocks );
			pal.PageSize=1;
			this.listIndex.ItemsPerPage = 1;
			this.listIndex.DataSource = pal;
			// Binds the whole page, including the pager's new data source.
			this.DataBind();
		}

		private void SetPageText()
		{
			GlobalizationHelper globalizationHelper = new GlobalizationHelper(this);
			this.lblPageTitle.Text = globalizationHelper.GetString("ProjectCalendar");
			this.calStartDate.Culture = globalizationHelper.Culture;
			this.lblResources.Text = globalizationHelper.GetString("LegendResources");
			this.lblMultipleResources.Text=globalizationHelper.GetString("LegendMultipleResources");
			this.lblPlaceholders.Text = globalizationHelper.GetString("LegendPlaceholders");
			this.lblUnbookedTime.Text = globalizationHelper.GetString("LegendUnbookedTime");
			this.lblLoggedInUser.Text = globalizationHelper.GetString("LoggedInAs") + " " + Thread.CurrentPrincipal.Identity.Name;
			this.FinePrint.ApplicationName = globalizationHelper.GetString("ResourceManagement");
			this.FinePrint.CompanyName = globalizationHelper.GetString("Copyright");
			this.radioLinkWeekDay.LinkText = globalizationHelper.GetString("Day");
			this.radioLinkMonthWeek.LinkText = globalizationHelper.GetString("Week");
			this.radioLinkYearMonth.LinkText = globalizationHelper.GetString("Month");
			this.lblZoomFactor.Text = globalizationHelper.GetString("ZoomFactor");
			this.lblMoveToDate.Text = globalizationHelper.GetString("MoveToDate");
			this.lblProjectDuration.Text = globalizationHelper.GetString("ProjectDuration");
			this.moreOrLess.ShowMoreText = globalizationHelper.GetString("ShowMore");
			this.moreOrLess.ShowLessText = globalizationHelper.GetString("ShowLess");
			// Sets the thread culture to the same culture the date popup uses.
			Thread.CurrentThread.CurrentCulture = globalizationHelper.Culture;
		}


		#endregion

		#region Private Members
		private CustomPrincipal customPrincipal;

		protected Belveren.Resourcing.UI.GUIHelper.Calendar.CalendarControl calendar;
		protected Belveren.Resourcing.UI.UserControls.FinePrint FinePrint;
		protected System.Web.UI.WebControls.Literal lblZoomFactor;
		protected eWorld.UI.CalendarPopup calStartDate;
		protected Belveren.Resourcing.UI.UserControls.ListPageIndex listIndex;
		protected Belveren.Resourcing.UI.UserControls.TopCap TopCap1;
		#endregion
	
		#region Page controls
		
		protected System.Web.UI.WebControls.Literal lblPageTitle;
		protected System.Web.UI.WebControls.Literal lblResources;
		protected System.Web.UI.WebControls.Literal lblMultipleResources;
		protected System.Web.UI.WebControls.Literal lblPlaceholders;
		protected System.Web.UI.WebControls.Literal lblUnbookedTime;
		protected System.Web.UI.WebControls.Label lblLoggedInUser;
		protected System.Web.UI.WebControls.Literal lblProjectDuration;
		protected System.Web.UI.WebControls.Literal lblMoveToDate;
		protected Belveren.Platform.Web.Controls.RiButton goToTodayButton;
		protected Belveren.Platform.Web.Controls.RiButton goButton;
		protected Belveren.Resourcing.UI.UserControls.MoreOrLess moreOrLess;
		protected Belveren.Resourcing.UI.UserControls.RadioLink radioLinkWeekDay;
		protected Belveren.Resourcing.UI.UserControls.RadioLink radioLinkMonthWeek;
		protected Belveren.Resourcing.UI.UserControls.RadioLink radioLinkYearMonth;

		#endregion
		

		#region Web Form Designer generated code
		 
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			wireupEvents();

			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.goToTodayButton.Click += new System.Web.UI.ImageClickEventHandler(goToTodayButton_Click);    
			this.goButton.Click += new System.Web.UI.ImageClickEventHandler(goButton_Click);    
			this.calendar.Scroll += new CalendarControl.ScrollDelegate(calendar_Scroll);
			this.Load += new System.EventHandler(this.Page_Load);
		}

		#endregion
	
		#region Page events

		private void wireupEvents()
		{
			this.goToTodayButton.Click += new System.Web.UI.ImageClickEventHandler(goToTodayButton_Click);
			this.goButton.Click += new System.Web.UI.ImageClickEventHandler(goButton_Click);

			this.listIndex.Click += new ListPageIndex.ClickEventHandler(listIndex_Click);
			this.calendar.Scroll += new CalendarControl.ScrollDelegate(calendar_Scroll);
			this.moreOrLess.SelectedIndexChanged += new MoreOrLess.SelectedIndexChangedDelegate(moreOrLess_SelectedIndexChanged);
			this.Load += new System.EventHandler(Page_Load);

			radioLinkWeekDay.Click += new EventHandler(radioLink_Click);
			radioLinkMonthWeek.Click += new EventHandler(radioLink_Click);
			radioLinkYearMonth.Click += new EventHandler(radioLink_Click);
		}
	
		#endregion

		#region Calendar events, functions, controls

		private void calendar_Scroll()
		{
			// After the calendar scrolls, the popup is synced to the calendar's new start date.
			this.calStartDate.SelectedDate = calendar.StartDate;
		}

		private void listIndex_Click( object sender, ListPageIndex.ListPageIndexEventArgs e)
		{
			// The pager page number is handed straight to the calendar as its current block.
			this.calendar.CurrentPage = e.Page;
		}

		private void goToTodayButton_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			// DateTime.Now is local server time, including the time of day.
			this.calendar.StartDate = DateTime.Now;
			this.calStartDate.SelectedDate = this.calendar.StartDate;
		}

		private void goButton_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			// The popup's date becomes the start date, and view settings are reapplied before the
			// popup is refreshed from the calendar's resulting StartDate.
			this.calendar.StartDate = this.calStartDate.SelectedDate;
			setCalendarProperties();
			this.calStartDate.SelectedDate = this.calendar.StartDate;
		}

		private void moreOrLess_SelectedIndexChanged()
		{
			// SelectedIndex serves directly as the section count; setControls does the reverse
			// mapping.
			this.calendar.NumSections = moreOrLess.SelectedIndex;
		}

		private void radioLink_Click(object sender, EventArgs e)
		{
			// Exactly one radio link ends up checked, matching the sender, and the granularity is
			// then recomputed from that state.
			if(sender == radioLinkWeekDay)
			{
				setGranularityRadioButtons(true,false,false);
			}
			if(sender == radioLinkMonthWeek)
			{
				setGranularityRadioButtons(false,true,false);;
			}
			if(sender == radioLinkYearMonth)
			{
				setGranularityRadioButtons(false,false,true);
			}			
			setCalendarProperties();
		}

		private void setCalendarProperties()
		{
			calendar.ViewType = CalendarBlockSet.ViewType.Project;
			// If no radio link is checked, Granularity keeps whatever value the calendar already
			// had.
			if(this.radioLinkWeekDay.Checked)
			{
				this.calendar.Granularity = DateRange.TimeGranularity.Daily;
			}
			else if(this.radioLinkMonthWeek.Checked)
			{
				this.calendar.Granularity = DateRange.TimeGranularity.Weekly;
			}
			else if(this.radioLinkYearMonth.Checked)
			{
				this.calendar.Granularity = DateRange.TimeGranularity.Monthly;
			}			
			// Row headers become links only if the user may visit the project list, and cells only
			// if the user may visit the user list.
			this.calendar.RowHeadersAreLinks = ProjectList.CanVisitPage(this.customPrincipal.Actions);
			this.calendar.CellContentsAreLinks = UserList.CanVisitPage(this.customPrincipal.Actions);
		}

		private void setControls()
		{
			this.moreOrLess.SelectedIndex = this.calendar.NumSections;
			switch(this.calendar.Granularity)
			{
				case DateRange.TimeGranularity.Daily:
					setGranularityRadioButtons(true,false,false);
					break;
				case DateRange.TimeGranularity.Weekly:
					setGranularityRadioButtons(false,true,false);
					break;
				case DateRange.TimeGranularity.Monthly:
					setGranularityRadioButtons(false,false,true);
					break;
				// A granularity other than these three leaves every radio link unchecked.
				default:
					break;
			}
		}
		
		/// <summary>
		/// The three flags map in order to the day, week and month links; every caller passes
		/// exactly one true.
		/// </summary>
		private void setGranularityRadioButtons(bool r1, bool r2, bool r3)
		{
			radioLinkWeekDay.Checked = r1;
			radioLinkMonthWeek.Checked = r2;
			radioLinkYearMonth.Checked = r3;
		}

		#endregion
	}
}
