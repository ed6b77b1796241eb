using System;
using System.Resources;
using System.Threading;
using System.Web;
using System.Web.Caching;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Belveren.Resourcing;
using Belveren.Resourcing.Model;
using Belveren.Platform.Persistence;
using Belveren.Resourcing.Util;
using Belveren.Resourcing.Persistence;
using Belveren.Platform.Util;
using Belveren.Platform.Model;
using Belveren.Platform.Web.Controls;
using Belveren.Resourcing.UI;
using Belveren.Resourcing.UI.UserControls;
using Belveren.Resourcing.UI.GUIHelper;
using Belveren.Resourcing.UI.Security;
using Belveren.Resourcing.UI.Helper;

namespace Belveren.Resourcing.UI
{
	public class SystemPreferencePage : System.Web.UI.Page, IPage
	{
		protected Belveren.Resourcing.UI.UserControls.MessageArea Message1;
		protected System.Web.UI.WebControls.Literal lblPageTitle;
		protected System.Web.UI.WebControls.Label lblLoggedInUser;
		protected System.Web.UI.WebControls.Literal lblCopyrightAppName;
		protected System.Web.UI.WebControls.Literal lblCopyright;
		protected Belveren.Resourcing.UI.UserControls.TopCap TopCap1;
		protected Belveren.Resourcing.UI.UserControls.FinePrint FinePrint;
		protected System.Web.UI.WebControls.TextBox txtListingRows;
		protected Belveren.Platform.Web.Controls.RiButton btnSave;
		protected System.Web.UI.WebControls.Literal lblListingRows;
		protected System.Web.UI.WebControls.Literal lblCalendarGranularity;
		protected System.Web.UI.WebControls.RadioButton radioWeekDay;
		protected System.Web.UI.WebControls.RadioButton radioMonthWeek;
		protected System.Web.UI.WebControls.RadioButton radioYearMonth;
		protected System.Web.UI.WebControls.RequiredFieldValidator vldListingRows;
		protected System.Web.UI.WebControls.Literal lblShowWeekends;
		protected System.Web.UI.WebControls.RadioButton radioShowWeekendsYes;
		protected System.Web.UI.WebControls.RadioButton radioShowWeekendsNo;
		protected System.Web.UI.WebControls.Literal lblSections;
		protected System.Web.UI.WebControls.Literal Literal1;
		protected System.Web.UI.WebControls.DropDownList dropListNumSelections;

		#region Page Load

		private void Page_Load(object sender, System.EventArgs e)
		{

			// Page Access Control
			CustomPrincipal customPrincipal = (CustomPrincipal) Thread.CurrentPrincipal;
			// The cast throws InvalidCastException if the current principal is not a
			// CustomPrincipal.
			if( !Security.SystemPreferencePage.CanVisitPage(customPrincipal.Actions) ) 
			{
				// Response.Redirect(url) ends the response, so nothing below runs for a user who
				// may not visit the page.
				Response.Redirect(Forbidden.URL());
			}

			SetPageText();

			// Reset the fields 
			if(!this.IsPostBack) 
			{
				// Controls are loaded from stored preferences only on the first request, so a
				// postback keeps what the user entered.
				txtListingRows.Text = SystemPreference.ListingRows.Value;

				string calendarGrain = SystemPreference.CalendarGranularity.Value;

				// Enum.Parse is case-sensitive here and throws if the stored text is not a member
				// name; btnSave_Click writes it with ToString, so it round-trips.
				Belveren.Resourcing.UI.GUIHelper.Calendar.DateRange.TimeGranularity grain = (Belveren.Resourcing.UI.GUIHelper.Calendar.DateRange.TimeGranularity)
					System.Enum.Parse(typeof(Belveren.Resourcing.UI.GUIHelper.Calendar.DateRange.TimeGranularity), calendarGrain);

				switch (grain) 
				{
					case Belveren.Resourcing.UI.GUIHelper.Calendar.DateRange.TimeGranularity.Daily:
						setGranularityRadioButtons(true, false, false);
					break;
					case Belveren.Resourcing.UI.GUIHelper.Calendar.DateRange.TimeGranularity.Weekly:
						setGranularityRadioButtons(false, true, false);
					break;
					case Belveren.Resourcing.UI.GUIHelper.Calendar.DateRange.TimeGranularity.Monthly:
						setGranularityRadioButtons(false, false, true);
					break;
				}

				string calendarNumSections = SystemPreference.CalendarNumSections.Value;
				// Setting SelectedValue to a value not in the list throws.
				dropListNumSelections.SelectedValue = calendarNumSections;

				string calendarShowWeekends = SystemPreference.CalendarShowWeekends.Value;
				// bool.Parse accepts "true" or "false" in any case and throws otherwise;
				// btnSave_Click writes the lowercase forms.
				bool showWeekends = bool.Parse(calendarShowWeekends);
				radioShowWeekendsYes.Checked = showWeekends;
				radioShowWeekendsNo.Checked = !showWeekends;
			}
		}
		#endregion

		#region IPage methods
		
		/// <summary>
		/// Help topic for this page, required by IPage.
		/// </summary>
		public Help.HelpContext.Id HelpContext()
		{
			return Help.HelpContext.Id.SystemPreference;
		}
		#endregion

		#region Helper methods
		/// <summary>
		/// Arguments map in order to radioWeekDay, radioMonthWeek and radioYearMonth; for example
		/// (false, true, false) selects Weekly.
		/// </summary>
		private void setGranularityRadioButtons(bool r1, bool r2, bool r3)
		{
			radioWeekDay.Checked = r1;
			radioMonthWeek.Checked = r2;
			radioYearMonth.Checked = r3;
		}
		#endregion
		#region SetPageText
        
		private void SetPageText() 
		{
			GlobalizationHelper gbh = new GlobalizationHelper(this);
        
			lblPageTitle.Text    = gbh.GetString("DescriptionSystemPreference");
			lblLoggedInUser.Text = gbh.GetString("LoggedInAs") + " " + Thread.CurrentPrincipal.Identity.Name;
            
			// functional            
			TopCap1.Title        = "Edit Preferences";
            
			// fine print
			FinePrint.ApplicationName = gbh.GetString("ResourceManagement");
			FinePrint.CompanyName     = gbh.GetString("Copyright");
			lblListingRows.Text       = gbh.GetString("DescriptionListingRows");

			lblCalendarGranularity.Text = gbh.GetString("CalendarGranularity");
			radioWeekDay.Text     = gbh.GetString("Day");
			radioMonthWeek.Text   = gbh.GetString("Week");
			radioYearMonth.Text   = gbh.GetString("Month");
			lblSections.Text      = gbh.GetString("CalendarSectionsPerLine");
			
			lblShowWeekends.Text   = gbh.GetString("ShowWeekends");
			radioShowWeekendsYes.Text = gbh.GetString("ShowWeekendsYes");
			radioShowWeekendsNo.Text  = gbh.GetString("ShowWeekendsNo");
		}

		#endregion

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.btnSave.Click += new ImageClickEventHandler(this.btnSave_Click);
		    this.Load += new System.EventHandler(this.Page_Load); 
		}
		#endregion

		#region Button Click Events
		private void btnSave_Click(object sender, ImageClickEventArgs  e)
		{
			SystemPreference listingRows = SystemPreference.ListingRows;
			listingRows.Value = txtListingRows.Text;

			// Only the listing-row value is validated; the other three preferences come from fixed
			// radio buttons and a drop-down list.
			ValidationResult errors = listingRows.Validate();

			SystemPreference granularity = SystemPreference.CalendarGranularity;
			if (radioWeekDay.Checked) 
			{
				granularity.Value = Belveren.Resourcing.UI.GUIHelper.Calendar.DateRange.TimeGranularity.Daily.ToString();
				Page.Session["TimeGranularity"] = Belveren.Resourcing.UI.GUIHelper.Calendar.DateRange.TimeGranularity.Daily;
			}
			else if (radioMonthWeek.Checked) 
			{
				granularity.Value = Belveren.Resourcing.UI.GUIHelper.Calendar.DateRange.TimeGranularity.Weekly.ToString();
        		Page.Session["TimeGranularity"] = Belveren.Resourcing.UI.GUIHelper.Calendar.DateRange.TimeGranularity.Weekly;
			}
			else 
			{
				// Reached when neither of the first two buttons is checked, so Monthly is the
				// fallback.
				granularity.Value = Belveren.Resourcing.UI.GUIHelper.Calendar.DateRange.TimeGranularity.Monthly.ToString();
				Page.Session["TimeGranularity"] = Belveren.Resourcing.UI.GUIHelper.Calendar.DateRange.TimeGranularity.Monthly;
			}

			SystemPreference numSections = SystemPreference.CalendarNumSections;
			string numSelected = dropListNumSelections.SelectedValue;
			numSections.Value = numSelected;
			// Convert.ToInt32 throws FormatException if the selected item's value is not an
			// integer.
			Page.Session["NumSections"] = Convert.ToInt32(numSelected);

			SystemPreference showWeekends = SystemPreference.CalendarShowWeekends;
			if (radioShowWeekendsYes.Checked) 
			{
				showWeekends.Value = "true";
				Page.Session["ShowWeekends"] = true;
			} 
			else 
			{
				showWeekends.Value = "false";
				Page.Session["ShowWeekends"] = false;
			}

			// Nothing is saved unless the listing-row value is valid; the four preferences are
			// saved by separate calls.
			if (errors.IsValid) 
			{
				BaseRepository.Save(listingRows);
				BaseRepository.Save(granularity);
				BaseRepository.Save(numSections);
				BaseRepository.Save(showWeekends);
				this.Message1.Text = "Preferences Saved.";
				this.Message1.Content = MessageArea.MessageType.Information;
			} 
			else  
			{
				// Each validation message goes on its own line.
				this.Message1.Text = errors.AllMessagesAsString("<br/>");
			}
		}
		#endregion
	}
}
