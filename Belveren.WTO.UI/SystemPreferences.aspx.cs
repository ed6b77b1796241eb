/*
 * Shows and saves the system-wide preferences: mail settings, date format, paging sizes, holiday
 * calendar, working hours, time-off resolution and tracking type, and week days off. Each request
 * first checks edit permission and restores the current tab. Only on the first request are labels
 * localized, drop-downs filled and the stored preferences copied into the controls. Drop-downs
 * must be filled before that copy, because it selects items by value. Save reads the stored
 * preferences, overwrites them from the controls, checks mandatory fields, then model validation,
 * and only then persists. Cancel reloads the stored values, discarding unsaved edits.
 */
using System;
using System.Data;
using eWorld.UI;
using System.Collections;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Web.UI.WebControls;
using Belveren.WTO.Globalization;
using Belveren.WTO.UI.Help;
using Belveren.WTO.Util;
using Belveren.WTO.Persistence;
using Belveren.WTO.Model;
using Belveren.WTO.UI.UserControls;
using Belveren.Platform.Util;
using Belveren.Platform.Model;
using Belveren.Platform.Persistence;
using Belveren.Platform.Web.Controls;

namespace Belveren.WTO.UI
{
	/// <summary>
	/// This is the page for editing the system preferences.
	/// </summary>
    public class SystemPreferencesPage : BasePage, IAuthenticate
	{
		protected System.Web.UI.WebControls.CheckBox CbxAllowPassword;
		protected eWorld.UI.MaskedTextBox txtGoAfter;
		protected eWorld.UI.MaskedTextBox txtURL;
		protected eWorld.UI.MaskedTextBox txtDefaultHours;
		protected eWorld.UI.MaskedTextBox txtMaxHours;
		protected System.Web.UI.WebControls.CheckBox CbxNotifications;
		protected Belveren.Platform.Web.Controls.RiButton cancelButton;
		protected System.Web.UI.WebControls.DropDownList DdlDateFormat;
		protected Belveren.Platform.Web.Controls.RiButton submitButton;
		protected Belveren.Platform.Web.Controls.RiButton btnSave;		
						
		protected System.Web.UI.WebControls.Label LblPageTitle;
						
		protected System.Web.UI.WebControls.Label LblMailServerType;
		protected System.Web.UI.WebControls.DropDownList DdlMailServerType;
		protected System.Web.UI.WebControls.Label LblETTMailAddress;
		protected System.Web.UI.WebControls.Label LblMailServer;
		protected System.Web.UI.WebControls.TextBox TbxETTMailAddress;
		protected System.Web.UI.WebControls.TextBox TbxMailServer;
		protected System.Web.UI.WebControls.TextBox TbxMailServerPort;
		protected System.Web.UI.WebControls.Label LblMailServerPort;
		protected System.Web.UI.WebControls.Label LblDateFormat;
		protected System.Web.UI.WebControls.Label LblRecordsPerPage;
		protected System.Web.UI.WebControls.Label LblHolidayCalendar;				
		protected System.Web.UI.WebControls.DropDownList DdlHolidayCalendar;		
		protected System.Web.UI.WebControls.Label lblInformation;
		/// <summary>
		/// Shows both validation errors and the success notice; btnSave_Click switches its Content
		/// type for the latter.
		/// </summary>
		protected Belveren.WTO.UI.UserControls.MessageArea MsgError;	
		protected System.Web.UI.WebControls.Label LblMandatoryCaption2;				
		protected System.Web.UI.WebControls.Label LblMandatory1;				
		protected System.Web.UI.WebControls.Literal LtPageTitle;				
		protected System.Web.UI.WebControls.Label CanChanged;
		protected System.Web.UI.WebControls.TextBox TbxItemsPerList;
		protected System.Web.UI.WebControls.TextBox TbxRecordsPerPage;
		
		protected System.Web.UI.WebControls.Label LblItemsPerList;
		protected System.Web.UI.WebControls.Label Label2;
		protected System.Web.UI.WebControls.Label Label3;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.Label Label4;
		protected System.Web.UI.WebControls.Label LblWorkingHours;
		protected System.Web.UI.WebControls.Label Label6;
		protected System.Web.UI.WebControls.TextBox TbxWorkingHours;
		protected System.Web.UI.WebControls.Label LblRequestResolution;		
		protected System.Web.UI.WebControls.Label Label8;
		protected System.Web.UI.WebControls.DropDownList DdlRequestResolution;
		protected System.Web.UI.WebControls.Label LblTrackingType;
		protected System.Web.UI.WebControls.DropDownList DdlTrackingType;		
		/// <summary>
		/// Holds the active tab name taken from the curTab request parameter, or from view state on
		/// later postbacks.
		/// </summary>
		protected System.Web.UI.WebControls.TextBox txtCurrentTab;
		protected Belveren.WTO.UI.UserControls.TopCap TopCap1;
		protected System.Web.UI.WebControls.Label LblWeekDays;
		protected Belveren.WTO.UI.UserControls.TopCap TopCap2;
		/// <summary>
		/// Edits the days off, exchanged with the model as a string of digits through
		/// SetSelectedDays and GetSelectedDays.
		/// </summary>
		protected Belveren.WTO.UI.UserControls.WeekDays WeekDaysControl;

		#region web form designer generated code
		/// <summary>
		/// The WeekDaysControl layout settings are applied on every request, not only the first.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			WeekDaysControl.RepeaterCoulmnsWidth = 3;
			WeekDaysControl.RepeaterDirection = System.Web.UI.WebControls.RepeatDirection.Horizontal;			
			// Runs before anything else. Response.Redirect with only a URL ends the response, so a
			// user without edit rights never reaches the loading code.
			Authenticate();
			AddHTMLHeaders();
			// A curTab parameter wins over the stored value. Saving it in ViewState keeps the tab
			// across postbacks that don't carry the parameter.
			if (Request.Params["curTab"] != null)
			{	
				ViewState["curTab"] = Request.Params["curTab"];
				txtCurrentTab.Text = Request.Params["curTab"];
			}
			else if(ViewState["curTab"] != null)
			{
				txtCurrentTab.Text = (String)ViewState["curTab"];
			}
			// Page_Load runs before the button click handlers. Reloading stored values on a
			// postback would overwrite the user's posted edits before btnSave_Click reads them.
			if(!Page.IsPostBack)
			{
				SetTextInPage();
				// Must come before LoadData, which selects drop-down items by their values.
				PopulateDropDowns();
				LoadData();
			}			
		}		
		///<summary>
		///This method is use to get the the help context for the current page.
		///</summary>	
		public override WTO.UI.Help.HelpContext.Id HelpContext()
		{			
			return  Belveren.WTO.UI.Help.HelpContext.Id.SystemPreferences;
		}
		/// <summary>
		/// This method populates all the drop down lists of the 
		/// system preferences screen.
		/// </summary>
		private void PopulateDropDowns()
		{		
			// Each Bind method fills one drop-down. BindRequestResolution and BindTrackingType add
			// items without clearing, so this is only called on the first request.
			BindDateFormats();
			BindHolidayCalendars();
			BindRequestResolution();
			BindTrackingType();
		}

		/// <summary>
		/// This method wires up the page events before the base initialisation.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnInit(EventArgs e)
		{			
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent attaches the button handlers and Page_Load before the base
			// initialisation runs.
			base.OnInit(e);			
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    			
			this.btnSave.Click += new System.Web.UI.ImageClickEventHandler(this.btnSave_Click);
			this.cancelButton.Click += new System.Web.UI.ImageClickEventHandler(this.cancelButton_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		/// <summary>
		/// Called from PopulateDropDown method
		/// This function will populate the date format dropdown.
		/// </summary>
		public void BindDateFormats()
		{
			// Each key returned by GetDateFormats is a format pattern. Its shown text is today's
			// date formatted with that pattern in the invariant culture, and its value is the
			// pattern itself. For example, a key "yyyy-MM-dd" shows today in that layout but posts
			// back "yyyy-MM-dd", which is what gets saved.
			DataTable formatTable = new DataTable();
			formatTable.Columns.Add("format");
			formatTable.Columns.Add("value");
			
			DataRow formatRow;
			foreach (string formats in GetDateFormats().Keys)
			{				
				formatRow			= formatTable.NewRow();
				formatRow["format"]	= System.DateTime.Today.ToString(formats.ToString(),CultureInfo.InvariantCulture);
				formatRow["value"]	= formats.ToString();
				formatTable.Rows.Add(formatRow);
			}			
			DdlDateFormat.DataSource		= formatTable;
			DdlDateFormat.DataTextField		= "format";
			DdlDateFormat.DataValueField	= "value";
						
			DdlDateFormat.DataBind();
		}
		/// <summary>
		/// Called from PopulateDropDown method
		/// This function will populate the holidaycalendar dropdown.
		/// </summary>
		private void BindHolidayCalendars()
		{
			// Only enabled calendars are offered. The list is cleared first so a repeat bind adds
			// no duplicates. Each value is the calendar identity as a string, matching the
			// HolidayCalendarId that LoadData selects.
			HolidayCalendar[] holidayCalendarList = HolidayCalendarRepository.FindByEnabled(true);
			DdlHolidayCalendar.Items.Clear();
			ListItem li;
			foreach (HolidayCalendar holidayCalendar in holidayCalendarList)
			{
				li = new ListItem();
				li.Text = holidayCalendar.Name;
				li.Value = holidayCalendar.Identity.ToString();
				DdlHolidayCalendar.Items.Add(li);
			}
		}
		private void BindRequestResolution()
		{
			// Text is the enum name with underscores turned into spaces, so
			// SINGLE_ENTRY_EVEN_HOURS shows as "SINGLE ENTRY EVEN HOURS". Value is its integer,
			// which btnSave_Click converts back with Convert.ToInt32.
			DdlRequestResolution.Items.Add(new ListItem(Constants.RequestResolution.SINGLE_ENTRY_EVEN_HOURS.ToString().Replace("_"," "),((int)Constants.RequestResolution.SINGLE_ENTRY_EVEN_HOURS).ToString()));
			DdlRequestResolution.Items.Add(new ListItem(Constants.RequestResolution.MULTIPLE_ENTRY_EVEN_HOURS.ToString().Replace("_", " "), ((int)Constants.RequestResolution.MULTIPLE_ENTRY_EVEN_HOURS).ToString()));
			DdlRequestResolution.Items.Add(new ListItem(Constants.RequestResolution.MULTIPLE_ENTRY_EXACT_TIME.ToString().Replace("_", " "), ((int)Constants.RequestResolution.MULTIPLE_ENTRY_EXACT_TIME).ToString()));
			DdlRequestResolution.Items.Add(new ListItem(Constants.RequestResolution.DAILY_ENTRY.ToString(), ((int)Constants.RequestResolution.DAILY_ENTRY).ToString()));
			// Requires one of the four members to have the integer value 0, since FindByValue
			// returns null when nothing matches.
			DdlRequestResolution.Items.FindByValue("0").Selected = true;
		}
		private void BindTrackingType()
		{
			// Values are the enum integers, read back in btnSave_Click and matched by LoadData
			// against the stored TimeOffTrackingType.
			DdlTrackingType.Items.Add(new ListItem(Constants.TrackingTimeOffType.ACCRUALS.ToString(),((int)Constants.TrackingTimeOffType.ACCRUALS).ToString()));
			DdlTrackingType.Items.Add(new ListItem(Constants.TrackingTimeOffType.USAGE.ToString(),((int)Constants.TrackingTimeOffType.USAGE).ToString()));
			// As with the resolution list, a member with value 0 must exist to be preselected.
			DdlTrackingType.Items.FindByValue("0").Selected = true;
		}

		/// <summary>
		/// This method returns the url of this page
		/// </summary>
		/// <returns>url</returns>
		public static string URL()
		{
			// A relative URL, resolved against the current page's folder.
			return "SystemPreferences.aspx";
		}

		/// <summary>
		/// This method loads all the data for the page into the respective controls
		/// </summary>
		public void LoadData()
		{
			// Copies the stored values into the controls. Numbers become their default ToString
			// text, so a HoursPerDay of 7.5 shows as "7.5" under a culture using a dot.
			Belveren.WTO.Model.SystemPreferences sysPref = SystemPreferencesRepository.GetCurrentPreferences();

			TbxETTMailAddress.Text				= sysPref.ETTMailAddress;
			TbxMailServer.Text					= sysPref.MailServer;
			TbxMailServerPort.Text				= sysPref.MailServerPort.ToString();
			// The stored format must be one of the patterns bound by BindDateFormats for the
			// selection to match.
			DdlDateFormat.SelectedValue			= sysPref.ETTDateFormat;	
			TbxRecordsPerPage.Text				= sysPref.RecordsPerPage.ToString();	
			TbxItemsPerList.Text				= sysPref.ItemsPerList.ToString();		
			DdlHolidayCalendar.SelectedValue	= sysPref.HolidayCalendarId;
			TbxWorkingHours.Text				= sysPref.HoursPerDay.ToString();
			// The default item picked by BindRequestResolution is deselected first. Otherwise two
			// items would be selected, which a DropDownList rejects when it renders.
			DdlRequestResolution.SelectedItem.Selected	= false;
			// The stored resolution must equal one of the item values, or FindByValue returns
			// null.
			DdlRequestResolution.Items.FindByValue(sysPref.TimeOffResolution.ToString()).Selected = true;	
			// Same deselect-then-select step as for the resolution list.
			DdlTrackingType.SelectedItem.Selected		= false;
			DdlTrackingType.Items.FindByValue(sysPref.TimeOffTrackingType.ToString()).Selected = true;
			WeekDaysControl.SetSelectedDays(sysPref.WeekDaysOffNumber.ToString());
		}
		
				
		/// <summary>
		/// This method checks the permission to edit the system preferences; 
		/// if we do not have the permission we will be redirected to the forbidden page
		/// </summary>
		public void Authenticate()
		{
			// The edit right is denied when SYSTEM_PREFERENCE_EDIT appears among the forbidden
			// items of the SYSTEM_PREFERENCE action.
			ArrayList forbidden = GetForbiddenActions(Constants.ActionId.SYSTEM_PREFERENCE);			
			if (forbidden.Contains(Constants.ActionItemId.SYSTEM_PREFERENCE_EDIT))
			{
				Response.Redirect(Forbidden.URL());
			}
		}
		
		/// <summary>
		/// This method goes through all mandatory fields to find the empty ones
		/// </summary>
		/// <returns>return a string contains all errors</returns>
		private string CheckMandatoryFields()
		{
			// Collects one localized message for each required text box that is blank after
			// trimming. The mail address, records per page, items per list and hours per day are
			// required, while the mail server and port are not. btnSave_Click treats any non-empty
			// result as failure.
			ValidationResult result = new ValidationResult();

			GlobalizationHelper helper = GetGlobalizationHelper();
			
			if (TbxETTMailAddress.Text.Trim().Equals(string.Empty))
			{
				result.AddMessages(new ValidationResult(helper.GetValidationString("WTOEmailIdNotEntered"), ValidationResult.ErrorCode.EMPTY_FIELD));
			}
			
			if (TbxRecordsPerPage.Text.Trim().Equals(string.Empty))
			{
				result.AddMessages(new ValidationResult(helper.GetValidationString("EmptyRecordsPerPage"), ValidationResult.ErrorCode.EMPTY_FIELD));
			}

			if (TbxItemsPerList.Text.Trim().Equals(string.Empty))
			{
				result.AddMessages(new ValidationResult(helper.GetValidationString("EmptyItemPerList"), ValidationResult.ErrorCode.EMPTY_FIELD));
			}
			if (TbxWorkingHours.Text.Trim().Equals(string.Empty))
			{
				result.AddMessages(new ValidationResult(helper.GetValidationString("EmptyHoursPerDay"), ValidationResult.ErrorCode.EMPTY_FIELD));
			}
			
			// Messages are joined with an HTML line break, so each shows on its own line in
			// MsgError.
			return result.AllMessagesAsString("<br>");
		}

		/// <summary>
		/// This method saves the current information.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnSave_Click(object sender, System.Web.UI.ImageClickEventArgs e) 
		{	
			// Clears any message left by an earlier save.
			MsgError.Text = string.Empty;		
			GlobalizationHelper helper = GetGlobalizationHelper();
			lblInformation.Visible = false;
			// Starts from the stored record, so properties this page never sets keep their saved
			// values.
			Belveren.WTO.Model.SystemPreferences systemPreferences = SystemPreferencesRepository.GetCurrentPreferences();

			// TimesheetTemplate and MailServerType are always written as 0, not read from any
			// control.
			systemPreferences.TimesheetTemplate		= 0;
			systemPreferences.ETTMailAddress		= TbxETTMailAddress.Text.Trim();				
			systemPreferences.MailServerType		= 0;
			systemPreferences.MailServer			= TbxMailServer.Text.Trim();
			systemPreferences.HolidayCalendarId		= DdlHolidayCalendar.SelectedValue;

			Regex regex		 = new Regex("^[0-9]+$");
			string sMessage	 = CheckMandatoryFields();
			
			// On a missing field nothing is saved, even though some properties were already
			// changed in memory.
			if(sMessage.Length > 0)
			{
				MsgError.Text = sMessage;
				return;
			}

			// A blank port becomes "0" and is written back into the box, so the user sees the
			// value used.
			TbxMailServerPort.Text = TbxMailServerPort.Text.Trim().Equals(string.Empty) ? "0" : TbxMailServerPort.Text.Trim();
			// The pattern accepts digits only. "25" becomes 25, while "25a" or "-5" is stored as
			// -1 and handed to Validate with everything else. A digit string beyond the Int32
			// range, such as 9999999999, makes Convert.ToInt32 throw OverflowException, which is
			// not caught here.
			if(regex.IsMatch(TbxMailServerPort.Text))
			{
				systemPreferences.MailServerPort = Convert.ToInt32(TbxMailServerPort.Text.Trim());
			}
			else
			{
				systemPreferences.MailServerPort = -1;
			}

			systemPreferences.ETTDateFormat = DdlDateFormat.SelectedValue;
			// Records per page and items per list follow the port's rule: all digits are
			// converted, and anything else becomes -1.
			if(!TbxRecordsPerPage.Text.Trim().Equals(string.Empty))
			{
				if(regex.IsMatch(TbxRecordsPerPage.Text.Trim()))
				{
					systemPreferences.RecordsPerPage = Convert.ToInt32(TbxRecordsPerPage.Text.Trim());
				}
				else
				{
					systemPreferences.RecordsPerPage = -1;
				}
			}

			if(!TbxItemsPerList.Text.Trim().Equals(string.Empty))
			{
				if(regex.IsMatch(TbxItemsPerList.Text.Trim()))
				{
					systemPreferences.ItemsPerList = Convert.ToInt32(TbxItemsPerList.Text.Trim());
				}
				else
				{
					systemPreferences.ItemsPerList = -1;
				}
			}

			if(!TbxWorkingHours.Text.Trim().Equals(string.Empty))
			{
				// Allow fractions
				try 
				{
					systemPreferences.HoursPerDay = Convert.ToDouble(TbxWorkingHours.Text.Trim());
				}
				catch
				{
					systemPreferences.HoursPerDay = -1;
				}
			}
			
			// The selected values are the enum integers written by the Bind methods, so they
			// always parse.
			systemPreferences.TimeOffResolution		= Convert.ToInt32(DdlRequestResolution.SelectedValue.ToString());
			systemPreferences.TimeOffTrackingType	= Convert.ToInt32(DdlTrackingType.SelectedValue.ToString());
			systemPreferences.WeekDaysOffNumber		= WeekDaysControl.GetSelectedDays();

			// Model-level rules run only after every field is set. On failure their messages are
			// shown and nothing is persisted.
			ValidationResult validationResult = systemPreferences.Validate();
			if(!validationResult.IsValid)
			{
				MsgError.Text = validationResult.AllMessagesAsString("<br>");
				return;
			}
			BaseRepository.Save(systemPreferences);

			// After a successful save, these copy the new tracking type and resolution into
			// TimeOffTrackingType and TORResolution, which this class uses without declaring.
			TimeOffTrackingType = systemPreferences.TimeOffTrackingType;
			TORResolution		= systemPreferences.TimeOffResolution;
			// The message area is switched to information style so the confirmation isn't shown as
			// an error.
			MsgError.Content = MessageArea.MessageType.Information;
			MsgError.Text = helper.GetUIString("LabelPreferenceInfo");
		}
		/// <summary>
		/// This method loads all text and messages for the the current user's preferred language.
		/// </summary>
		private void SetTextInPage()
		{
			// Each label gets the string for its resource key in the user's language. This runs
			// only on the first request.
			GlobalizationHelper gHelper=GetGlobalizationHelper();
			TopCap1.Title								= gHelper.GetUIString("LabelPreferences");
			TopCap2.Title								= gHelper.GetUIString("LblGeneralPreferences");
			lblInformation.Text							= gHelper.GetUIString("LabelPreferenceInfo");
			LblETTMailAddress.Text						= gHelper.GetUIString("LabelETTEmailAddress");
			LblMailServer.Text							= gHelper.GetUIString("LabelMailServer");
			LblMailServerPort.Text						= gHelper.GetUIString("LabelMailServerPort");
			LblMandatoryCaption2.Text					= gHelper.GetUIString("LblMandatoryCaption");
			LblHolidayCalendar.Text						= gHelper.GetUIString("LabelHolidayCalendar");			
			LblPageTitle.Text							= gHelper.GetUIString("TitleSystemPreferences");
			LblDateFormat.Text							= gHelper.GetUIString("LabelDateFormat");
			LblRecordsPerPage.Text						= gHelper.GetUIString("LabelRecordsPerPage");
			LblItemsPerList.Text						= gHelper.GetUIString("LabelItemsPerList");
			LblWorkingHours.Text						= gHelper.GetUIString("LblWorkingHours");
			LblRequestResolution.Text					= gHelper.GetUIString("LblRequestResolution");
			LblTrackingType.Text						= gHelper.GetUIString("LblTrackingTimeoff");
			LblWeekDays.Text							= gHelper.GetUIString("LblWeekDaysOff");
		}		
		
		/// <summary>
		/// LoadData reselects every drop-down and refills every box from storage, discarding edits.
		/// MsgError is left as it was.
		/// </summary>
		private void cancelButton_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			LoadData();
		}		
		
	}
}
