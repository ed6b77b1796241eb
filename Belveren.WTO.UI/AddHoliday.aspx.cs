/*
 * Drives the page that adds a holiday to, or edits a holiday in, the holiday calendar held in
 * Session["holidaycalendar"]. Add or edit mode comes from the holiday_id query value, which IsAdd
 * copies into ViewState. On the first request the page binds the icon list from the
 * images/holidays folder, sends users with no session calendar back to the calendar list, and
 * fills the form. On save it checks for a duplicate date and description, runs the description
 * size validation, changes the session calendar and redirects to the calendar page.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using eWorld.UI;
using Belveren.Platform.Model;
using Belveren.Platform.Util;
using Belveren.Platform.Web.Controls;
using Belveren.WTO.Globalization;
using Belveren.WTO.Model;
using static Belveren.WTO.Util.Constants;
using Belveren.WTO.Util;
using Belveren.WTO.Persistence;
using System.Net.Mail;
using log4net;

namespace Belveren.WTO.UI
{
	public class AddHoliday : BasePage, IAuthenticate
	{
        /// <summary>
        /// Prefix for icon image URLs; it points at the same folder that GetHolidayIcons lists, so
        /// a selected file name plus this prefix gives a valid image path.
        /// </summary>
        private const string HOLIDAY_LOCATION = "images/holidays/";
		protected System.Web.UI.WebControls.Label LblPageTitle;
        protected Belveren.WTO.UI.UserControls.MessageArea MsgError;

 
		protected System.Web.UI.WebControls.Label LblName;
		protected System.Web.UI.WebControls.Label LblMandatory1;
        protected Belveren.Platform.Web.Controls.RiButton BtnSave;
		protected System.Web.UI.WebControls.DropDownList DdlIcons;
		protected System.Web.UI.WebControls.Image Imgicon;
        protected Belveren.WTO.UI.UserControls.DatePicker HolidayDate;
		protected System.Web.UI.WebControls.Label LblIcon;
		protected System.Web.UI.WebControls.Label LblDescription;
        /// <summary>
        /// Holds the file name of the icon last chosen in the drop-down; it is set only when the
        /// selection changes.
        /// </summary>
        public string IconToDisplay = string.Empty;
		protected System.Web.UI.WebControls.Label LblMandatoryField;
        protected Belveren.Platform.Web.Controls.RiButton BtnCancel;
		protected System.Web.UI.WebControls.Label LblMandatoryCaption2;
        protected Belveren.WTO.UI.UserControls.TopCap Topcap2;
        protected System.Web.UI.WebControls.TextBox TbxDescription;

		public static string URL()
		{
			return "AddHoliday.aspx";


		}

		/// <summary>
		/// Builds the edit link, for example URL("42") gives "AddHoliday.aspx?holiday_id=42", which
		/// IsAdd later reads back.
		/// </summary>
		public static string URL(string id)
		{
			return string.Format("{0}?holiday_id={1}",URL(),id);
		}
        /// <summary>
        /// Copies the query value into ViewState while ViewState has none, so a non-empty id
        /// survives postbacks; when there is no holiday_id the stored value stays null and the page
        /// is in add mode.
        /// </summary>
        private bool IsAdd()
        {

            if (IsNull(ViewState["Holiday_ID"]))
            {
                ViewState["Holiday_ID"] = Request.QueryString["holiday_id"];
            }
            return IsNull(ViewState["Holiday_ID"]);
        }
        /// <summary>
        /// Sends the user to the calendar list with Session["IsError"] set when there is no session
        /// calendar, or when a calendar that is not new can no longer be found by its identity in
        /// the repository; new calendars skip that lookup.
        /// </summary>
        private void RedirectIfCalendarNotExists(Belveren.WTO.Model.HolidayCalendar holidayCalendar)
        {
            bool isRedirect = false;
            if (holidayCalendar == null)
            {
                isRedirect=true;
            }
            else if(! (holidayCalendar.IsCalendarNew))
            {
                Belveren.WTO.Model.HolidayCalendar obj = Belveren.WTO.Persistence.HolidayCalendarRepository.FindById(holidayCalendar.Identity.ToString());
                
                    isRedirect = (obj == null);
                
            }
            if (isRedirect)
            {
                Session["IsError"] = true;
                Response.Redirect(HolidayCalendarList.URL());
            }
        }
		
        /// <summary>
        /// SetTextInPage runs before the postback check, so IsAdd has already stored the id in
        /// ViewState when the first-load branch runs.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            this.Authenticate();
            this.SetTextInPage();
            this.AddHTMLHeaders();
            if (!Page.IsPostBack)
            {
                this.SetDateFormat();
                PopulateIconList();
                // Server.Transfer ends this page's processing, so the populate calls below run
                // only when a session calendar exists.
                CheckForHolidayCalendar();
                if (this.IsAdd())
                    AddPopulatePage();
                else
                    EditPopulatePage();
                Session["fromAddHoliday"] = true;
            }
            // Runs on every request, postbacks included, so a calendar removed while the form is
            // open is caught before any button handler runs.
            this.RedirectIfCalendarNotExists((Belveren.WTO.Model.HolidayCalendar)(Session["holidaycalendar"]));
        }
        public override Belveren.WTO.UI.Help.HelpContext.Id HelpContext()
        {
            return Belveren.WTO.UI.Help.HelpContext.Id.AddHoliday;
        }
        private void SetDateFormat()
        {
            this.HolidayDate.DateFormat = this.UserDateFormat;
        }

        public void PopulateIconList()
        {

            ArrayList alIconImages;
            alIconImages = GetHolidayIcons();
            DdlIcons.DataSource = alIconImages;
            this.DdlIcons.DataBind();
        }

        private void CheckForHolidayCalendar()
        {
            Belveren.WTO.Model.HolidayCalendar holCal = (Belveren.WTO.Model.HolidayCalendar)Session["holidaycalendar"];
            if (IsNull(holCal))
            {
                // This indicates that the user has directly entered for
                // AddHoliday.aspx without going through the others.
                Server.Transfer(HolidayCalendarList.URL());
            }
        }
        

        /// <summary>
        /// Returns bare file names in the order the directory lists them. A name is kept when
        /// ".gif", ".jpg" or ".jpeg" occurs after its first character, compared in lower case:
        /// "Easter.GIF" has ".gif" at index 6 and is kept, while a name that starts with ".gif" has
        /// index 0 and is skipped.
        /// </summary>
        public ArrayList GetHolidayIcons()
        {
            ArrayList alImages = new ArrayList();

            DirectoryInfo di = new DirectoryInfo(Server.MapPath("images/holidays"));
           
            foreach (FileSystemInfo file in di.GetFileSystemInfos())
            {
               

                if (file.Name.ToLower().IndexOf(".gif") > 0 || file.Name.ToLower().IndexOf(".jpg") > 0 || file.Name.ToLower().IndexOf(".jpeg") > 0)
                {
                    alImages.Add(file.Name);
                }
            }

            return alImages;

        }

  
        public void AddPopulatePage()
        {
			// Default preview for a new holiday; the drop-down selection is left as bound.
			Imgicon.ImageUrl = "images/holidays/BoxingDayGiftIcon.gif";
            GlobalizationHelper globalHelper = GetGlobalizationHelper();
            string st = Convert.ToString(ViewState["Holiday_ID"]);
            Belveren.WTO.Model.HolidayCalendar  holCal = (Belveren.WTO.Model.HolidayCalendar)Session["holidaycalendar"];
            if (!IsNull(holCal))
            {
                this.Topcap2.Title = globalHelper.GetUIString("LabelHolidayTitle") + " '" + holCal.Name + "'";
            }

		}

        /// <summary>
        /// Finds the holiday by a case-insensitive match of its identity against the stored id in
        /// the session calendar, and uses the repository only when there is no session calendar. If
        /// nothing matches, the form stays empty.
        /// </summary>
        public void EditPopulatePage()
        {
            PopulateIconList();

            GlobalizationHelper globalHelper = GetGlobalizationHelper();
            string id = Convert.ToString(ViewState["Holiday_ID"]);
            HolidayCalendarDetails holidayCalendarDetails = null;
            Belveren.WTO.Model.HolidayCalendar holCal = (Belveren.WTO.Model.HolidayCalendar)Session["holidaycalendar"];
            if (!IsNull(holCal))
            {
                this.Topcap2.Title = globalHelper.GetUIString("LabelHolidayTitle") + " '" + holCal.Name + "'";

                foreach (HolidayCalendarDetails holCalDetails in holCal.Holidays)
                {
                    if (holCalDetails.Identity.ToString().ToLower().Equals(id.ToLower()))
                    {
                        holidayCalendarDetails = holCalDetails;
                       break;
                    }
                }
            }
            else
            {
                holidayCalendarDetails = Belveren.WTO.Persistence.HolidayCalendarDetailsRepository.FindById(id);      
            }

            if (!IsNull(holidayCalendarDetails))
            {
                TbxDescription.Text = holidayCalendarDetails.Description;
                HolidayDate.SelectedDate = holidayCalendarDetails.HolidayDate;
                

                // Select the corresponding icon name in the list
                if (DdlIcons.Items.FindByValue(holidayCalendarDetails.IconName.ToString()) != null)
                {
                    // The list is bound from plain strings, so each item's text and value are the
                    // same file name; looking up by value and then selecting by text refer to the
                    // same item.
                    DdlIcons.Items.FindByText(holidayCalendarDetails.IconName.ToString()).Selected = true;
                }
                // Set the image url
                Imgicon.ImageUrl = HOLIDAY_LOCATION + holidayCalendarDetails.IconName;
                // Fixes the preview at 16 by 16 pixels, whatever the size of the file.
                Imgicon.Height = 16;
                Imgicon.Width = 16;

            }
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
            DdlIcons.SelectedIndexChanged += new System.EventHandler(this.DdlIcons_SelectedIndexChanged);
            BtnSave.Click += new System.Web.UI.ImageClickEventHandler(this.BtnSave_Click);
            BtnCancel.Click += new System.Web.UI.ImageClickEventHandler(this.BtnCancel_Click);
            this.Load += new System.EventHandler(this.Page_Load);

        }
        #endregion

        public void Authenticate()
        {
        }

        /// <summary>
        /// Runs on every request, and the title depends on IsAdd, which is why the id is read from
        /// the query string this early.
        /// </summary>
        private void SetTextInPage()
        {	
            GlobalizationHelper globalHelper = this.GetGlobalizationHelper();
            
            this.LblDescription.Text = globalHelper.GetUIString("LabelDescription");
            this.LblName.Text = globalHelper.GetUIString("LabelHolidayDate");

            // Set page title depending on Add/Edit
            if (IsAdd())
                this.LblPageTitle.Text = globalHelper.GetUIString("HolidayAdd");
            else
                this.LblPageTitle.Text = globalHelper.GetUIString("HolidayEdit");


            this.LblMandatoryCaption2.Text = globalHelper.GetUIString("LblMandatoryCaption");

            this.LblIcon.Text = globalHelper.GetUIString("LblIconName");
        }

        /// <summary>
        /// Refreshes the preview image from the chosen file name, using the same path and size as
        /// EditPopulatePage.
        /// </summary>
        private void DdlIcons_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            this.IconToDisplay = this.DdlIcons.SelectedValue;
            this.Imgicon.ImageUrl = HOLIDAY_LOCATION + this.IconToDisplay;            
            this.Imgicon.Height = 16;
            this.Imgicon.Width = 16;
        }

        /// <summary>
        /// Both branches read the calendar from the session and end in a redirect only after every
        /// check passes; a failed check shows MsgError and returns, leaving the form as entered.
        /// </summary>
        private void BtnSave_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            GlobalizationHelper globalHelper = GetGlobalizationHelper();


            if (this.IsAdd())
            {
                HolidayCalendarDetails dtls = new HolidayCalendarDetails();
                dtls.Description = this.TbxDescription.Text;
                dtls.HolidayDate = this.HolidayDate.SelectedDate;

                // SelectedItem is read only when the list has items; with no icon files the
                // holiday gets an empty icon name.
                if (this.DdlIcons.Items.Count > 0)
                {
                    dtls.IconName = this.DdlIcons.SelectedItem.Text;
                }
                else
                {
                    dtls.IconName = string.Empty;
                }

                Belveren.WTO.Model.HolidayCalendar holCal = (Belveren.WTO.Model.HolidayCalendar)Session["holidaycalendar"];
                string holidayCalendarId = holCal.Identity.ToString();

                // Rejects a new holiday whose date equals an existing one and whose description
                // matches it ignoring case. For example "New Year" against "new year" on the same
                // date is a duplicate; the descriptions are not trimmed here.
                foreach (HolidayCalendarDetails holCalDetails in holCal.Holidays)
                {
                    if (holCalDetails.HolidayDate.Equals(dtls.HolidayDate) && holCalDetails.Description.ToLower().Equals(dtls.Description.ToLower()))
                    {
                        this.MsgError.Text = string.Format(globalHelper.GetValidationString("DescriptionDuplicate"), dtls.Description); 
                        this.MsgError.Visible = true; 
                        return;
                    }
                }

                // Runs after the duplicate check; all messages are joined with <BR> so each shows
                // on its own line in the message area.
                Belveren.Platform.Util.ValidationResult result = dtls.DescriptionOfResonableSizeValidation();
                if (!result.IsValid)
                {
                    this.MsgError.Text = result.AllMessagesAsString("<BR>");
                    this.MsgError.Visible = true;
                    return;
                }

                // The holiday is added to the calendar object taken from the session, and that
                // object is stored back under the same key before leaving the page.
                holCal.AddHoliday(dtls);
                Session["holidaycalendar"] = holCal;
                        
                Response.Redirect(HolidayCalendarPage.URL());
            }
            else
            {
                Belveren.WTO.Model.HolidayCalendar holCal = (Belveren.WTO.Model.HolidayCalendar)Session["holidaycalendar"];
                HolidayCalendarDetails dtls = null;
                string id = Convert.ToString(ViewState["Holiday_ID"]);
                // With no stored id this branch does nothing and the page re-renders unchanged.
                if ((!(IsNull(id))) && (string.Empty != id))
                {
                    foreach (HolidayCalendarDetails holCalDetails in holCal.Holidays)
                    {
                        if (holCalDetails.Identity.ToString().ToLower().Equals(id.ToLower()))
                        {
                            dtls = holCalDetails;
                            break;
                        }
                    }
                    // Response.Redirect ends the request here, so dtls is never null below.
                    if (IsNull(dtls))
                    {
                        Response.Redirect(HolidayCalendarPage.URL());
                    }
                    // dtls is the object inside the session calendar, so this icon change applies
                    // to it at once, even if a later check returns.
                    if (this.DdlIcons.Items.Count > 0)
                    {
                        dtls.IconName = this.DdlIcons.SelectedItem.Text;
                    }
                    else
                    {
                        dtls.IconName = string.Empty;
                    }

                    // Edit duplicate rule: another holiday (different identity) on the chosen date
                    // whose trimmed, case-insensitive description equals the entered one. The
                    // holiday being edited is skipped, so saving it unchanged passes.
                    foreach (HolidayCalendarDetails holCalDetails in holCal.Holidays)
                    {
                        if (holCalDetails.HolidayDate.Equals(this.HolidayDate.SelectedDate))
                        {
                            if (!holCalDetails.Identity.ToString().Equals(dtls.Identity.ToString()))
                            {
                                if (holCalDetails.Description.Trim().ToLower().Equals(this.TbxDescription.Text.Trim().ToLower()))
                                {
                                    this.MsgError.Text = string.Format(globalHelper.GetValidationString("DescriptionDuplicate"), this.TbxDescription.Text);
                                    this.MsgError.Visible = true;
                                    return;
                                }
                            }
                        }
                    }

                    // The description and date are copied only after the duplicate check, so a
                    // rejected save leaves them as they were.
                    dtls.Description = this.TbxDescription.Text;
                    dtls.HolidayDate = this.HolidayDate.SelectedDate;

                    Belveren.Platform.Util.ValidationResult result = dtls.DescriptionOfResonableSizeValidation();
                    if (!result.IsValid)
                    {
                        this.MsgError.Text = result.AllMessagesAsString("<BR>");
                        this.MsgError.Visible = true;
                        return;
                    }

                    id = holCal.Identity.ToString();

                    Session["holidaycalendar"] = holCal;
                    
                    Response.Redirect(HolidayCalendarPage.URL());
                }
            }
        }
		
		/// <summary>
		/// Drops the stored id before moving back to the calendar page.
		/// </summary>
		private void BtnCancel_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
            this.ClearID();
			Server.Transfer(HolidayCalendarPage.URL());
		}
        private void ClearID()
        {
            this.ViewState.Remove("Holiday_ID");
        }


    }
}
