namespace Belveren.WTO.UI
{
	using System;
	using System.Collections;
	using System.Web.UI.WebControls;
	using Belveren.Platform.Web.Controls;
	using Belveren.WTO.Globalization;
	using Belveren.WTO.Model;
	using Belveren.WTO.Persistence;
	using Belveren.WTO.UI.UserControls;
	using Belveren.WTO.UI.Help;
	using Belveren.WTO.Util;
	using System.Collections.Specialized;using System;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.HtmlControls;
	using Belveren.Platform.Model;
	using HolidayCalendarModel = Belveren.WTO.Model.HolidayCalendar;

	/// <summary>
	/// Summary description for HolidayCalendar.
	/// </summary>
	public class HolidayCalendarPage : BasePage,IAuthenticate
	{

		public static string URL()
		{
			return "HolidayCalendar.aspx";
		}

		public static string URL(string id)
		{
			return URL() + "?id=" + id;
		}	

		protected System.Web.UI.WebControls.Label LblPageTitle;
		protected Belveren.WTO.UI.UserControls.MessageArea MsgError;
		protected System.Web.UI.WebControls.Label LblName;
		protected System.Web.UI.WebControls.Label LblMandatory1;
		protected System.Web.UI.WebControls.TextBox TbxName;
		protected System.Web.UI.WebControls.ListBox LbxHolidays;
		protected Belveren.Platform.Web.Controls.RiButton BtnSave;
		protected Belveren.Platform.Web.Controls.RiButton BtnEdit;
		protected Belveren.Platform.Web.Controls.RiButton BtnDelete;
		protected Belveren.Platform.Web.Controls.RiButton BtnCancel;
		protected System.Web.UI.WebControls.Label LblEnabled;
		protected System.Web.UI.WebControls.CheckBox CbxEnabled;
		protected System.Web.UI.WebControls.Label LblMandatoryCaption2;
		protected System.Web.UI.WebControls.Label LblHoliday;
		protected Belveren.Platform.Web.Controls.RiButton BtnAdd;
		protected System.Web.UI.WebControls.Literal LtPageTitle;
		protected Belveren.WTO.UI.UserControls.TopCap Topcap2;


		/// <summary>
		/// Authenticate runs first so a forbidden View redirects before any calendar is loaded or
		/// put in session.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			Authenticate();
			// Insert title here in c# aspx page
			SetTextInPage();
			AddHTMLHeaders();
			// if page is loaded during post back no need to do anything
			if(!Page.IsPostBack)
			{
                if (Session["LastPageName"] != null) 
                { 
                    string currentPage = System.Convert.ToString(Session["LastPageName"]);
                    // Both sides are lowered, so any earlier URL for this page matches whatever
                    // its case or query string. "holidaycalendarlist.aspx" does not contain
                    // "holidaycalendar.aspx", so coming from the list page keeps the session
                    // calendar.
                    if (currentPage.ToLower().IndexOf(URL().ToLower()) > -1 && Session["holidaycalendar"] != null && Session["fromAddHoliday"]==null)
						{
                        // A reload of this page, when the AddHoliday round trip did not set the
                        // flag, drops the in-progress calendar. IsAdd then starts a new one unless
                        // an id is given.
                        Session.Remove("holidaycalendar");
                        Session.Remove("LastPageName");
					}
				}
				if(IsAdd())
				{
					AddPopulatePage();
				}
				else
				{
					EditPopulatePage();
				}
				// The flag is cleared and this URL is recorded only after population, so the next
				// load can tell a plain reload from a return.
				Session["fromAddHoliday"] = null;
				Session["LastPageName"] = Page.Request.Url.ToString(); 
				string  holidayCalendarId,holidayId;				
				if(IsEditHolidayAndHolidayCalendar(out holidayCalendarId, out holidayId) == true)
				{
					// will redirect you to add holiday page.
					
					EditPopulatePage();
					EditHoliday(holidayId);
				}			
			}
		}

		// Holiday Calendar Help

		public override HelpContext.Id	HelpContext() 
		{
			return Belveren.WTO.UI.Help.HelpContext.Id.HolidayCalendar;
		}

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
			this.BtnAdd.Click +=new System.Web.UI.ImageClickEventHandler(this.BtnAdd_Click);
			this.BtnEdit.Click += new System.Web.UI.ImageClickEventHandler(this.BtnEdit_Click);
			this.BtnDelete.Click += new System.Web.UI.ImageClickEventHandler(this.BtnDelete_Click);
			this.BtnSave.Click += new System.Web.UI.ImageClickEventHandler(this.BtnSave_Click);
			this.BtnCancel.Click += new System.Web.UI.ImageClickEventHandler(this.BtnCancel_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		// If the query string has both holidaycalendarid and id then  we say that the page needs to redirect to
		// AddHoliday page for editing.

		private bool IsEditHolidayAndHolidayCalendar(out string holidayCalendarId, out string holidayId)
		{
			holidayCalendarId = holidayId = string.Empty;
			holidayCalendarId  = Request.QueryString["id"];
			holidayId = Request.QueryString["holiday_id"];

			ViewState["ID"] = holidayCalendarId;
			// Both ids must be non-null and non-empty; "?id=5&holiday_id=" does not count.
			return (!IsNull(holidayId) 
				&& !IsNull(holidayCalendarId)
				&& string.Empty != holidayId
				&& string.Empty != holidayCalendarId);			
		}
		/// <summary>
		/// Will check whether holidaycalendarid exists in Session or not.
		/// </summary>
		/// <returns></returns>
		private bool IsAdd()
		{
			ViewState["ID"] = Request.QueryString["id"];
			if (IsNull(ViewState["ID"]))
			{
				HolidayCalendarModel holidayCalendar = (HolidayCalendarModel)Session["holidaycalendar"];
				return IsNull(holidayCalendar);						
			}
			else
			{
				return IsNull(ViewState["ID"]);
			}
		}

		/// <summary>
		/// Will assign blank values to a holidays calendar Model instance. 
		/// Call this method when an add operation is needed.
		/// </summary>
		private void AddPopulatePage()
		{
			HolidayCalendarModel holidayCalendar = new HolidayCalendarModel();
			holidayCalendar.Name = string.Empty;
			holidayCalendar.Enabled = true;
			// IsCalendarNew makes RedirectIfCalendarNotExists skip the repository lookup for a
			// calendar that is not stored yet.
			holidayCalendar.IsCalendarNew = true;
			CbxEnabled.Enabled = true;
			// This must be in session before SetDataFromHolidayCalendar, because BindHolidays
			// reads the calendar from session.
			Session.Add("holidaycalendar", holidayCalendar);
			SetDataFromHolidayCalendar(holidayCalendar);
			if(holidayCalendar.Holidays.Length <= 0)
			{
                BtnDelete.Enabled = false;
                BtnEdit.Enabled = false;
			}
		}
		/// <summary>
		/// Sends the user to the list with IsError set when the session calendar is gone, or when a
		/// saved calendar no longer exists in the repository. Response.Redirect ends the request,
		/// so the caller's later lines do not run.
		/// </summary>
		private void RedirectIfCalendarNotExists(HolidayCalendarModel holidayCalendar)
		{
			bool error = false;
			if(holidayCalendar == null)
			{
				error = true;
			}
			else if(!holidayCalendar.IsCalendarNew)
			{
				HolidayCalendarModel holidayCalendarToCheck = HolidayCalendarRepository.FindById(holidayCalendar.Identity.ToString());
				error = (holidayCalendarToCheck == null) ? true : false;
			}

			if(error)
			{
				Session["IsError"] = true;
				Response.Redirect(HolidayCalendarList.URL());
			}
		}



		/// <summary>
		/// This method fills the drop down box with the holiday calendar name, the check box with the value of enabled  
		/// the holiday listbox with the holidays. The holidays in the listbox are sorted by dates.
		/// </summary>
		/// <param name="holidayCalendar">The holiday calendar object. This is in session or has been extracted from
		/// the backend. The entire page can be pouplated with the given instance of holiday calendar.</param>
		private void SetDataFromHolidayCalendar(HolidayCalendarModel holidayCalendar)
		{
			// Fill in the name and the CheckBox
			TbxName.Text = holidayCalendar.Name;
			CbxEnabled.Checked = holidayCalendar.Enabled;			
			RedirectIfCalendarNotExists(holidayCalendar);
			
			if(holidayCalendar.Holidays.Length <= 0)
			{
                BtnDelete.Enabled = false;
                BtnEdit.Enabled = false;
			}
			
			
			BindHolidays();
			
			
			// Restores the holiday remembered by Edit or Save over the default chosen in
			// BindHolidays.
			if(LbxHolidays.Items.FindByValue(holidayCalendar.SelectedHoliday) != null)			
			{
				// A single-selection ListBox throws when two items are selected, so the default
				// selection is cleared first.
				LbxHolidays.SelectedItem.Selected = false;
				LbxHolidays.Items.FindByValue(holidayCalendar.SelectedHoliday).Selected = true;
			}
		}

		/// <summary>
		/// The session calendar is preferred because it holds unsaved adds and deletes. The
		/// repository is read by the ViewState id only when the session is empty.
		/// </summary>
		private void BindHolidays()
        {
          	ListItem defaultHoliday =null;
			// Instead of using holidaycalendar from AppUtility, use the one from session
			// since it has the identities.
			HolidayCalendarModel holidayCalendarFromSession;

			if(! IsNull(Session["holidaycalendar"])) 
			{       // Get instance from Session
                    holidayCalendarFromSession = (HolidayCalendarModel) Session["holidaycalendar"];
					   
			} 
			else
			{       // Get id from ViewState and fetch instance from repository.
				String holidayCalendarId = Convert.ToString(ViewState["ID"]);
				holidayCalendarFromSession =  HolidayCalendarRepository.FindById( holidayCalendarId );
			}

            ArrayList arrayList;
            if (IsNull(holidayCalendarFromSession) || IsNull(holidayCalendarFromSession.Holidays) || holidayCalendarFromSession.Holidays.Length < 1)
            {
                arrayList = new ArrayList();
            }
            else
            {
                arrayList = new ArrayList();
	    
			HolidayCalendarDetails [] filteredHolidays = holidayCalendarFromSession.Holidays;

			Array.Sort(filteredHolidays,new HolidaySorter());

			ListItem x = null;
				
			// Convert to listitem.
			foreach(HolidayCalendarDetails holidayCalendar in filteredHolidays)
			{
				x = new ListItem();
				// The value is the holiday identity, which Edit and Delete use to find the holiday
				// again.
				x.Text = holidayCalendar.HolidayDate.ToString(UserDateFormat,System.Globalization.DateTimeFormatInfo.InvariantInfo) + " - " + holidayCalendar.Description;
				x.Value = holidayCalendar.Identity.ToString();
				arrayList.Add(x);
				if(defaultHoliday == null)
				{
					// The default is the first holiday in sorted order whose short date string
					// contains the current year past index 0. For example, "12/25/2024" has the
					// year at index 6.
					if(holidayCalendar.HolidayDate.ToShortDateString().IndexOf(DateTime.Today.Year.ToString()) > 0)
					{
						defaultHoliday = x;
					}
				}
			}
			// If no holiday falls in the current year, the last one in sorted order is selected.
			defaultHoliday = (defaultHoliday == null)? x : defaultHoliday;
            }
					
				
			// The list is cleared so that a rebind after a delete does not append duplicates.
			LbxHolidays.Items.Clear();
			// Hopefully this should not go into a try catch block. And should throw an error if
			// duplicate holiday entries are found. The logic to resolve this should be coded at
			// the backend.
			foreach(ListItem li in arrayList)
			{
				LbxHolidays.Items.Add(li);
				// Until the default item is added, IndexOf returns -1 and no item is selected. The
				// final value is the default's index.
				LbxHolidays.SelectedIndex=LbxHolidays.Items.IndexOf(defaultHoliday);
			}
		}
		/// <summary>
		/// This method tries to bring in a holiday calendar instance, if one doesnt exist it brings in
		/// an instance from the session otherwise errors out!!
		/// </summary>
		private void EditPopulatePage()
		{
			// Get ID from ViewState
			
			string holidayCalendarId = Convert.ToString(ViewState["ID"]);
			
			HolidayCalendarModel holidayCalendar;
			
			holidayCalendar =  HolidayCalendarRepository.FindById( holidayCalendarId );
			if(IsNull(holidayCalendar))
			{
				holidayCalendar = (HolidayCalendarModel) Session["holidaycalendar"];
			}
			
			if(! IsNull(holidayCalendar))
			{
				Session.Add("holidaycalendar", holidayCalendar );				
				SetDataFromHolidayCalendar(holidayCalendar);
			}
			else 
			{
                    Session["IsError"] = true;
                    Response.Redirect(HolidayCalendarList.URL());
			}
		}

		/// <summary>
		/// This method checks to see whether the holidayid is available or not. IF it is available it redirects to
		/// the add holiday page with the holidayid. If not it errors out.
		/// </summary>
		/// <param name="holidayId"></param>
		private void EditHoliday(string holidayId)
		{
			GlobalizationHelper helper = GetGlobalizationHelper();

			if(!IsNull(holidayId))
			{
				// Server.Transfer keeps the browser URL and ends the request.
				Server.Transfer(AddHoliday.URL(holidayId));
			}
			else
			{
				MsgError.Text = helper.GetValidationString("CanNotEdit");					
			}
			MsgError.Visible=true;
		}

		/// <summary>
		/// The holiday is removed only from the session copy. Identities are compared
		/// case-insensitively, and the loop stops at the first match.
		/// </summary>
		private void DeleteHoliday(string holidayId)
		{
			HolidayCalendarModel holidayCalendar = (HolidayCalendarModel) Session["holidaycalendar"];
			HolidayCalendarDetails [] tempCollection = holidayCalendar.Holidays;
			
			foreach(HolidayCalendarDetails holiday in tempCollection)
			{
				if(holiday.Identity.ToString().ToLower().Equals(holidayId.ToLower()))
				{
					holidayCalendar.HolidayList.Remove(holiday.Identity);					
					break;
				}
			}			
			
			Session["holidaycalendar"] = holidayCalendar;
			
			// Edit and Delete are disabled once the last holiday is gone and are not re-enabled
			// here.
			if(holidayCalendar.Holidays.Length <= 0)
			{
                BtnDelete.Enabled = false;
                BtnEdit.Enabled = false;
			}
			BindHolidays();
		}


		private void BtnAdd_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			GlobalizationHelper helper = GetGlobalizationHelper();
			HolidayCalendarModel holidayCalendar = (HolidayCalendarModel) Session["holidaycalendar"];
			RedirectIfCalendarNotExists(holidayCalendar);
			// The name and enabled state are copied into the session calendar so they survive the
			// trip to AddHoliday.
			holidayCalendar.Name = TbxName.Text;
			holidayCalendar.Enabled =CbxEnabled.Checked;
			if(LbxHolidays.Items.Count > 0)
			holidayCalendar.SelectedHoliday = string.Empty;
			if (!IsNull(holidayCalendar))
			{
				if (IsNull(holidayCalendar.Name) || holidayCalendar.Name == string.Empty)
				{
					holidayCalendar.Name = TbxName.Text;
					holidayCalendar.Enabled = CbxEnabled.Checked;
				}
			}
			// An empty name blocks navigation, although the other values have already been written
			// to session.
			if (TbxName.Text.Equals(string.Empty))
			{
				MsgError.Text = helper.GetValidationString("NameBeforAddingHoliday");
				MsgError.Visible = true;
			}
			else
			{
				RedirectIfCalendarNotExists(holidayCalendar);			
				Response.Redirect(AddHoliday.URL());
			}
		}

		/// <summary>
		///  Event  Hadlers
		/// </summary>
		private void BtnEdit_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			GlobalizationHelper helper = GetGlobalizationHelper();

			HolidayCalendarModel holidayCalendar = (HolidayCalendarModel) Session["holidaycalendar"];
			RedirectIfCalendarNotExists(holidayCalendar);
			holidayCalendar.Name = TbxName.Text;
			holidayCalendar.Enabled =CbxEnabled.Checked;

			if(LbxHolidays.Items.Count > 0)
			{
				// The selection is remembered so that it is selected again on return.
				holidayCalendar.SelectedHoliday= LbxHolidays.SelectedValue;
			}

		
			if(!IsNull(LbxHolidays.SelectedItem))
			{
				// Page Redirect
				RedirectIfCalendarNotExists(holidayCalendar);
			    Response.Redirect(AddHoliday.URL(this.LbxHolidays.SelectedItem.Value));
			}
			else
			{
				MsgError.Text = helper.GetValidationString("CanNotEdit");					
				MsgError.Visible=true;
			}
		}

		private void BtnSave_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{		
			// 1. Get object from Session			
			HolidayCalendarModel holidayCalendar = (HolidayCalendarModel) Session["holidaycalendar"];
			RedirectIfCalendarNotExists(holidayCalendar);
			// 2. Fill remaining details
			holidayCalendar.Name = TbxName.Text;
			holidayCalendar.Enabled =CbxEnabled.Checked;

			if(LbxHolidays.Items.Count > 0)
			{
				holidayCalendar.SelectedHoliday= LbxHolidays.SelectedValue;
			}
		
			// The repository validates the calendar. On failure the session copy is kept, so the
			// user can correct and save again.
			Belveren.Platform.Util.ValidationResult valResult = HolidayCalendarRepository.SaveHolidayCalendar(holidayCalendar);

			// 4. If it is valid then redirect to the holiday calendar list
			if(valResult.IsValid)
			{
				// The session calendar is cleared so that the next visit does not resume a saved
				// calendar.
				Session.Remove("holidaycalendar");
				Response.Redirect(HolidayCalendarList.URL());
			}
			else
			{
				// 4. Else Populate Message text andd show the label
				foreach(string m in valResult.Messages)
				{
					MsgError.Text = MsgError.Text + m + "<br>";
				}

				MsgError.Visible=true;
			}
		
		}

		private void BtnCancel_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			// Unsaved adds and deletes held only in session are discarded.
			Session.Remove("holidaycalendar");
			Response.Redirect(HolidayCalendarList.URL());
		}

		private void BtnDelete_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			// 1. Delete the holiday from the characteristic list.
			// 2. Currently do not save anything to the backend.
			// 3. Do the Binding once more to see that the proper indexes are reset.
			HolidayCalendarModel holidayCalendar = (HolidayCalendarModel) Session["holidaycalendar"];
			RedirectIfCalendarNotExists(holidayCalendar);

			GlobalizationHelper helper = GetGlobalizationHelper();
			if(!IsNull(LbxHolidays.SelectedItem))
			{
				DeleteHoliday(this.LbxHolidays.SelectedItem.Value);
			}
			else
			{
				MsgError.Text = helper.GetValidationString("CanNotDelete");					
				MsgError.Visible=true;
			}
		}

		public void Authenticate()
		{
			ArrayList forbiddenActions = GetForbiddenActions(Belveren.WTO.Util.Constants.ActionId.HolidayCalendar);
			if (forbiddenActions.Contains(Constants.ActionItemId.Change))
			{
				BtnEdit.Enabled = false;
			}
			if (forbiddenActions.Contains(Constants.ActionItemId.Remove))
			{
				BtnDelete.Enabled = false;
			}
			if (forbiddenActions.Contains(Constants.ActionItemId.Add))
			{
				BtnAdd.Enabled = false;
			}
			if(forbiddenActions.Contains(Constants.ActionItemId.View))
			{
				Response.Redirect(Forbidden.URL());
			}
        }

        #region Set Text In Page       
        private void SetTextInPage()
        {
            GlobalizationHelper helper = GetGlobalizationHelper();
            LblEnabled.Text = helper.GetUIString("LabelEnabled");
            LblName.Text = helper.GetUIString("LabelName");
            Topcap2.Title = helper.GetUIString("LabelHolidayCalendarTitle");
            // The title depends only on whether the "id" key is present, so "?id=" still shows the
            // edit title.
            if(Request.QueryString["id"] == null)          
            LblPageTitle.Text = helper.GetUIString("HolidayCalendarAdd");                       
            else
            LblPageTitle.Text = helper.GetUIString("HolidayCalendarEdit");                       
            LblMandatoryCaption2.Text = helper.GetUIString("LblMandatoryCaption");
            LblHoliday.Text = helper.GetUIString("LblHoliday");
        }
        #endregion
	}

}
