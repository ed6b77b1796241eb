/*
 * Shows a time-off balance as of a date picked in a calendar control. Page_Load checks access and
 * picks an employee id on every request. On the first load only, it sets the date format, defaults
 * the date to today, fills the labels and renders the report. A later date change clears the
 * status display's grid binding and renders again, so the shared display control and the title
 * follow the picked date.
 */
using System;
using System.Collections;
using ComponentArt.Web.UI;
using log4net;
using Belveren.Platform;
using Belveren.WTO.UI.UserControls;
using Belveren.WTO.Util;
using Belveren.WTO.Globalization;
using Belveren.WTO.UI;

namespace Belveren.WTO.UI
{
    public class MyTimeOffBalance : BasePage , IAuthenticate
    {
        protected System.Web.UI.WebControls.Panel Panel1;
        protected System.Web.UI.HtmlControls.HtmlGenericControl spnNoGroupAccess;
        protected System.Web.UI.WebControls.Label LblMyTimeOffHeader;
        protected System.Web.UI.WebControls.Label LblBalanceAsOf;
        protected Belveren.WTO.UI.UserControls.DatePicker CalSelectedDate;
        protected System.Web.UI.HtmlControls.HtmlGenericControl DivMenu;
        protected System.Web.UI.HtmlControls.HtmlGenericControl DivFooter;
        protected Belveren.WTO.UI.UserControls.TopCap TopCap1;
        protected System.Web.UI.WebControls.Literal LtPageTitle;
        protected Belveren.WTO.UI.UserControls.TimeOffStatusDisplay timeOffStatusDisplay;

        private string selectedEmployeeId = String.Empty;
        string pageHeader = String.Empty;

        private void Page_Load(object sender, System.EventArgs e)
        {
            // Authentication runs before any other work, so a user without access is redirected
            // before any controls or the report are touched.
            Authenticate();
            AddHTMLHeaders();
            DivMenu.Visible = true;
            DivFooter.Visible = true;
            GetGlobalizationHelper();

            // Only a missing parameter falls back to the user-name lookup. An empty
            // selectedEmployeeId value is still taken as given.
            if (Request.QueryString["selectedEmployeeId"] == null)
            {

                selectedEmployeeId = GetEmployeeIdFromUserName();

            }
            else
            {
                selectedEmployeeId = Request.QueryString["selectedEmployeeId"];

            }
            // This step is skipped on postbacks so the picked date is not reset to today. On a
            // postback, the DateChanged handler does the re-rendering.
            if (!IsPostBack)
            {
                SetDateFormat();
                CalSelectedDate.SelectedDate = DateTime.Today;
                SetTextInPage();
                DisplayReport();
            }
        }

        public override Belveren.WTO.UI.Help.HelpContext.Id HelpContext()
        {
            return WTO.UI.Help.HelpContext.Id.MyTimeOffBalance;
        }


        #region Web Form Designer generated code
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);

            // The handler is attached during init, so it is in place before the control raises
            // postback events.
            CalSelectedDate.DateChanged += new DateChangedDelegate(CalSelectedDate_DateChanged);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion
        private void CalSelectedDate_DateChanged(object sender, System.EventArgs e)
        {
            // The old binding is cleared first, so the grid rebinds to data for the new end date.
            timeOffStatusDisplay.ClearDataGridBinding();
            DisplayReport();
        }
 
        public static string URL()
        {
            return "MyTimeOffBalance.aspx";
        }

        private void DisplayReport()
        {
            GlobalizationHelper helper = GetGlobalizationHelper();

            // sets the varables used to query data			
            timeOffStatusDisplay.StartDate = DateTime.MinValue;
            // The range runs from DateTime.MinValue to the picked date, which has no lower bound,
            // so the balance counts everything up to that day. CurrentTimeOff is cleared before
            // rendering.
            timeOffStatusDisplay.EndDate = CalSelectedDate.SelectedDate;
            timeOffStatusDisplay.CurrentTimeOff = null;

            timeOffStatusDisplay.DisplayTimeOffStatus();

            pageHeader = helper.GetUIString("LblMyTimeOff");
            // The title joins the header, the as-of label and the calendar's Text with single
            // spaces. It uses Text rather than SelectedDate, so the date appears in the format the
            // picker shows.
            TopCap1.Title = pageHeader + " " + helper.GetUIString("LblBalanceAsOf") + " " + CalSelectedDate.Text;
        }

        private string GetTextboxValueAsString(System.Web.UI.WebControls.TextBox textBox)
        {
          string day = textBox.Text;
          // Input that is blank or only whitespace gives an empty string. Any other input comes
          // back trimmed.
          if (string.Empty == day.Trim())
              return String.Empty;
          
         return Convert.ToString(day.Trim());
          
        }

        private void SetDateFormat()
        {
            CalSelectedDate.DateFormat = this.UserDateFormat.ToString();
            CalSelectedDate.MaximumYearPeriod = 50;
        }

        private void SetTextInPage()
        {
            GlobalizationHelper helper = GetGlobalizationHelper();
            pageHeader = helper.GetUIString("LblMyTimeOff");
            LblMyTimeOffHeader.Text = pageHeader;

            LblBalanceAsOf.Text = helper.GetUIString("LblSelectDate");
        }

        public void Authenticate()
        {

            ArrayList forbiddenActions = GetForbiddenActions(Constants.ActionId.ViewMyTimeOffBalance);
            // Only DefaultItem in the forbidden list blocks the page. Any other forbidden item
            // lets it load.
            if (forbiddenActions.Contains(Constants.ActionItemId.DefaultItem))
                Response.Redirect(Forbidden.URL());
        }

    }
}
