/*
 * Code-behind for a popup page that adds, edits, views, submits, approves, rejects, withdraws or
 * deletes one time-off request, and in history mode lets a permitted user edit or act on a past
 * request. Page_Load authenticates first; on the first request it marks the request read, fills
 * the dropdowns, and picks which panels and buttons to show from the request's status, the user's
 * role and the user's permissions. Button handlers rebuild a TimeoffRequest from the controls
 * through GetTimeOffDetailsFromPage and validate it with ValidInputValues and CanApply. They then
 * hand it to the repository, send a notification, and close or move on through
 * SetBoolToCloseThisWindow. Hidden inputs mirror the loaded request so
 * CreateAndValidateCurrentTimeOff can rebuild it for the status display when edit controls are
 * hidden, and ViewState keeps the request id and the last selected employee across posts.
 */
namespace Belveren.WTO.UI
{
	using System;
	using System.Drawing;
	using System.Web;
	using System.Globalization;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Collections;
	using Belveren.WTO.Model;
	using Belveren.WTO.Persistence;
	using Belveren.WTO.Util;
	using Belveren.WTO.UI.UserControls;
	using Belveren.WTO.Globalization;
	using Belveren.WTO.DataExport;
    using System.Text;
    using Belveren.Platform;
	using Belveren.Platform.Util;
	using Belveren.WTO.UI.Helper;

	/// <summary>
	/// Class Name	: AddTimeOff
	/// Decription of the class		: This class provides the interface for viewing and updating the time off details for a particular date of a employee
	/// Modification Log (Modification No,Functionality modified and brief description of modification)
	/// ========================    =============     ====================
	///  Modification No			Date of modification	Change Description
	/// ========================    =============     ====================
	///	 ModNo: 1			        05-05-2005		   	Created History Popup Edit mode
	/// </summary>
	public class AddTimeOff : TimeOffBase
	{
        /// <summary>
        /// MsgError
        /// </summary>
        protected Belveren.WTO.UI.UserControls.MessageArea MsgError;

        /// <summary>
        /// Menu1
        /// </summary>
        protected Belveren.WTO.UI.UserControls.LogoMenu Menu1;

        /// <summary>
        /// timeOffStatusDisplay
        /// </summary>
        protected Belveren.WTO.UI.UserControls.TimeOffStatusDisplay timeOffStatusDisplay;

        /// <summary>
        /// TORNavigator1
        /// </summary>
        protected Belveren.WTO.UI.UserControls.TORNavigator TORNavigator1;

        /// <summary>
        /// Title in the HTML header
        /// </summary>
        protected Literal LtPageTitle;

        /// <summary>
        /// Panel To Attach Anhancers
        /// </summary>
        protected Panel PnlForToolTips;

        /// <summary>
        /// Top cap for the page
        /// </summary>
        protected CustomTopCap TopCap1;

        #region Page Controls

        /// <summary>
        /// LblPageTitle
        /// </summary>
        protected Label LblPageTitle;

        /// <summary>
        /// LblStartDate
        /// </summary>
        protected Label LblStartDate;

        /// <summary>
        /// LblEndDate
        /// </summary>
        protected Label LblEndDate;

        /// <summary>
        /// LblTimeOffType
        /// </summary>
        protected Label LblTimeOffType;

        /// <summary>
        /// LblEmployeeNameView
        /// </summary>
        protected Label LblEmployeeNameView;

        /// <summary>
        /// LblTimeOffStartDateView
        /// </summary>
        protected Label LblTimeOffStartDateView;

        /// <summary>
        /// LblTimeOffEndDateView
        /// </summary>
        protected Label LblTimeOffEndDateView;

        /// <summary>
        /// LblDurationView
        /// </summary>
        protected Label LblDurationView;

        /// <summary>
        /// LblTimeOffTypeView
        /// </summary>
        protected Label LblTimeOffTypeView;

        /// <summary>
        /// LblEmployeeNameValue
        /// </summary>
        protected Label LblEmployeeNameValue;

        /// <summary>
        /// LblStartDateValue
        /// </summary>
        protected Label LblStartDateValue;

        /// <summary>
        /// LblEndDateValue
        /// </summary>
        protected Label LblEndDateValue;

        /// <summary>
        /// LblDurationValue
        /// </summary>
        protected Label LblDurationValue;

        /// <summary>
        /// LblTimeOffTypeValue
        /// </summary>
        protected Label LblTimeOffTypeValue;

        /// <summary>
        /// LblCommentsView
        /// </summary>
        protected Label LblCommentsView;

        /// <summary>
        /// LblCommentsValue
        /// </summary>
        protected Label LblCommentsValue;

        /// <summary>
        /// LblNote
        /// </summary>
        protected Label LblNote;

        /// <summary>
        /// LblApprovedDate
        /// </summary>
        protected Label LblApprovedDate;

        /// <summary>
        /// LblApproverName
        /// </summary>
        protected Label LblApproverName;

        /// <summary>
        /// LblApproverComment
        /// </summary>
        protected Label LblApproverComment;

        /// <summary>
        /// LblApprovedDateValue
        /// </summary>
        protected Label LblApprovedDateValue;

        /// <summary>
        /// LblApproverNameValue
        /// </summary>
        protected Label LblApproverNameValue;

        /// <summary>
        /// LblApproverCommentsValue
        /// </summary>
        protected Label LblApproverCommentsValue;

        /// <summary>
        /// LblApproverComments
        /// </summary>
        protected Label LblApproverComments;

        /// <summary>
        /// LblOnceSaved
        /// </summary>
        protected Label LblOnceSaved;

        /// <summary>
        /// LblEmployeeName
        /// </summary>
        protected Label LblEmployeeName;

        /// <summary>
        /// LblHistoryEmployeeName
        /// </summary>
        protected Label LblHistoryEmployeeName;

        /// <summary>
        /// LblHistoryStatus
        /// </summary>
        protected Label LblHistoryStatus;

        /// <summary>
        /// LblActionDate
        /// </summary>
        protected Label LblActionDate;

        /// <summary>
        /// LblApprovalComments
        /// </summary>
        protected Label LblApprovalComments;

        /// <summary>
        /// LblNoDetails
        /// </summary>
        protected Label LblNoDetails;

        /// <summary>
        /// LblTimeoffApprovalHistory
        /// </summary>
        protected Label LblTimeoffApprovalHistory;

        /// <summary>
        /// LblUpdateStatus
        /// </summary>
        protected Label LblUpdateStatus;

        /// <summary>
        /// LblStartDayResolution
        /// </summary>
        protected Label LblStartDayResolution;

        /// <summary>
        /// LblEndDayResolution
        /// </summary>
        protected Label LblEndDayResolution;

        /// <summary>
        /// LblStartDayDuration
        /// </summary>
        protected Label LblStartDayDuration;

        /// <summary>
        /// LblEndDayDuration
        /// </summary>
        protected Label LblEndDayDuration;

        /// <summary>
        /// LblHrsTextStart
        /// </summary>
        protected Label LblHrsTextStart;

        /// <summary>
        /// LblHrsTextEnd
        /// </summary>
        protected Label LblHrsTextEnd;

        /// <summary>
        /// ClndrTimeOffStartDate
        /// </summary>
        protected Belveren.WTO.UI.UserControls.DatePicker ClndrTimeOffStartDate;

        /// <summary>
        /// ClndrTimeOffEndDate
        /// </summary>
        protected Belveren.WTO.UI.UserControls.DatePicker ClndrTimeOffEndDate;

        /// <summary>
        /// DdlTimeOffType
        /// </summary>
        protected DropDownList DdlTimeOffType;

        /// <summary>
        /// DdlEmployeeName
        /// </summary>
        protected DropDownList DdlEmployeeName;

        /// <summary>
        /// DdlDaysStart
        /// </summary>
        protected DropDownList DdlDaysStart;

        /// <summary>
        /// DdlDaysEnd
        /// </summary>
        protected DropDownList DdlDaysEnd;

        /// <summary>
        /// DdlTORResolutionStart
        /// </summary>
        protected DropDownList DdlTORResolutionStart;

        /// <summary>
        /// DdlTORResolutionEnd
        /// </summary>
        protected DropDownList DdlTORResolutionEnd;

        #region Buttons

        /// <summary>
        /// Done In History Edit Mode
        /// </summary>
        protected HtmlGenericControl DivEditTimeOffRequest;

        /// <summary>
        /// Done In History Edit Mode
        /// </summary>
        protected HtmlGenericControl DivViewTimeOffRequest;

        /// <summary>
        /// DivEditButtons
        /// </summary>
        protected HtmlGenericControl DivEditButtons;

        /// <summary>
        /// Done In History Edit Mode
        /// </summary>
        protected HtmlGenericControl DivApprovalComments;

        /// <summary>
        /// Done In History Edit Mode
        /// </summary>
        protected HtmlGenericControl DivApproverCommentsReadOnly;

        /// <summary>
        /// Done In History Edit Mode
        /// </summary>
        protected HtmlGenericControl DivWithDrawButtons;

        /// <summary>
        /// Done In History Edit Mode
        /// </summary>
        protected HtmlGenericControl DivApproveButtons;

        /// <summary>
        /// Done In History Edit Mode
        /// </summary>
        protected HtmlGenericControl DivTimeOffHistory;

        /// <summary>
        /// DivUpdateStatus
        /// </summary>
        protected HtmlGenericControl DivUpdateStatus;

        /// <summary>
        /// Done In History Edit Mode
        /// </summary>
        protected HtmlGenericControl DivHistoricalTimeoffButtons;

        /// <summary>
        /// Used to Save the Time Off Request
        /// </summary>
        protected Belveren.Platform.Web.Controls.RiButton BtnSave;

        /// <summary>
        /// Used to Submit the Time Off Request
        /// </summary>
        protected Belveren.Platform.Web.Controls.RiButton BtnSubmit;

        /// <summary>
        /// Used to UnSubmit the Time Off Request
        /// </summary>
        protected Belveren.Platform.Web.Controls.RiButton BtnUnSubmit;

        /// <summary>
        /// Used to Delete the Time Off Request
        /// </summary>
        protected Belveren.Platform.Web.Controls.RiButton BtnDelete;

        /// <summary>
        /// Used to Approve the Time Off Request
        /// </summary>
        protected Belveren.Platform.Web.Controls.RiButton BtnApprove;

        /// <summary>
        /// Used to Reject the Time Off Request
        /// </summary>
        protected Belveren.Platform.Web.Controls.RiButton BtnReject;

        /// <summary>
        /// Used to Withdraw the Approved Time Off Request
        /// </summary>
        protected Belveren.Platform.Web.Controls.RiButton BtnWithDraw;

        /// <summary>
        /// BtnReSubmit
        /// </summary>
        protected Belveren.Platform.Web.Controls.RiButton BtnReSubmit;

        /// <summary>
        /// Btn Show Balance On Add
        /// </summary>
        protected Belveren.Platform.Web.Controls.RiButton BtnShowBalance;

        /// <summary>
        /// Btn Show Balance On approve
        /// </summary>
        protected Belveren.Platform.Web.Controls.RiButton BtnShowBalanceApprove;

        /// <summary>
        /// Btn Show Balance On Withdraw
        /// </summary>
        protected Belveren.Platform.Web.Controls.RiButton BtnShowBalanceWithdraw;

        /// <summary>
        /// BtnCloseApprove
        /// </summary>
        protected Belveren.Platform.Web.Controls.RiButton BtnCloseApprove;

        /// <summary>
        /// BtnClose
        /// </summary>
        protected Belveren.Platform.Web.Controls.RiButton BtnClose;

        /// <summary>
        /// BtnCloseWithDraw
        /// </summary>
        protected Belveren.Platform.Web.Controls.RiButton BtnCloseWithDraw;
        #endregion

        #region Done in History Edit Mode

        /// <summary>
        /// BtnHisEditApprove
        /// </summary>
        protected Belveren.Platform.Web.Controls.RiButton BtnHisEditApprove;

        /// <summary>
        /// BtnHisEditReject
        /// </summary>
        protected Belveren.Platform.Web.Controls.RiButton BtnHisEditReject;

        /// <summary>
        /// BtnHisEditSave
        /// </summary>
        protected Belveren.Platform.Web.Controls.RiButton BtnHisEditSave;
        #endregion

        #region Print Button
        /// <summary>
        /// BtnPrint
        /// </summary>
        protected Belveren.Platform.Web.Controls.RiButton BtnPrint;
        #endregion

        #region Done in Refresh
        /// <summary>
        /// BtnRefresh
        /// </summary>
        protected Belveren.Platform.Web.Controls.RiButton BtnRefresh;
        #endregion

        #region Done in History Edit Mode
        /// <summary>
        /// BtnHisEdit
        /// </summary>
        protected Belveren.Platform.Web.Controls.RiButton BtnHisEdit;

        /// <summary>
        /// BtnHisEditClose
        /// </summary>
        protected Belveren.Platform.Web.Controls.RiButton BtnHisEditClose;
        #endregion

        /// <summary>
        /// TbxStartDayHours
        /// </summary>
        protected TextBox TbxStartDayHours;

        /// <summary>
        /// TbxEndDayHours
        /// </summary>
        protected TextBox TbxEndDayHours;

        /// <summary>
        /// TbxApproverComments
        /// </summary>
        protected TextBox TbxApproverComments;

        /// <summary>
        /// Used to Close the Window
        /// </summary>
        protected System.Web.UI.WebControls.TextBox hdnClose;

        /// <summary>
        /// TbxNote
        /// </summary>
        protected System.Web.UI.WebControls.TextBox TbxNote;

        /// <summary>
        /// HdUserId
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlInputHidden HdUserId;

        /// <summary>
        /// hdEndDate
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlInputHidden hdEndDate;

        /// <summary>
        /// hdTimeOffId
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlInputHidden hdTimeOffId;

        /// <summary>
        /// hdTimeOffStatus
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlInputHidden hdTimeOffStatus;

        /// <summary>
        /// hdTimeOffType
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlInputHidden hdTimeOffType;

        /// <summary>
        /// hdStartDate
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlInputHidden hdStartDate;

        /// <summary>
        /// hdStartDateFullDayOff
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlInputHidden hdStartDateFullDayOff;

        /// <summary>
        /// hdEndDateFullDayOff
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlInputHidden hdEndDateFullDayOff;

        /// <summary>
        /// HdStartDayResolution
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlInputHidden HdStartDayResolution;

        /// <summary>
        /// HdStartDayDuration
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlInputHidden HdStartDayDuration;

        /// <summary>
        /// HdEndDayResolution
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlInputHidden HdEndDayResolution;

        /// <summary>
        /// HdEndDayDuration
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlInputHidden HdEndDayDuration;

        /// <summary>
        /// hdRefreshParent
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlInputHidden hdRefreshParent;

        /// <summary>
        /// HdnRefresh
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlInputHidden HdnRefresh;

        #region Done in History Edit Mode
        /// <summary>
        /// ImgHisSepApprove
        /// </summary>
        protected System.Web.UI.WebControls.Image ImgHisSepApprove;

        /// <summary>
        /// ImgHisSepReject
        /// </summary>
        protected System.Web.UI.WebControls.Image ImgHisSepReject;

        /// <summary>
        /// ImgHisSepSaveOrEdit
        /// </summary>
        protected System.Web.UI.WebControls.Image ImgHisSepSaveOrEdit;

        /// <summary>
        /// ImgHisSepCancel
        /// </summary>
        protected System.Web.UI.WebControls.Image ImgHisSepCancel;
        #endregion

        /// <summary>
        /// ImgSepSave
        /// </summary>
        protected System.Web.UI.WebControls.Image ImgSepSave;

        /// <summary>
        /// ImgSepDelete
        /// </summary>
        protected System.Web.UI.WebControls.Image ImgSepDelete;

        /// <summary>
        /// ImgSepSubmit
        /// </summary>
        protected System.Web.UI.WebControls.Image ImgSepSubmit;

        /// <summary>
        /// ImgSepApprove
        /// </summary>
        protected System.Web.UI.WebControls.Image ImgSepApprove;

        /// <summary>
        /// ImgSepReject
        /// </summary>
        protected System.Web.UI.WebControls.Image ImgSepReject;

        /// <summary>
        /// ImgSepWithdraw
        /// </summary>
        protected System.Web.UI.WebControls.Image ImgSepWithdraw;

        /// <summary>
        /// ImgSepForHoursBox1
        /// </summary>
        protected System.Web.UI.WebControls.Image ImgSepForHoursBox1;

        /// <summary>
        /// ImgSepForHoursBox
        /// </summary>
        protected System.Web.UI.WebControls.Image ImgSepForHoursBox;

        /// <summary>
        /// Image1
        /// </summary>
        protected System.Web.UI.WebControls.Image Image1;

        /// <summary>
        /// Image2
        /// </summary>
        protected System.Web.UI.WebControls.Image Image2;

        /// <summary>
        /// Image3
        /// </summary>
        protected System.Web.UI.WebControls.Image Image3;

        /// <summary>
        /// Image4
        /// </summary>
        protected System.Web.UI.WebControls.Image Image4;

        /// <summary>
        /// Image5
        /// </summary>
        protected System.Web.UI.WebControls.Image Image5;

        /// <summary>
        /// Image6
        /// </summary>
        protected System.Web.UI.WebControls.Image Image6;

        /// <summary>
        /// Image7
        /// </summary>
        protected System.Web.UI.WebControls.Image Image7;

        /// <summary>
        /// Image8
        /// </summary>
        protected System.Web.UI.WebControls.Image Image8;

        /// <summary>
        /// History Datagrid
        /// </summary>
        protected System.Web.UI.WebControls.DataGrid dgrApproverDetails;

        /// <summary>
        /// UI report for the Time off request 
        /// </summary>
        protected System.Web.UI.WebControls.DataGrid dgReport;

        /// <summary>
        /// DivStartDayHours
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlGenericControl DivStartDayHours;

        /// <summary>
        /// DivEndDayHours
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlGenericControl DivEndDayHours;

        /// <summary>
        /// HdStartDayHoursStatus
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlInputHidden HdStartDayHoursStatus;

        /// <summary>
        /// HdEndDayHoursStatus
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlInputHidden HdEndDayHoursStatus; 

        /// <summary>
        /// Calculated Duration
        /// </summary>
        private double calculatedDuration;

        #endregion

        // Done In History Edit Mode to Show the Newly created TOR
        /// <summary>
        /// To get the Hyper link for this page
        /// </summary>
        /// <returns></returns>
        public static string URL()
        {
            // Every overload below builds on this relative page name, so renaming the page means
            // changing only this string.
            return "AddTimeOff.aspx";
        }

        /// <summary>
        /// To get the Hyper link for this page
        /// </summary>
        /// <param name="id">TOR Id</param>
        /// <returns></returns>
        public static string URL(string id)
        {
            return string.Format(URL() + "?id={0}", id);
        }

        /// <summary>
        /// To get the Hyper link for this page
        /// </summary>
        /// <param name="id">TOR Id</param>
        /// <param name="modeString">SelectedMode</param>
        /// <returns></returns>
        public static string URL(string id, string modeString)
        {
            return string.Format(URL() + "?id={0}&mode={1}", id, modeString);
        }

        /// <summary>
        /// To get the Hyper link for this page
        /// </summary>
        /// <param name="id">TOR Id</param>
        /// <param name="parentRefresh">Refresh Parent</param>
        /// <param name="modeString">SelectedMode</param>
        /// <returns></returns>
        public static string URL(string id, string parentRefresh, string modeString)
        {
            // For example URL("7", "true", "edit") yields
            // AddTimeOff.aspx?id=7&parentRefresh=true&mode=edit; the values are inserted as given,
            // and GetRefreshFlag treats the mere presence of parentRefresh as a request to refresh
            // the opener.
            return string.Format(URL() + "?id={0}&parentRefresh={1}&mode={2}", id, parentRefresh, modeString);
        }

        /// <summary>
        /// To get the Hyper link for this page
        /// </summary>
        /// <param name="id">TOR Id</param>
        /// <param name="parentRefresh">Refresh Parent</param>
        /// <param name="modeString">SelectedMode</param>
        /// <param name="showNavigator"></param>
        /// <returns></returns>
        public static string URL(string id, string parentRefresh, string modeString, string showNavigator)
        {
            // Page_Load keeps TORNavigator1 visible whenever the showNavigator key is present,
            // whatever its value, or when a requestedFrom value was supplied.
            return string.Format(URL() + "?id={0}&parentRefresh={1}&mode={2}&showNavigator={3}", id, parentRefresh, modeString, showNavigator);
        }

		/// <summary>
		/// Class Name	: AddTimeOff
		/// Method Name : Page_Load
		/// Description of the method			: This method will calls all the functions to be executed during the Page Loading.
		/// <param name="sender"> sender </param>
		/// <param name="e"> e </param>
		/// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            // Authenticate runs before anything else because it may redirect to the forbidden
            // page, which ends this request; it also sets which history buttons are enabled.
            Authenticate();
            // Localised label text is applied on every request, posts included, before any
            // populate step runs.
            SetTextInPage();

            AddHTMLHeaders();
            // Everything in this block runs once per popup load; on posts the controls keep their
            // state through view state, and only the close-button script and the hours spans are
            // re-applied below.
            if (!IsPostBack)
            {
                // The unsubmit button's click is routed to the client function DisableAndSubmit
                // with the button's client id; BtnUnSubmit_Click also disables the button on the
                // server.
                BtnUnSubmit.Attributes.Add("onClick", "DisableAndSubmit('" + BtnUnSubmit.ClientID + "')");

                string startDateTxtBox = ClndrTimeOffStartDate.Controls[0].ClientID;
                string endDateTxtBox = ClndrTimeOffEndDate.Text;
                RegisterJavascriptToCloseButtons();
                RegisterScriptToRestrictNoteLength();
                RegisterScriptToResolutionDropDowns();
                BtnUnSubmit.Enabled = true;
                // UpDatePendingFlag returns false only when an Id was given but no request exists;
                // the close script is then already registered and the form is not populated at
                // all.
                if (UpDatePendingFlag())
                {
                    SetDateFormat();
                    // IsAValidRedirect sends a request without any query string back to the
                    // calendar before PopulateAll tries to read one.
                    IsAValidRedirect();
                    PopulateAll();
                    GetPreviousPageDetails();
                    // The navigator stays visible when either showNavigator is present or the page
                    // knows where it was opened from; SetBoolToCloseThisWindow later uses this
                    // visibility to choose between closing the popup and moving to another
                    // request.
                    if (Request.QueryString["showNavigator"] == null && pageRequestedFrom.Equals(string.Empty))
                    {
                        TORNavigator1.Visible = false;
                    }
                }
                // The mode is stored fresh on each first load so a value from an earlier popup
                // does not carry into this one; when the query has no mode, the session key stays
                // removed.
                Session.Remove("SelectedMode");
                if (Request.QueryString["mode"] != null)
                {
                    Session["SelectedMode"] = Request.QueryString["mode"].Trim();
                }
            }
            // These two run on every request, posts included: the refresh hook is re-added while
            // TopCap1 reports a refresh, and the hours spans take their visibility from the hidden
            // status fields that come back with each post.
            ReRegisterJavascriptToCloseButtons();
            RestoreHoursTxtBoxVisibility();
        }

        /// <summary>
        /// RegisterJavascriptToHoursInout
        /// </summary>
        private void RegisterJavascriptToHoursInout()
        {
            TbxStartDayHours.Attributes.Add("OnKeyPress", "return CheckNumeric();");
            TbxEndDayHours.Attributes.Add("OnKeyPress", "return CheckNumeric();");
        }

        /// <summary>
        /// GetPreviousPageDetails
        /// </summary>
        private void GetPreviousPageDetails()
        {
            // The field is overwritten only when the key exists, so an absent key leaves it empty;
            // ASP.NET query-string lookup ignores key case.
            if (Request.QueryString["requestedFrom"] != null)
            {
                pageRequestedFrom = Request.QueryString["requestedFrom"];
            }
        }

        /// <summary>
        /// Register The Script To Restrict Note Length
        /// </summary>
        private void RegisterScriptToRestrictNoteLength()
        {
            // Both the note and the approver comments are capped at 250 characters by the client
            // function RestrictEntry, hooked to key presses and to change events so text changed
            // without a key press goes through the same call.
            TbxNote.Attributes.Add("onkeypress", "RestrictEntry('TbxNote',250);");
            TbxNote.Attributes.Add("onChange", "RestrictEntry('TbxNote',250);");
            TbxApproverComments.Attributes.Add("onkeypress", "RestrictEntry('TbxApproverComments',250);");
            TbxApproverComments.Attributes.Add("onChange", "RestrictEntry('TbxApproverComments',250);");
        }

        /// <summary>
        /// RegisterScriptToResolutionDropDowns
        /// </summary>
        private void RegisterScriptToResolutionDropDowns()
        {
            // Each resolution list calls the client SetVisibility with the Hours resolution value
            // and the ids of the list, the matching hours span and the hours status hidden field;
            // GetTimeOffDetailsFromPage and RestoreHoursTxtBoxVisibility later read that hidden
            // field.
            this.DdlTORResolutionEnd.Attributes.Add("onChange", "SetVisibility(" +
                ((int)Constants.TORResolution.Hours).ToString() + ","
                + this.DdlTORResolutionEnd.ID + ","
                + this.DivEndDayHours.ID + ","
                + this.HdEndDayHoursStatus.ClientID + ");");

            this.DdlTORResolutionStart.Attributes.Add("onChange", "SetVisibility(" +
                ((int)Constants.TORResolution.Hours).ToString() + ","
                + this.DdlTORResolutionStart.ID + ","
                + this.DivStartDayHours.ID + ","
                + this.HdStartDayHoursStatus.ClientID + ");");
        }

        /// <summary>
        /// IsAValidRedirect
        /// </summary>
        private void IsAValidRedirect()
        {
            // A request with no query string at all names neither a date to add on nor a request
            // to open, so the user is sent to the calendar with id "0".
            if (Request.QueryString.Count <= 0)
            {
                int timeOffRequestId = 0;
                Response.Redirect(Calendar.URL(timeOffRequestId.ToString().Trim()));
            }
        }

        /// <summary>
        /// RegisterJavascriptToCloseButtons
        /// </summary>
        private void RegisterJavascriptToCloseButtons()
        {
            //defect id 10860
            string needRefreshString = GetRefreshFlag().ToString().ToLower();
            // The bool is turned into lowercase "true" or "false"; when it is true the opener flag
            // is also set at startup, and the same text goes into every close button's
            // RefreshAndClose call.
            if (needRefreshString.Equals("true"))
            {
                RegisterScriptToSetFlagInParent();
            }
            RegisterJavascriptToCloseButtons(needRefreshString);
        }

        /// <summary>
        /// RegisterJavascriptToCloseButtons
        /// </summary>
        /// <param name="needRefresh"></param>
        private void RegisterJavascriptToCloseButtons(string needRefresh)
        {
            // All four close buttons get the same script, so the opener is refreshed in the same
            // way from whichever close button the current panel shows.
            BtnClose.Attributes.Add("onClick", "javascript:RefreshAndClose('" + needRefresh + "');");
            BtnCloseApprove.Attributes.Add("onClick", "javascript:RefreshAndClose('" + needRefresh + "');");
            BtnCloseWithDraw.Attributes.Add("onClick", "javascript:RefreshAndClose('" + needRefresh + "');");
            BtnHisEditClose.Attributes.Add("onClick", "javascript:RefreshAndClose('" + needRefresh + "');");
        }

        /// <summary>
        /// Re-register the js funcition in case of page postback
        /// </summary>
        private void ReRegisterJavascriptToCloseButtons()
        {
            //defect id 10860
            if (TopCap1.RefreshFlag)
            {
                // TopCap1.RefreshFlag forces refresh behaviour on any request, replacing the
                // first-load value from GetRefreshFlag with "true".
                RegisterScriptToSetFlagInParent();
                RegisterJavascriptToCloseButtons("true");
            }
        }

        /// <summary>
        /// Checks if the TOR id is pending for the employee id
        /// </summary>
        /// <returns></returns>
        private bool GetRefreshFlag()
        {
            // Get all the pending TOR id
            TimeoffRequest[] timeOffs = TimeoffRequestRepository.FindAllPendingToShowIcon(GetEmployeeIdFromUserName());

            // With an Id, the result is true only when that id is among the signed-in employee's
            // pending requests fetched above. Without an Id and without Year the page is adding,
            // which always refreshes, and any parentRefresh key forces true. Example: ?Id=12 where
            // 12 is not pending gives false unless parentRefresh is also present.
            bool needRefresh = false;

            if (Request.QueryString["Id"] != null)
            {
                string requestedTORId = Request.QueryString["Id"].Trim();

                //check if the requested id is in the list
                foreach (TimeoffRequest timeOff in timeOffs)
                {
                    // Identity is compared by its string form, so the trimmed query value must
                    // match that form exactly.
                    if (timeOff.Identity.ToString().Equals(requestedTORId))
                    {
                        needRefresh = true;
                        break;
                    }
                }
            }
            else if (Request.QueryString["Year"] == null)
            {
                //always refresh when its add
                needRefresh = true;
            }

            if (Request.QueryString["parentRefresh"] != null)
            {
                //the request is coming from another page (link), refresh parent.
                needRefresh = true;
            }
            return needRefresh;
        }

        /// <summary>
        /// Function to Set the Date Format
        /// </summary>
        /// <remarks> 
        /// Function sets the Date Format of the date controls
        /// </remarks>
        private void SetDateFormat()
        {
            // Both pickers take the user's format before PopulateAll assigns dates, so the first
            // rendering already uses it.
            ClndrTimeOffEndDate.DateFormat = UserDateFormat;
            ClndrTimeOffStartDate.DateFormat = UserDateFormat;
        }

        /// <summary>
        /// Class Name	: AddTimeOff
        /// Method Name : UpDatePendingFlag
        /// Description of the method			: This method gets the Tor 
        /// and updates the Pending Flags for the Employee
        /// <example>
        /// <code>
        /// <![CDATA[
        /// TimeOffRequest timeOff = tORDB.FindOne(Id);
        /// TimeOffRequestLifeCycle[] timeOffReqLifecycles = (TimeOffRequestLifeCycle[])qLCollection.ToArray(typeof(TimeOffRequestLifeCycle));
        /// ]]>
        /// </code>
        /// </example>
        /// </summary>
        private bool UpDatePendingFlag()
        {
            // With an Id the request must exist: a miss flags IsError in session, closes or moves
            // on through SetBoolToCloseThisWindow, and returns false; a hit shows and binds the
            // approval history. Without an Id the page is in add mode, the history is hidden, and
            // nothing is marked read.
            TimeoffRequest tor = null;
            if (Request.QueryString["Id"] != null)
            {
                tor = TimeoffRequestRepository.FindById(Request.QueryString["Id"]);
                if (null == tor)
                {
                    Session["IsError"] = true;
                    SetBoolToCloseThisWindow(true);
                    return false;
                }
                else
                {
                    DivTimeOffHistory.Visible = true;
                    ReBuildHistoryDataGrid(tor);
                }
            }
            else
            {
                // For Add Timeoff
                DivTimeOffHistory.Visible = false;
                return true;
            }
            string userEmpId = GetEmployeeIdFromUserName();
            // Opening an existing request marks it read for the signed-in employee, and the mark
            // is persisted through SaveWithoutValidation rather than the validating save used by
            // the buttons.
            TimeoffRequestRepository.MarkAsRead(userEmpId, tor);
            BaseRepository.SaveWithoutValidation(tor);
            return true;
        }

        /// <summary>
        /// Shows the Historical Edit Buttons
        /// </summary>
        /// <param name="visibility">Visibility</param>
        private void ShowHistoricalEditButtons(bool visibility)
        {
            DivHistoricalTimeoffButtons.Visible = (visibility);
        }

        /// <summary>
        /// Returns True if the Page is requested from the History
        /// </summary>
        /// <returns> Returns True if the Page is requested from the History</returns>
        private bool IsHistoricalTimeoff()
        {
            // PageRequestedFrom is parsed case-insensitively as a TimeOffRequestedFrom name or
            // number; only TimeOffHistory counts as historical, and an empty value means a normal
            // request.
            if (!IsEmptyString(PageRequestedFrom))
            {
                Constants.TimeOffRequestedFrom requestedFrom = (Constants.TimeOffRequestedFrom)Enum.Parse(typeof(Constants.TimeOffRequestedFrom), PageRequestedFrom, true);
                return (Constants.TimeOffRequestedFrom.TimeOffHistory.Equals(requestedFrom));
            }
            return false;
        }

        /// <summary>
        /// Properties for the pagerequestedfrom
        /// </summary>
        public string PageRequestedFrom
        {
            get 
            {
                // The getter refills from the query string whenever the field is null or empty, so
                // a value set through the setter is kept, while an empty one is retried on each
                // read.
                if (pageRequestedFrom == null || string.Empty.Equals(pageRequestedFrom))
                {
                    GetPreviousPageDetails();
                }
                return pageRequestedFrom;
            }
            set { pageRequestedFrom = value; }
        }

        /// <summary>
        /// PopulateAll
        /// </summary>
        private void PopulateAll()
        {
            // DefaultPopulate must run first, because both branches below select values in the
            // employee, type and resolution lists it fills.
            DefaultPopulate();
            if (IsHistoricalTimeoff())
            {
                // History mode hides every edit, approve and withdraw panel and shows the request
                // read-only; the history button row decides what can be done next, and
                // BtnHisEdit_Click reopens the edit panel.
                SetTORId();
                DivEditTimeOffRequest.Visible = (false);
                DivEditButtons.Visible = (false);
                DivApproveButtons.Visible = (false);
                DivWithDrawButtons.Visible = (false);
                DivApprovalComments.Visible = (false);
                BtnPrint.Attributes.Add("onClick", "return OpenPrintWindow();");
                PopulateForHisTimeOff();
            }
            else
            {
                PopulateForAddTimeOff();
            }
        }

        /// <summary>
        /// Populates For History Time Off
        /// </summary>
        private void PopulateForHisTimeOff()
        {
            // Edit is offered only for Regular, Withdrawn, TOEdited, Submitted or ReSubmitted
            // requests.
            if (TimeOffRequest.Status != ((int)Constants.TimeoffStatus.Regular) &&
            TimeOffRequest.Status != ((int)Constants.TimeoffStatus.Withdrawn) &&
            TimeOffRequest.Status != ((int)Constants.TimeoffStatus.TOEdited) &&
            TimeOffRequest.Status != ((int)Constants.TimeoffStatus.Submitted) &&
            TimeOffRequest.Status != ((int)Constants.TimeoffStatus.ReSubmitted))
            {
                BtnHisEdit.Visible = (false);
                ImgHisSepSaveOrEdit.Visible = (false);
            }
            // Approve and Reject show for Pending, Submitted or ReSubmitted; the next check then
            // restores Approve alone for Regular, Withdrawn and TOEdited. Example: a Regular
            // request ends with Edit and Approve but no Reject, a Submitted one with all three,
            // and an Approved one with none.
            if (TimeOffRequest.Status != ((int)Constants.TimeoffStatus.Pending) &&
                TimeOffRequest.Status != ((int)Constants.TimeoffStatus.Submitted) &&
                TimeOffRequest.Status != ((int)Constants.TimeoffStatus.ReSubmitted))
            {
                BtnHisEditApprove.Visible = (false);
                ImgHisSepApprove.Visible = (false);
                BtnHisEditReject.Visible = (false);
                ImgHisSepReject.Visible = (false);
            }
            else
            {
                BtnHisEditApprove.Visible = (true);
                ImgHisSepApprove.Visible = (true);
                BtnHisEditReject.Visible = (true);
                ImgHisSepReject.Visible = (true);
            }
            if ((TimeOffRequest.Status == ((int)Constants.TimeoffStatus.Regular)) ||
                (TimeOffRequest.Status == ((int)Constants.TimeoffStatus.Withdrawn)) ||
                (TimeOffRequest.Status == ((int)Constants.TimeoffStatus.TOEdited)))
            {
                BtnHisEditApprove.Visible = (true);
                ImgHisSepApprove.Visible = (true);

            }
            // The read-only values are filled whichever buttons were chosen above.
            ViewPopulate();
        }

        /// <summary>
        /// To Set PageTitle
        /// </summary>
        /// <param name="pageTitleRetriveString">PageTitleRetriveString</param>
        private void SetPageTitle(string pageTitleRetriveString)
        {
            // The argument is a resource key, not display text; the label gets whatever
            // GetUIString returns for it.
            GlobalizationHelper globalHelper = GetGlobalizationHelper();
            LblPageTitle.Text = globalHelper.GetUIString(pageTitleRetriveString);
        }

        /// <summary>
        /// Populates For Add Time Off
        /// </summary>
        private void PopulateForAddTimeOff()
        {
            // ShowProperControlsWithRespectToTheStatus decides which panels are visible, and this
            // method fills the visible one; both follow the same branch order (add, submitted,
            // approved, other), so a change to one chain needs the same change in the other.
            string pageTitleRetriveString = string.Empty;
            ShowProperControlsWithRespectToTheStatus();
            if (IsAdd())
            {
                //This is required so that the calendar should be loaded up correctly.
                Session.Remove("NavigationData");
                
                AddPopulate();
                pageTitleRetriveString = "RequestTimeOff";
            }
            else if (IsSubmitted()) //defect 11246: show controls irrespective of Editable
            {
                // A submitted request opened by someone other than its employee is filled in edit
                // form for approval; the employee sees it read-only.
                if (!IsTimeOffEmployee())
                {
                    EditPopulate();
                    pageTitleRetriveString = "ApproveTimeOffRequest";
                }
                else
                {
                    ViewPopulate();
                    pageTitleRetriveString = "SubmittedTimeOffRequest";
                }
            }
            else if (IsApproved())
            {
                ViewPopulate();
                pageTitleRetriveString = "ViewTimeOffRequest";
            }
            else
            {
                // For every other status, editing needs the request action plus being the
                // employee, being a supervisor, or being a non-employee with all-employees
                // permission; otherwise the request is shown read-only.
                if (((IsTimeOffEmployee() || IsSupervisor()) || (!IsTimeOffEmployee() && HasAllEmployeesPermission()))
                        && HasRequestAction())
                {
                    EditPopulate();
                    pageTitleRetriveString = "EditTimeOffRequest";
                }
                else
                {
                    ViewPopulate();
                    pageTitleRetriveString = "ViewTimeOffRequest";
                }
            }
            SetPageTitle(pageTitleRetriveString);
        }
        /// <summary>
        /// Is Add ?
        /// Uses Employee Id From User Name
        /// </summary>
        /// <returns>Returns True to use the Empty Constructor for adding the employee</returns>
        private bool IsAdd()
        {
            // SetTORId copies the query ID into view state on the first call, so the answer stays
            // the same on posts; no ID means a new request.
            SetTORId();
            return (IsEmptyString(System.Convert.ToString(ViewState["ID"])));
        }
        /// <summary>
        /// Uses Employee Id From User Name
        /// </summary>
        private void SetTORId()
        {
            // The query value is copied only while view state holds nothing, so the first id seen
            // is kept for the life of the page, and TimeOffIdString gets the same value.
            if (IsEmptyString(System.Convert.ToString(ViewState["ID"])))
            {
                ViewState["ID"] = Request.QueryString["ID"];
                TimeOffIdString = System.Convert.ToString(ViewState["ID"]);
            }
        }
        /// <summary>
        /// Class Name	: AddTimeOff
        /// Method Name : DefaultPopulate
        /// Description of the method			: This method adds the required values to the dropdown lists on this page at page load time.
        /// <example>
        /// <code>
        /// <![CDATA[
        ///    simpleDropdownItemController.AddListItem(ddlUsers, globalHelper.GetUIString(MORE));
        /// }
        /// ]]>
        /// </code>
        /// </example>
        /// </summary>
        public void DefaultPopulate()
        {
            // Add to Users Dropdown
            FillAllEmployees(DdlEmployeeName);
            // LastSelected remembers a real employee, so DdlEmployeeName_SelectedIndexChanged can
            // restore it when the user picks the more-employees entry.
            ViewState["LastSelected"] = DdlEmployeeName.SelectedValue;
            
            // Add to TimeOff Type Dropdown
            FillAllTimeOffTypes(DdlTimeOffType, DdlEmployeeName.SelectedValue);
            // The resolution choices come from system preferences, not from the employee selected
            // above.
            FillTORResolution(DdlTORResolutionStart, DdlTORResolutionEnd);
            
        }

        /// <summary>
        /// UnRegisterEventsForDateControls
        /// </summary>
        private void UnRegisterEventsForDateControls()
        {
            ClndrTimeOffEndDate.DateChanged -= new DateChangedDelegate(ClndrTimeOffEndDate_DateChanged);
            ClndrTimeOffStartDate.DateChanged -= new DateChangedDelegate(ClndrTimeOffStartDate_DateChanged);
            ClndrTimeOffEndDate.AutoPostBack = false;
            ClndrTimeOffStartDate.AutoPostBack = false;
        }

        /// <summary>
        /// FillTORResolution
        /// </summary>
        /// <param name="ddlTORResolutionStart">DdlTORResolutionStart</param>
        /// <param name="ddlTORResolutionEnd">DdlTORResolutionEnd</param>
        private void FillTORResolution(DropDownList ddlTORResolutionStart, DropDownList ddlTORResolutionEnd)
        {
            // Both lists are cleared first, so a repeated call never duplicates options.
            ddlTORResolutionStart.Items.Clear();
            ddlTORResolutionEnd.Items.Clear();

            // The stored preference is converted to text and parsed as RequestResolution, so it
            // may hold either the member name or its number.
            SystemPreferences sysInfo = SystemPreferencesRepository.GetCurrentPreferences();
            Constants.RequestResolution requestResolution =
                (Constants.RequestResolution)Enum.Parse(typeof(Constants.RequestResolution),
                sysInfo.TimeOffResolution.ToString());
            string itemText = string.Empty;

            switch (requestResolution)
            {
                // NoOverride offers only a full day and hides both lists;
                // GetTimeOffDetailsFromPage then falls back to resolution 1 for the hidden lists.
                case Constants.RequestResolution.NoOverride:
                    itemText = (Constants.GetTORResolutionText(Constants.TORResolution.FullDay));
                    AddListItem(ddlTORResolutionEnd, ddlTORResolutionStart,
                        itemText, ((int)Constants.TORResolution.FullDay).ToString());
                    DdlTORResolutionStart.Visible = false;
                    DdlTORResolutionEnd.Visible = false;
                    break;

                // HalfDay offers full day and first half; FourHourBlock offers full day, second
                // half, first half, and first and second half; Hour offers full day and Hours, the
                // value that SetVisibility ties to the hours text boxes.
                case Constants.RequestResolution.HalfDay:
                    itemText = (Constants.GetTORResolutionText(Constants.TORResolution.FullDay));
                    AddListItem(ddlTORResolutionEnd, ddlTORResolutionStart,
                        itemText, ((int)Constants.TORResolution.FullDay).ToString());

                    itemText = (Constants.GetTORResolutionText(Constants.TORResolution.FirstHalf));
                    AddListItem(ddlTORResolutionEnd, ddlTORResolutionStart,
                        itemText, ((int)Constants.TORResolution.FirstHalf).ToString());
                    break;

                case Constants.RequestResolution.FourHourBlock:
                    itemText = (Constants.GetTORResolutionText(Constants.TORResolution.FullDay));
                    AddListItem(ddlTORResolutionEnd, ddlTORResolutionStart,
                        itemText, ((int)Constants.TORResolution.FullDay).ToString());

                    itemText = (Constants.GetTORResolutionText(Constants.TORResolution.SecondHalf));
                    AddListItem(ddlTORResolutionEnd, ddlTORResolutionStart,
                        itemText, ((int)Constants.TORResolution.SecondHalf).ToString());

                    itemText = (Constants.GetTORResolutionText(Constants.TORResolution.FirstHalf));
                    AddListItem(ddlTORResolutionEnd, ddlTORResolutionStart,
                        itemText, ((int)Constants.TORResolution.FirstHalf).ToString());

                    itemText = (Constants.GetTORResolutionText(Constants.TORResolution.FirstAndSecondHalf));
                    AddListItem(ddlTORResolutionEnd, ddlTORResolutionStart,
                        itemText, ((int)Constants.TORResolution.FirstAndSecondHalf).ToString());
                    break;

                case Constants.RequestResolution.Hour:
                    itemText = (Constants.GetTORResolutionText(Constants.TORResolution.FullDay));
                    AddListItem(ddlTORResolutionEnd, ddlTORResolutionStart,
                        itemText, ((int)Constants.TORResolution.FullDay).ToString());

                    itemText = (Constants.GetTORResolutionText(Constants.TORResolution.Hours));
                    AddListItem(ddlTORResolutionEnd, ddlTORResolutionStart,
                        itemText, ((int)Constants.TORResolution.Hours).ToString());
                    break;

                // Any other preference leaves both lists empty.
                default:
                    break;
            }
        }

        /// <summary>
        /// Class Name	: AddTimeOff
        /// Method Name : AddListItem
        /// Description of the method			: This method adds new item to the dropdown list
        /// </summary>
        /// <param name="ddl1"></param>
        /// <param name="ddl2"></param>
        /// <param name="text"></param>
        /// <param name="valuetText"></param>
        private void AddListItem(DropDownList ddl1, DropDownList ddl2, string text, string valuetText)
        {
            // Each list gets its own ListItem because selection is stored on the item; one shared
            // item would be selected in both lists at once.
            ListItem item = new ListItem(text, valuetText);
            ddl1.Items.Add(item);
            item = new ListItem(text, valuetText);
            ddl2.Items.Add(item);
        }

        /// <summary>
        /// Class Name	: AddTimeOff
        /// Method Name : AddPopulate
        /// Description of the method			: This method populate the required values in the calendar
        ///										  to the dropdown lists on this page
        /// <example>
        /// <code>
        /// <![CDATA[
        /// TimeOffTypeDropDown.Items.Clear();
        /// EmployeeTimeOffTypeCollection empTimeOffTypeCollection = EmployeeTimeOffTypeDropDownItemController.GetAllEmployeesTimeOffTypes(empid, true);
        /// TimeOffTypeDropDown.Items.Insert(0,(ListItem)listItem);
        /// TimeOffTypeDropDown.Width=WTOConstants.MAX_DROPDOWN_WIDTH;
        /// ]]>
        /// </code>
        /// </example>
        /// </summary>
        public void AddPopulate()
        {
            // Missing day, month or year values convert to 0; a year of 0 means no date was passed
            // and the current time is used, otherwise the three values must form a real date.
            int day = Convert.ToInt32(Request.QueryString["day"]);
            int month = Convert.ToInt32(Request.QueryString["month"]);
            int year = Convert.ToInt32(Request.QueryString["year"]);
            DdlDaysEnd.Visible = false;
            DdlDaysEnd.Enabled = false;
            DateTime currentDate;
            if ((year == null) || (year == 0))
            {
                currentDate = DateTime.Now;
            }
            else
                currentDate = new DateTime(year, month, day);
            string dateformat = UserDateFormat;
            // Start and end both default to the chosen day, which makes a one-day request.
            ClndrTimeOffEndDate.SelectedDate = currentDate;
            ClndrTimeOffStartDate.SelectedDate = currentDate;
            // A visible BtnRefresh marks an editable view; ShowUpdatedStatus passes
            // !BtnRefresh.Visible to the status display as its view mode.
            BtnRefresh.Visible = true;
            // The status display is filled once with errors suppressed, so it shows before the
            // user presses refresh.
            ShowUpdatedStatus(false);
            ClearAllControls();
        }

        /// <summary>
        /// EditPopulate
        /// </summary>
        public void EditPopulate()
        {
            // Types are reloaded for the request's own employee, not for the one selected in
            // DdlEmployeeName, before SetEditControlValues selects the stored type.
            FillAllTimeOffTypes(DdlTimeOffType, TimeOffRequest.EnteredForId);
            SetEditControlValues();
        }

        /// <summary>
        /// ViewPopulate
        /// </summary>
        public void ViewPopulate()
        {
            PopulateViewControls(TimeOffRequest);
        }

        /// <summary>
        /// Class Name	: AddTimeOff
        /// Method Name : ClearAllControls
        /// Description of the method			: This method clears all the controls on this page.
        /// </summary>
        public void ClearAllControls()
        {
            // Only the day lists and the note are cleared; the dates just set by AddPopulate are
            // kept.
            DdlDaysEnd.ClearSelection();
            DdlDaysStart.ClearSelection();
            TbxNote.Text = string.Empty;
        }

        /// <summary>
        /// Shows Message as the Holiday Calendar has changed
        /// </summary>
        private void ShowMeesageIfHolidayCalendarChanged()
        {
            // The notice is informational only and does not stop editing or saving.
            if (TimeoffRequestRepository.IsHolidayCalendarChanged(TimeOffRequest))
            {
                GlobalizationHelper globalHelper = GetGlobalizationHelper();
                MsgError.Content = MessageArea.MessageType.Information;
                MsgError.Text = globalHelper.GetValidationString("HolidayCalendarChanged");
                MsgError.Visible = true;
            }
        }

        /// <summary>
        /// It makes valid controls visible on the page
        /// </summary>
        private void ShowProperControlsWithRespectToTheStatus()
        {
            // For a new request only the edit panel and edit buttons show; Save and Submit depend
            // on HasRequestAction, and UnSubmit, ReSubmit and Delete are hidden because nothing is
            // stored yet.
            if (IsAdd())
            {
                DivViewTimeOffRequest.Visible = false;
                DivApprovalComments.Visible = false;
                DivEditTimeOffRequest.Visible = true;
                DivApproveButtons.Visible = false;
                DivWithDrawButtons.Visible = false;
                DivEditButtons.Visible = true;
                bool hasRequestAction = HasRequestAction();
                BtnUnSubmit.Visible = false;
                BtnReSubmit.Visible = false;
                BtnDelete.Visible = false;
                ImgSepDelete.Visible = false;
                BtnSubmit.Visible = hasRequestAction;
                ImgSepSubmit.Visible = hasRequestAction;
                BtnSave.Visible = hasRequestAction;
                ImgSepSave.Visible = hasRequestAction;
                BtnClose.Visible = true;
            }
            else
            {
                // Any existing request first gets the holiday-calendar notice when it applies.
                ShowMeesageIfHolidayCalendarChanged();

                if (IsSubmitted())//defect 11246: show controls irrespective of Editable
                {
                    if (!IsTimeOffEmployee())
                    {
                        // For a non-employee on a submitted request, approve rights switch between
                        // an editable approval form with comments and a read-only view; the
                        // approve button row is shown either way, with Approve and Reject hidden
                        // when the rights are missing.
                        bool hasApproveAction = HasApproveAction();

                        DivViewTimeOffRequest.Visible = !hasApproveAction;
                        DivApprovalComments.Visible = hasApproveAction;
                        DivEditTimeOffRequest.Visible = hasApproveAction;
                        DivApproveButtons.Visible = true;
                        BtnApprove.Visible = hasApproveAction;
                        BtnReject.Visible = hasApproveAction;
                        DivWithDrawButtons.Visible = false;
                        DivEditButtons.Visible = false;
                    }
                    else
                    {
                        DivViewTimeOffRequest.Visible = true;
                        DivApprovalComments.Visible = false;
                        DivEditTimeOffRequest.Visible = false;
                        DivApproveButtons.Visible = false;
                        DivWithDrawButtons.Visible = false;
                        DivEditButtons.Visible = true;
                        // The employee on their own submitted request sees it read-only, with
                        // UnSubmit and Delete only when they hold the request action; Submit and
                        // Save are hidden.
                        bool hasDeleteAction = HasRequestAction() && IsTimeOffEmployee();
                        BtnUnSubmit.Visible = hasDeleteAction;
                        BtnReSubmit.Visible = false;
                        BtnDelete.Visible = hasDeleteAction;
                        ImgSepDelete.Visible = hasDeleteAction;
                        BtnSubmit.Visible = false;
                        ImgSepSubmit.Visible = hasDeleteAction;
                        BtnSave.Visible = false;
                        ImgSepSave.Visible = false;
                        BtnClose.Visible = true;
                    }
                }
                else if (IsApproved())
                {
                    // Approved requests are always read-only; only the employee with the request
                    // action gets Withdraw.
                    DivViewTimeOffRequest.Visible = true;
                    DivApprovalComments.Visible = false;
                    DivEditTimeOffRequest.Visible = false;
                    DivApproveButtons.Visible = false;
                    DivWithDrawButtons.Visible = true;
                    DivEditButtons.Visible = false;
                    if (IsTimeOffEmployee())
                    {
                        bool hasWithDrawAction = HasRequestAction();
                        BtnWithDraw.Visible = hasWithDrawAction;
                        ImgSepWithdraw.Visible = hasWithDrawAction;
                    }
                    else
                    {
                        BtnWithDraw.Visible = false;
                        ImgSepWithdraw.Visible = false;
                    }
                }
                else
                {
                    // Same rule as the edit branch in PopulateForAddTimeOff: role plus request
                    // action decides between editable and read-only.
                    bool hasRequestOrReSubmittedAction = ((IsTimeOffEmployee() || IsSupervisor()) ||
                        (!IsTimeOffEmployee() && HasAllEmployeesPermission())) &&
                        HasRequestAction();

                    DivViewTimeOffRequest.Visible = false;
                    DivViewTimeOffRequest.Visible = !hasRequestOrReSubmittedAction;
                    DivApprovalComments.Visible = false;
                    DivEditTimeOffRequest.Visible = hasRequestOrReSubmittedAction;
                    DivApproveButtons.Visible = false;
                    DivWithDrawButtons.Visible = false;
                    DivEditButtons.Visible = true;
                    BtnUnSubmit.Visible = false;
                    // ReSubmit replaces Submit when the request was withdrawn, rejected or edited,
                    // or has more than one lifecycle entry. Example: a request saved once has one
                    // entry and shows Submit; after a rejection it shows ReSubmit, and
                    // BtnReSubmit_Click sends it through ReSubmitTimeoffRequest.
                    if (((int)Constants.TimeoffStatus.Withdrawn == TimeOffRequest.Status) ||
                        ((int)Constants.TimeoffStatus.Rejected == TimeOffRequest.Status) ||
                        ((int)Constants.TimeoffStatus.TOEdited == TimeOffRequest.Status) ||
                        TimeOffRequest.TimeoffRequestLifecycleDetails.Count > 1)
                    {
                        BtnSubmit.Visible = false;
                        BtnReSubmit.Visible = hasRequestOrReSubmittedAction;
                        ImgSepSubmit.Visible = hasRequestOrReSubmittedAction;
                    }
                    else
                    {
                        BtnSubmit.Visible = hasRequestOrReSubmittedAction;
                        BtnReSubmit.Visible = false;
                        ImgSepSubmit.Visible = (hasRequestOrReSubmittedAction);
                    }
                    ImgSepDelete.Visible = hasRequestOrReSubmittedAction;
                    BtnDelete.Visible = hasRequestOrReSubmittedAction;
                    BtnSave.Visible = hasRequestOrReSubmittedAction;
                    ImgSepSave.Visible = (hasRequestOrReSubmittedAction);
                    BtnClose.Visible = true;
                }
            }
        }



        /// <summary>
        /// SortTimeOffListBox
        /// </summary>
        /// <param name="listBox"></param>
        private void SortTimeOffListBox(DropDownList listBox)
        {
            // Items are keyed by text, so duplicate texts collapse to the first one's value; the
            // keys are sorted with the default string comparer and the list is rebuilt with new
            // items. Example: Vacation, Sick, Vacation becomes Sick, Vacation, carrying the first
            // Vacation's value. The rebuild drops any selection.
            Hashtable hash = new Hashtable();
            foreach (ListItem item in listBox.Items)
            {
                if (!hash.Contains(item.Text))
                {
                    hash.Add(item.Text, item.Value);
                }
            }
            ArrayList timeoffNames = new ArrayList(hash.Keys);
            timeoffNames.Sort();
            listBox.Items.Clear();
            foreach (string timeoffName in timeoffNames)
            {
                ListItem item = new ListItem();
                item.Value = System.Convert.ToString(hash[timeoffName]);
                item.Text = timeoffName;
                listBox.Items.Add(item);
            }
        }

        /// <summary>
        /// SetEditControlValues
        /// </summary>
        public void SetEditControlValues()
        {
            GlobalizationHelper globalHelper = GetGlobalizationHelper();
            BtnRefresh.Visible = true;
            // A one-day request has no separate end day, so the end resolution list is disabled
            // and hidden.
            if (TimeOffRequest.StartDate == TimeOffRequest.EndDate)
            {
                DdlTORResolutionEnd.Enabled = false;
                DdlTORResolutionEnd.Visible = false;
            }
            else
            {
                DdlTORResolutionEnd.Enabled = true;
                DdlTORResolutionEnd.Visible = true;
                // The current selection is cleared first because a DropDownList cannot render with
                // two selected items.
                DdlTORResolutionEnd.SelectedItem.Selected = false;
                ListItem item = DdlTORResolutionEnd.Items.FindByValue(
                    TimeOffRequest.EndDayResolution.ToString());
                // If the system preference no longer offers the stored resolution, it is added
                // with the not-assigned suffix so the saved value can still be shown and posted
                // back.
                if (null != item)
                {
                    item.Selected = true;
                }
                else
                {
                    item = new ListItem();
                    item.Text = Constants.GetTORResolutionText((Constants.TORResolution)
                        Enum.Parse(typeof(Constants.TORResolution), TimeOffRequest.EndDayResolution.ToString()))
                        + globalHelper.GetUIString("NotAssignedText");
                    item.Value = TimeOffRequest.EndDayResolution.ToString();
                    DdlTORResolutionEnd.Items.Add(item);
                    DdlTORResolutionEnd.SelectedIndex = -1;
                    item.Selected = true;
                }

                // For an hours end day, the stored duration is scaled by hours per day into the
                // text box; for example 0.5 with 8 hours per day shows 4.
                if (Constants.TORResolution.Hours.Equals((Constants.TORResolution)
                    (Enum.Parse(typeof(Constants.TORResolution), TimeOffRequest.EndDayResolution.ToString()))))
                {
                    this.TbxEndDayHours.Text = 
                        System.Convert.ToString(this.TimeOffRequest.EndDayDuration * this.HoursPerDay);
                    // The span style and the hidden status are set together, since
                    // RestoreHoursTxtBoxVisibility and the hour reads use the hidden value on
                    // every post.
                    DivEndDayHours.Style["visibility"] = "visible";
                    HdEndDayHoursStatus.Value = true.ToString();
                }
                else
                {
                    DivEndDayHours.Style["visibility"] = "hidden";
                    HdEndDayHoursStatus.Value = false.ToString();
                }
            }

            // SelectedIndex -1 clears the start list before the stored value is selected.
            DdlTORResolutionStart.SelectedIndex = -1;
            ListItem item1 = DdlTORResolutionStart.Items.FindByValue(
                TimeOffRequest.StartDayResolution.ToString());
            if (null == item1)
            {
                item1 = new ListItem();
                item1.Text = Constants.GetTORResolutionText((Constants.TORResolution)
                    Enum.Parse(typeof(Constants.TORResolution), TimeOffRequest.StartDayResolution.ToString()))
                    + globalHelper.GetUIString("NotAssignedText");
                item1.Value = TimeOffRequest.StartDayResolution.ToString();
                DdlTORResolutionStart.Items.Add(item1);
                DdlTORResolutionStart.SelectedIndex = -1;
                item1.Selected = true;
            }
            else
            {
                item1.Selected = true;
            }
            if (Constants.TORResolution.Hours.Equals((Constants.TORResolution)
                (Enum.Parse(typeof(Constants.TORResolution), TimeOffRequest.StartDayResolution.ToString()))))
            {
                // The start day uses the hours from ReturnWorkingHoursForEmployee, which gives 0
                // when the employee is not found, so the box then shows 0.
                this.TbxStartDayHours.Text = 
                    System.Convert.ToString(
                    this.TimeOffRequest.StartDayDuration * this.ReturnWorkingHoursForEmployee(TimeOffRequest.EnteredForId));
                DivStartDayHours.Style["visibility"] = "visible";
                HdStartDayHoursStatus.Value = true.ToString();
            }
            else
            {
                DivStartDayHours.Style["visibility"] = "hidden";
                HdStartDayHoursStatus.Value = false.ToString();
            }
            LblOnceSaved.Text = IsEnabledEmployee(timeOff.EnteredById) ? Server.HtmlEncode(GetDisplayName(timeOff.User.UserName)) : Server.HtmlEncode(GetDisplayName(timeOff.User.UserName)) + DisabledText;
            LblOnceSaved.Visible = true;
            // An existing request cannot change employee: the list is hidden and LblOnceSaved
            // shows the name instead.
            DdlEmployeeName.Visible = false;
            ListItem item2 = DdlTimeOffType.Items.FindByValue(TimeOffRequest.TimeoffTypeId);
            // The old selection is cleared first so there are not two selected items once the
            // stored type is selected.
            if (DdlTimeOffType.Items.Count > 0)
            {
                DdlTimeOffType.SelectedItem.Selected = false;
            }
            // A stored type missing from the employee's list is added back, marked not assigned if
            // its exception type is enabled and disabled otherwise, and the list is re-sorted.
            if (IsNull(item2))
            {
                Model.ExceptionType exceptionType = ExceptionTypeRepository.FindById(TimeOffRequest.TimeoffTypeId);
                ListItem item3;
                if (exceptionType.Enabled)
                    item3 = new ListItem(exceptionType.Name + globalHelper.GetUIString("NotAssignedText"), exceptionType.Identity.ToString());
                else
                    item3 = new ListItem(exceptionType.Name + globalHelper.GetUIString("DisabledText"), exceptionType.Identity.ToString());

                DdlTimeOffType.Items.Add(item3);
                SortTimeOffListBox(DdlTimeOffType);
                item3.Selected = true;
            }
            else
            {
                item2.Selected = true;
            }
            string dateformat = UserDateFormat;
            // Selecting by value settles the selection after the sort above may have rebuilt the
            // list with new items.
            DdlTimeOffType.SelectedValue = (TimeOffRequest.TimeoffTypeId);
            ClndrTimeOffStartDate.SelectedDate = TimeOffRequest.StartDate;
            ClndrTimeOffEndDate.SelectedDate = TimeOffRequest.EndDate;
            // Only the lifecycle entry flagged LastRecord 1 supplies the comments shown for
            // editing.
            foreach (Model.TimeoffRequestLifecycle lifeCycle in TimeOffRequest.TimeoffRequestLifecycleDetails)
            {
                if (lifeCycle.LastRecord == 1)
                {
                    TbxApproverComments.Text = lifeCycle.ApproverComments;
                    break;
                }
            }
            TbxNote.Text = TimeOffRequest.Notes;
            
            // These three come after the dates are set: the visibility step compares the two
            // picker dates, the hidden fields mirror the request, and the status display reads
            // both.
            SetEndDayOffTypeVisibility();
            SetHiddenControlValues(TimeOffRequest);
            ShowUpdatedStatus(false);
        }

        /// <summary>
        /// SetHiddenControlValues
        /// </summary>
        /// <param name="timeOffRequest"></param>
        private void SetHiddenControlValues(Model.TimeoffRequest timeOffRequest)
        {
            // The hidden inputs hold the stored request so CreateAndValidateCurrentTimeOff can
            // rebuild it when the date, type or resolution controls are hidden in view mode; the
            // status is stored as its integer.
            HdUserId.Value = (timeOffRequest.EnteredForId);
            hdTimeOffId.Value = timeOffRequest.Identity.ToString();
            hdTimeOffStatus.Value = (System.Convert.ToString((int)timeOffRequest.Status));
            hdTimeOffType.Value = (timeOffRequest.TimeoffTypeId);
            hdEndDate.Value =  (System.Convert.ToString(timeOffRequest.EndDate));
            hdStartDate.Value =  (System.Convert.ToString(timeOffRequest.StartDate));
            hdStartDateFullDayOff.Value =  (Convert.ToString(timeOffRequest.StartDayOff));
            hdEndDateFullDayOff.Value =  (Convert.ToString(timeOffRequest.EndDayOff));
            HdStartDayDuration.Value =  (Convert.ToString(timeOffRequest.StartDayDuration));
            HdEndDayDuration.Value =  (Convert.ToString(timeOffRequest.EndDayDuration));
            HdStartDayResolution.Value =  (Convert.ToString(timeOffRequest.StartDayResolution));
            HdEndDayResolution.Value =  (Convert.ToString(timeOffRequest.EndDayResolution));
        }

        /// <summary>
        /// Check if the employee is enabled or disabled
        /// </summary>
        /// <param name="employeeId">employee id</param>
        /// <returns>true if enabled</returns>
        private bool IsEnabledEmployee(string employeeId)
        {
            // The employee is looked up on each call; the result decides whether a displayed name
            // gets the disabled suffix.
            Model.Employee employee = EmployeeRepository.FindById(employeeId);
            return employee.Enabled;
        }

        /// <summary>
        /// Class Name	: AddTimeOff
        /// Method Name : PopulateViewControls
        /// Description of the method			: This method populates the view controls on this page at page load time.
        /// </summary>
        /// <param name="timeOff"></param>
        private void PopulateViewControls(TimeoffRequest timeOff)
        {
            StringBuilder timeOffTypeWithStatus = new StringBuilder();
            string strCategoryName = string.Empty;
            GlobalizationHelper globalHelper = GetGlobalizationHelper();

            // Notes are passed to GetFormatTextWithBreak with a width of 50 for the read-only
            // label.
            LblCommentsValue.Text = GetFormatTextWithBreak(timeOff.Notes, 50);

            //show duration in hours
            Model.Employee employee = EmployeeRepository.FindById(timeOff.EnteredForId);
            double hoursPerDay = employee.HoursPerDay;
            int trackingType = TimeOffTrackingType;
            // Tracking type 1 shows the total in hours and any other value shows days. Example: a
            // duration of 1.5 at 8 hours per day shows 12 with the hours text, or 1.5 with the
            // days text.
            if (trackingType.Equals(1))
            {
                LblDurationValue.Text = System.Convert.ToString(Math.Round(timeOff.Duration * hoursPerDay,2)) + " " + globalHelper.GetUIString("TrackHoursForAddTimeoff");
            }
            else
            {
                LblDurationValue.Text = System.Convert.ToString(Math.Round(timeOff.Duration, 2)) + " " + globalHelper.GetUIString("TrackDaysForAddTimeoff");
            }
            // Kept so ShowUpdatedStatus can give the status display the stored duration alongside
            // the freshly computed one.
            calculatedDuration = timeOff.Duration;
            //display the resolution text
            ListItem item;
            // The start list's item text is reused for the label; a value the list lacks gets its
            // resolution name plus the not-assigned suffix.
            item = DdlTORResolutionStart.Items.FindByValue(TimeOffRequest.StartDayResolution.ToString());
            if (item == null)
            {
                LblStartDayResolution.Text = Constants.GetTORResolutionText((Constants.TORResolution)
                    Enum.Parse(typeof(Constants.TORResolution), timeOff.StartDayResolution.ToString()))
                    + globalHelper.GetUIString("NotAssignedText"); ;
            }
            else
            {
                LblStartDayResolution.Text = item.Text;
            }
            //display the resolution duration
            if (timeOff.StartDayResolution.Equals((int)Constants.TORResolution.Hours))
            {
                // Here tracking type 0 shows days and any other value shows hours; for example
                // 0.25 at 8 hours per day shows 2 with the hours text.
                LblStartDayDuration.Text = (trackingType.Equals(0) ? System.Convert.ToString(timeOff.StartDayDuration) +
                    " " + globalHelper.GetUIString("TrackDaysForAddTimeoff") :
                    System.Convert.ToString(timeOff.StartDayDuration * hoursPerDay) + " " + globalHelper.GetUIString("TrackHoursForAddTimeoff"));
            }
            else
            {
                LblStartDayDuration.Visible = false;
            }


            // A multi-day request shows the end day too; its value is looked up in the start list,
            // which holds the same options because FillTORResolution fills both lists alike.
            if (!timeOff.StartDate.Date.Equals(timeOff.EndDate.Date))
            {
                item = DdlTORResolutionStart.Items.FindByValue(TimeOffRequest.EndDayResolution.ToString());
                if (null == item)
                {
                    LblEndDayResolution.Text = Constants.GetTORResolutionText((Constants.TORResolution)
                        Enum.Parse(typeof(Constants.TORResolution), timeOff.EndDayResolution.ToString()))
                        + globalHelper.GetUIString("NotAssignedText"); ;
                }
                else
                {
                    LblEndDayResolution.Text = item.Text;
                }
                if (timeOff.EndDayResolution.Equals((int)Constants.TORResolution.Hours))
                {
                    LblEndDayDuration.Text = (trackingType.Equals(0) ? System.Convert.ToString(timeOff.EndDayDuration) +
                        " " + globalHelper.GetUIString("TrackDaysForAddTimeoff") :
                        System.Convert.ToString(timeOff.EndDayDuration * hoursPerDay) + " " + globalHelper.GetUIString("TrackHoursForAddTimeoff"));
                }
                else
                {
                    LblEndDayDuration.Visible = false;
                }
            }
            else
            {
                // A one-day request hides the end-day labels entirely.
                LblEndDayResolution.Visible = false;
                LblEndDayDuration.Visible = false;
            }

            // Names are HTML-encoded before going into the label, and a disabled employee gets the
            // disabled suffix appended after encoding.
            LblEmployeeNameValue.Text = IsEnabledEmployee(timeOff.EnteredForId) ? Server.HtmlEncode(GetDisplayName(timeOff.User.UserName)) : (Server.HtmlEncode(GetDisplayName(timeOff.User.UserName)) + DisabledText);
            // Dates use the user's format with the invariant culture, so only the format string
            // varies between users.
            LblEndDateValue.Text = timeOff.EndDate.ToString(UserDateFormat, DateTimeFormatInfo.InvariantInfo);
            LblStartDateValue.Text = timeOff.StartDate.ToString(UserDateFormat, DateTimeFormatInfo.InvariantInfo);
            timeOffTypeWithStatus.Append(GetTimeOffNameFromId(timeOff.TimeoffTypeId));
            string timeOffTypeId = timeOff.TimeoffTypeId;
            string errorMessage;
            // The type label collects suffixes: the disabled text when the exception type is
            // missing or disabled, then the not-assigned text when the employee's assignment is
            // missing or not allowed. Example: a disabled type that is no longer assigned reads
            // name, disabled text, not-assigned text.
            if (!IsTimeOffEnabled(timeOffTypeId, out errorMessage))
            {
                timeOffTypeWithStatus.Append(globalHelper.GetUIString("DisabledText"));
                LblTimeOffTypeValue.CssClass = "DisabledText";                
            }
            else
            {
                LblTimeOffTypeValue.CssClass = "";
            }

            timeOffTypeId = timeOff.TimeoffTypeId;
            string empId = timeOff.EnteredForId;
            errorMessage = null;
            if (!IsTimeOffAssigned(timeOffTypeId, empId, out errorMessage))
            {
                timeOffTypeWithStatus.Append(NotAssignedText);
            }

            LblTimeOffTypeValue.Text = (timeOffTypeWithStatus.ToString());
            // The pickers carry the stored dates in view mode too, since
            // SetEndDayOffTypeVisibility and CreateAndValidateCurrentTimeOff read them.
            ClndrTimeOffEndDate.SelectedDate = (timeOff.EndDate.Date);
            ClndrTimeOffStartDate.SelectedDate = (timeOff.StartDate.Date);
            SetHiddenControlValues(timeOff);
            ShowUpdatedStatus(false);
        }

        /// <summary>
        /// SaveTimeOff
        /// </summary>
        /// <returns></returns>
        private bool SaveTimeOff()
        {
            // Used by the history-edit actions: the request is reloaded by the Id parameter and
            // filled from the page, and GetTimeOffDetailsFromPage also snapshots its earlier
            // values into oldTOR. A null result means an hours box was rejected, and the error is
            // already shown.
            TimeoffRequest timeOffToBeSaved = GetTimeOffDetailsFromPage(Constants.TimeoffStatus.Regular, true);
            if (null == timeOffToBeSaved) // If there are invalid values
            {
                return false;
            }
            string errMessage = string.Empty;


            if (!CanApply(timeOffToBeSaved, out errMessage)) //the employee's hire date cannot be later than the time off start date
            {
                    ShowUIErrorMessage(errMessage);
                    return false;
            }
            
                //---If the approver is modifying the TOR, then retieve the oldtor from the DB for 
                //further reuse
                if  (false == TimeoffRequestRepository.ApproverHasModified(timeOffToBeSaved, oldTOR))
                {
                    //---First delete the timeOffToBeSaved to avoid http error
                    timeOffToBeSaved = null;
                    //---Assign timeOffToBeSaved with new object
                    timeOffToBeSaved = TimeoffRequestRepository.FindById(TimeOffRequest.Identity.ToString());
                }

                // When ApproverHasModified returned false, the request was just reloaded from the
                // database, so page edits other than the note are dropped and only the note is
                // applied here.
                timeOffToBeSaved.Notes = GetTextboxValueAsString(TbxNote);
                errMessage = string.Empty;
                // CanApply runs again against the object actually being saved, which may be the
                // reloaded one.
                bool isTimeOffAppliedSuccessfully = CanApply(timeOffToBeSaved, out errMessage);
                if (!isTimeOffAppliedSuccessfully)
                {
                    ShowUIErrorMessage(errMessage);
                    return isTimeOffAppliedSuccessfully;
                }

                // On success the latest lifecycle entry gets the approver comments and is saved
                // separately, and newTOR is kept for ApproveOrRejctTORFromHIsEdit.
                ValidationResult validationResult = TimeoffRequestRepository.SaveTimeoff(timeOffToBeSaved);
                if (validationResult.IsValid)
                {
                    foreach (Model.TimeoffRequestLifecycle lifeCycle in timeOffToBeSaved.TimeoffRequestLifecycleDetails)
                    {
                        if (lifeCycle.LastRecord == 1)
                        {
                            lifeCycle.ApproverComments = TbxApproverComments.Text;
                            BaseRepository.Save(lifeCycle);
                            break;
                        }
                    }
                    newTOR = timeOffToBeSaved;
                    // When a submitted or resubmitted request changed in dates, half days, type or
                    // employee, the taken records are withdrawn for the old values and recorded
                    // for the new ones; HasModified decides what counts as a change.
                    if (null != oldTOR)
                    {
                        if (oldTOR.Status.Equals((int)Constants.TimeoffStatus.Submitted)
                            || oldTOR.Status.Equals((int)Constants.TimeoffStatus.ReSubmitted))
                        {
                            if (HasModified(oldTOR, timeOffToBeSaved))
                            {
                                TimeoffTakenRepository.UpdateWithdrawTimeoff(oldTOR);
                                TimeoffTakenRepository.UpdateTimeoffTaken(timeOffToBeSaved);
                            }
                        }
                    }
                }
                else
                {
                    ShowUIErrorMessage(validationResult.AllMessagesAsString("\n"));
                }


            return validationResult.IsValid;
        }

        /// <summary>
        /// HasModified
        /// </summary>
        /// <param name="oldTOR"></param>
        /// <param name="timeOff"></param>
        /// <returns></returns>
        private bool HasModified(TimeoffRequest oldTOR, TimeoffRequest timeOff)
        {
            // Returns false only when start date, end date, both half-day flags, type id and
            // employee id all match, with ids compared ignoring case; any difference returns true.
            // Durations and resolutions are not compared, so a change of hours alone counts as
            // unchanged.
            bool hasModified = false;
            if (oldTOR.StartDate.Date.CompareTo(timeOff.StartDate.Date) == 0)
            {
                if (oldTOR.EndDate.Date.CompareTo(timeOff.EndDate.Date) == 0)
                {
                    if (oldTOR.IsHalfDayOnStart.Equals(timeOff.IsHalfDayOnStart))
                    {
                        if (oldTOR.IsHalfDayOnEnd.Equals(timeOff.IsHalfDayOnEnd))
                        {
                            if (oldTOR.TimeoffTypeId.ToLower().Equals(timeOff.TimeoffTypeId.ToLower()) &&
                                oldTOR.EnteredForId.ToLower().Equals(timeOff.EnteredForId.ToLower()))
                            {
                                return hasModified;
                            }
                        }
                    }
                }
            }
            hasModified = true;
            return hasModified;
        }

        // Done for Common error message for the UI.
        /// <summary>
        /// Shows the error message
        /// </summary>
        /// <param name="errorText"></param>
        private void ShowUIErrorMessage(string errorText)
        {
            // The text replaces the message area's content, unlike the validation-result loops in
            // the button handlers, which append to it.
            MsgError.Text = (errorText);
            MsgError.Visible = (true);
        }

        /// <summary>
        /// Set Timeoff status to close
        /// </summary>
        /// <param name="needRefresh"></param>
        private void SetBoolToCloseThisWindow(bool needRefresh)
        {
            SetBoolToCloseThisWindow(needRefresh, null);
        }

        /// <summary>
        /// SetBoolToCloseThisWindow
        /// </summary>
        /// <param name="needRefresh"></param>
        /// <param name="tor"></param>
        private void SetBoolToCloseThisWindow(bool needRefresh, TimeoffRequest tor)
        {
            //defect id 11132
            if (TORNavigator1 != null && TORNavigator1.Visible == false)
            {
                // Without a visible navigator the popup closes; when the request belongs to
                // someone other than the signed-in employee, the calendar is told to open on the
                // approval tab.
                if (tor != null && !tor.EnteredForId.Equals(GetEmployeeIdFromUserName()))
                {
                    Session["ActiveTab"] = Calendar.Tab.ApprovalCalendar;
                }
                RegisterPopupCloseScript(needRefresh);
            }
            else
            {
                // When the page was opened from the calendar, the current request id is passed so
                // the navigator can judge moving on from it; otherwise an empty id is passed.
                string requestedFromApproval = (pageRequestedFrom.Equals(((int)Constants.TimeOffRequestedFrom.Calendar).ToString())) ?
                    TimeOffIdString : string.Empty;
                if (TORNavigator1.CanMoveFromThisTOR(requestedFromApproval))
                {
                    // A parentRefresh key forces the move to refresh the opener even when the
                    // caller asked for no refresh.
                    if (Request.QueryString["parentRefresh"] != null)
                    {
                        needRefresh = true;
                    }
                    TORNavigator1.MovetoTOR(needRefresh);
                }
                else
                {
                    // With nowhere to move, the popup closes as in the no-navigator case.
                    RegisterPopupCloseScript(needRefresh);
                }
            }
        }

        /// <summary>
        /// RegisterScriptToSetFlagInParent
        /// </summary>
        /// <remarks>
        /// Call Javascript to set the RefreshParent variable.
        /// </remarks>
        private void RegisterScriptToSetFlagInParent()
        {
            // The startup script is registered under a key, so SetParentFlagToRefresh is emitted
            // once per response even though both registration paths may call this.
            if (!(IsClientScriptBlockRegistered("SetParentFlagToRefresh")))
            {
                RegisterStartupScript("SetParentFlagToRefresh", "<script language='javascript'>SetParentFlagToRefresh();</script>");
            }
        }

        /// <summary>
        /// To Get The TimeOff Details From The Page
        /// </summary>
        /// <returns>TimeOffRequest</returns>
        /// <param name="status">TimeoffStatus</param>
        private TimeoffRequest GetTimeOffDetailsFromPage(Constants.TimeoffStatus status)
        {
            return GetTimeOffDetailsFromPage(status, false);
        }

        /// <summary>
        /// GetTimeOffDetailsFromPage
        /// </summary>
        /// <param name="status"></param>
        /// <param name="isFromHistoricalTimeoff"></param>
        /// <returns></returns>
        private TimeoffRequest GetTimeOffDetailsFromPage(Constants.TimeoffStatus status, 
            bool isFromHistoricalTimeoff)
        {
            // Builds the request to save from the page: a new object in add mode, the loaded
            // request when editing, or a reload by Id in history mode. It returns null after
            // showing an error when an hours box is switched on but its text is not a positive
            // number within the allowed decimals.
            GlobalizationHelper globalHelper = GetGlobalizationHelper();
            TimeoffRequest tOR;
            string timeOffId;
            if (isFromHistoricalTimeoff)
            {
                timeOffId = Request.Params["Id"].ToString();
                tOR = TimeoffRequestRepository.FindById(timeOffId);
            }
            else
            {
                tOR = IsAdd() ? new TimeoffRequest() : TimeOffRequest;
            }

            //to maintain the old values for check later
            //for modification
            this.oldTOR = new TimeoffRequest();
            // The snapshot is taken before any page value is written, since the assignments below
            // overwrite tOR, which in edit mode is the loaded request itself; SaveTimeOff and
            // BtnApprove_Click compare against this snapshot.
            oldTOR = this.CopyTo(tOR);
            
            // The signed-in employee is recorded as the one entering the request on every build.
            tOR.EnteredById = GetEmployeeIdFromUserName();
            tOR.EndDate = ClndrTimeOffEndDate.SelectedDate.Date;
            tOR.StartDate = ClndrTimeOffStartDate.SelectedDate.Date;

            // In add mode the employee comes from the list; otherwise it comes from the stored
            // request, because the list is hidden for existing requests.
            string employeeId = IsAdd() ? DdlEmployeeName.SelectedValue : TimeOffRequest.EnteredForId;

            Model.Employee employee = EmployeeRepository.FindById(employeeId);
            double hoursPerDay = employee.HoursPerDay;
            double startDayHours = 0;
            double endDayHours = 0;
            // Hours are read only when the hidden status says the box is shown; otherwise they
            // stay 0.
            if (Convert.ToBoolean(HdStartDayHoursStatus.Value)
                && !this.GetDoublValue(this.TbxStartDayHours, out startDayHours))
            {
                this.ShowUIErrorMessage(
                    string.Format(globalHelper.GetValidationString("InvalidHoursValidation"),
                    globalHelper.GetUIString("LblStartDayHours")));
                return null;
            }            
            if (Convert.ToBoolean(HdEndDayHoursStatus.Value)
                && !this.GetDoublValue(this.TbxEndDayHours, out endDayHours))
            {
                this.ShowUIErrorMessage(
                    string.Format(globalHelper.GetValidationString("InvalidHoursValidation"),
                    globalHelper.GetUIString("LblEndDayHours")));
                return null;
            }

            // A hidden resolution list counts as resolution 1, the value used when the system
            // offers no override.
            tOR.StartDayResolution = (DdlTORResolutionStart.Visible)
                ? Convert.ToInt32(DdlTORResolutionStart.SelectedValue) : 1;
            tOR.EndDayResolution = (DdlTORResolutionEnd.Visible)
                ? Convert.ToInt32(DdlTORResolutionEnd.SelectedValue) : 1;
            // Day-off flags: on a one-day request both are 1, unless the resolution is 1, which
            // gives 0. On a multi-day request a non-full-day start gives 2, a non-full-day end
            // gives 1, and a full day gives 0. Example: two days with a non-full-day start and a
            // full-day end give start 2 and end 0.
            if (tOR.EndDate.Equals(tOR.StartDate))
            {
                if (!tOR.StartDayResolution.Equals(1))
                {
                    tOR.EndDayOff = 1;
                    tOR.StartDayOff = 1;
                }
                else
                {
                    tOR.EndDayOff = 0;
                    tOR.StartDayOff = 0;
                }
            }
            else
            {
                tOR.StartDayOff = Constants.TORResolution.FullDay.Equals(
                    (Constants.TORResolution)
                    System.Enum.Parse(typeof(Constants.TORResolution),
                    tOR.StartDayResolution.ToString())) ? 0 : 2;
                tOR.EndDayOff = Constants.TORResolution.FullDay.Equals(
                    (Constants.TORResolution)
                    System.Enum.Parse(typeof(Constants.TORResolution),
                    tOR.EndDayResolution.ToString())) ? 0 : 1;
            }
            double duration;
            // The repository computes the total duration and may adjust the two hour values passed
            // by reference; whatever it leaves there is stored as the start and end day durations.
            bool weekEndOrHoliday = TimeoffRequestRepository.NewGetDurationOfTheTimeOff(ClndrTimeOffStartDate.SelectedDate.Date,
                ClndrTimeOffEndDate.SelectedDate.Date, employeeId, true,
                tOR.StartDayResolution, tOR.EndDayResolution,
                 ref startDayHours, ref endDayHours, true, out duration);
            
            tOR.StartDayDuration = startDayHours;
            tOR.EndDayDuration = endDayHours;
            tOR.Duration = duration;
            tOR.LastActionDate = (DateTime.Now);
            tOR.Notes = TbxNote.Text;
            // With the type list hidden, the stored type from the hidden field is kept.
            if (DdlTimeOffType.Visible)
            {
                tOR.TimeoffTypeId = DdlTimeOffType.SelectedValue;
            }
            else
            {
                tOR.TimeoffTypeId = hdTimeOffType.Value;
            }

            //For the Add New TimeOff Request
            if (!isFromHistoricalTimeoff)
            {
                if (IsAdd())
                {
                    tOR.EnteredForId = (DdlEmployeeName.SelectedValue);
                }
                // The request is marked read for the signed-in employee only for statuses outside
                // Approved, Rejected, ReSubmitted, Submitted and TOEdited, such as Regular from
                // Save.
                if (((int)Constants.TimeoffStatus.Approved) != ((int)status)
                    && ((int)Constants.TimeoffStatus.Rejected) != ((int)status)
                    && ((int)Constants.TimeoffStatus.ReSubmitted) != ((int)status)
                    && ((int)Constants.TimeoffStatus.Submitted) != ((int)status)
                    && ((int)Constants.TimeoffStatus.TOEdited) != ((int)status)
                    )
                {
                    TimeoffRequestRepository.MarkAsRead(GetEmployeeIdFromUserName(), tOR);
                }
                if (IsAdd())
                {
                    // A new request gets status 3, the same value BtnSave_Click assigns before
                    // saving.
                    tOR.Status = 3;
                }
                // On each non-history build the default workflow is applied, and the accrual date
                // is reset to the start date with accrual status 0.
                tOR.WorkflowId = (GetDefaultTimeOffWorkFlowId());
                tOR.AccrualCalculationDate = tOR.StartDate;
                tOR.AccrualCalculationStatus = 0;
            }
            return tOR;
        }

        /// <summary>
        /// Function to get the Double Value from the Text box
        /// </summary>
        /// <param name="tbxHours">Text BOX</param>
        /// <param name="returnValue">returnValue</param>
        /// <returns>bool</returns>
        private bool GetDoublValue(TextBox tbxHours, out double returnValue)
        {
            // Returns true only for non-blank text that parses as a number in the current culture,
            // passes MoreThanValidDecimalPlaces, and is above 0. Examples: "2.5" gives true and
            // 2.5; "0" and "-3" give false but leave 0 and -3 in returnValue; "abc" gives false
            // and 0. CanApply compares returnValue even when the result is false.
            returnValue = 0;
            if (tbxHours.Text != null && !string.Empty.Equals(tbxHours.Text.Trim()))
            {
                try
                {
                    returnValue = Convert.ToDouble(tbxHours.Text.Trim());
                    // Check if number is greater than 2 decimal value
                    if (WTOUtility.MoreThanValidDecimalPlaces(returnValue))
                    {
                        return false;
                    }
                    if (returnValue > 0)
                    {
                        return true;
                    }
                    return false;
                }
                catch (Exception)
                {
                    return false;
                }

            }
            else
            {
                return false;
            }

        }

        /// <summary>
        /// To Copy The Time off Request
        /// </summary>
        /// <param name="timeoffToBeCopied">timeoffToBeCopied</param>
        /// <returns>TimeoffRequest</returns>
        private TimeoffRequest CopyTo(TimeoffRequest timeoffToBeCopied)
        {
            // Only the dates (time stripped), day-off flags, employee, status, type, day durations
            // and resolutions are copied into a new object; notes, total duration, lifecycles and
            // identity are not.
            TimeoffRequest newTimeoff = new TimeoffRequest();

            newTimeoff.EndDate = timeoffToBeCopied.EndDate.Date;
            newTimeoff.EndDayOff = timeoffToBeCopied.EndDayOff;
            newTimeoff.EnteredForId = timeoffToBeCopied.EnteredForId;
            newTimeoff.StartDate = timeoffToBeCopied.StartDate.Date;
            newTimeoff.StartDayOff = timeoffToBeCopied.StartDayOff;
            newTimeoff.Status = timeoffToBeCopied.Status;
            newTimeoff.TimeoffTypeId = timeoffToBeCopied.TimeoffTypeId;
            newTimeoff.StartDayDuration = timeoffToBeCopied.StartDayDuration;
            newTimeoff.EndDayDuration = timeoffToBeCopied.EndDayDuration;
            newTimeoff.StartDayResolution = timeoffToBeCopied.StartDayResolution;
            newTimeoff.EndDayResolution = timeoffToBeCopied.EndDayResolution;

            return newTimeoff;
        }

        /// <summary>
        /// GetTimeoffRequestLifecycle
        /// </summary>
        /// <param name="timeOff"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        private TimeoffRequestLifecycle GetTimeoffRequestLifecycle(TimeoffRequest timeOff, Constants.TimeoffStatus status)
        {
            // Finds the entry flagged LastRecord 1. For an existing request whose latest entry has
            // status 3, that entry is overwritten in place; otherwise a new entry is made.
            // BtnSave_Click tells the two apart by checking whether the returned identity is
            // already in the request's list.
            TimeoffRequestLifecycle timeOffLifeCycle = new TimeoffRequestLifecycle();
            //Get The Last Lifecycle of the TimeOff Request
            foreach (TimeoffRequestLifecycle itrationLifeCycle in timeOff.LifecycleDetails)
            {
                if (1 == itrationLifeCycle.LastRecord)
                {
                    timeOffLifeCycle = itrationLifeCycle;
                    break;
                }
            }
            if ((!IsAdd()) && (!IsNull(timeOffLifeCycle)) && (3 == timeOffLifeCycle.Status))
            {
                timeOffLifeCycle = CreateNewLifeCycle(timeOff, status, timeOffLifeCycle);
            }
            else
            {
                timeOffLifeCycle = CreateNewLifeCycle(timeOff, status);
            }
            return timeOffLifeCycle;
        }

        /// <summary>
        /// CreateNewLifeCycle
        /// </summary>
        /// <param name="timeOff"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        private TimeoffRequestLifecycle CreateNewLifeCycle(TimeoffRequest timeOff, Constants.TimeoffStatus status)
        {
            TimeoffRequestLifecycle timeOffLifeCycle = new TimeoffRequestLifecycle();
            return CreateNewLifeCycle(timeOff, status, timeOffLifeCycle);
        }

        /// <summary>
        /// CreateNewLifeCycle
        /// </summary>
        /// <param name="timeOff"></param>
        /// <param name="status"></param>
        /// <param name="timeOffLifeCycle"></param>
        /// <returns></returns>
        private TimeoffRequestLifecycle CreateNewLifeCycle(TimeoffRequest timeOff, Constants.TimeoffStatus status, TimeoffRequestLifecycle timeOffLifeCycle)
        {
            // Stamps the entry as the latest record, handled now by the signed-in employee with
            // the given status, empty comments and no next handler; the workflow path id is a new
            // GUID on each call.
            timeOffLifeCycle.ApproverComments = string.Empty;
            timeOffLifeCycle.CurrentHandlerId = GetEmployeeIdFromUserName();
            timeOffLifeCycle.HandledDate = DateTime.Now;
            timeOffLifeCycle.LastRecord = 1;
            timeOffLifeCycle.NextHandlerId = string.Empty;
            timeOffLifeCycle.Status = (int)status;
            timeOffLifeCycle.WorkflowPathDetailsId = Guid.NewGuid().ToString();
            return timeOffLifeCycle;
        }

        /// <summary>
        /// Validates the TimeOff Request for the Employee.
        /// It can have only one Request Per Day
        /// </summary>
        /// <param name="timeOffToBeSaved">Time Off</param>
        /// <param name="errMessage">Error Message</param>
        /// <returns> True if the Request can be Save</returns>
        private bool CanApply(Model.TimeoffRequest timeOffToBeSaved, out string errMessage)
        {
            // Starts from the Valid message and true; each failing check overwrites the message,
            // so the last failure is the one the caller shows.
            GlobalizationHelper globalHelper = GetGlobalizationHelper();
            errMessage = globalHelper.GetValidationString("Valid");
            bool isTimeOffApplyableSuccessfully = true;

            if (ClndrTimeOffStartDate.SelectedDate != ClndrTimeOffEndDate.SelectedDate)
            {
                if (1 == DdlDaysStart.SelectedIndex) //if 'Select' option selected on start day
                {
                    errMessage = globalHelper.GetValidationString("TimeOffStartDaySeletion");
                    isTimeOffApplyableSuccessfully = false;
                }
                else if (2 == DdlDaysEnd.SelectedIndex) //if 'Select' option selected on end day
                {
                    errMessage = globalHelper.GetValidationString("TimeOffEndDaySeletion");
                    isTimeOffApplyableSuccessfully = false;
                }
            }
            // Days with resolution 5 are checked against the employee's hours per day. Example at
            // 8 hours: "10" parses but exceeds 8 and gives InvalidHoursEntered, while "0" fails
            // parsing and gives InvalidDoubleValue. If both days fail, the end day's message wins.
            if (timeOffToBeSaved.StartDayResolution.Equals(5)
                || timeOffToBeSaved.EndDayResolution.Equals(5))
            {
                Model.Employee employee = EmployeeRepository.FindById(timeOffToBeSaved.EnteredForId);
                double hoursPerDay = employee.HoursPerDay;
                if (timeOffToBeSaved.StartDayResolution.Equals(5))
                {
                    double startDayHours = 0;
                    bool convertedToValue = GetDoublValue(this.TbxStartDayHours, out startDayHours);
                    if (startDayHours > hoursPerDay)
                    {
                        errMessage =
                        globalHelper.GetValidationString("InvalidHoursEntered");
                        isTimeOffApplyableSuccessfully = false;
                    }
                    // The conversion check runs after the range check, so its message replaces the
                    // range message when both apply.
                    if (!convertedToValue)
                    {
                        errMessage = globalHelper.GetValidationString("InvalidDoubleValue");
                        isTimeOffApplyableSuccessfully = false;
                    }
                }
                if (timeOffToBeSaved.EndDayResolution.Equals(5))
                {
                    double endDayHours = 0;
                    bool convertedToValue = GetDoublValue(this.TbxEndDayHours, out endDayHours);
                    if (endDayHours > hoursPerDay)
                    {
                        errMessage =
                            globalHelper.GetValidationString("InvalidHoursEntered");
                        isTimeOffApplyableSuccessfully = false;
                    }
                    if (!convertedToValue)
                    {
                        errMessage = globalHelper.GetValidationString("InvalidDoubleValue");
                        isTimeOffApplyableSuccessfully = false;
                    }
                }
            }
            return isTimeOffApplyableSuccessfully;
        }

        /// <summary>
        /// Class Name	: AddTimeOff
        /// Method Name : IsTimeOffEnabled
        /// Description of the method			: This method checks whether the selected time off type is there in exception type or not
        /// </summary>
        /// <param name="timeOffTypeId"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        private bool IsTimeOffEnabled(string timeOffTypeId, out string errorMessage)
        {
            // A missing exception type gives TimeOffNotExists, and a disabled one gives the
            // DisabledWarning text filled with "Time Off Type" and its name; an enabled type gives
            // an empty message and true.
            bool isEnabled = false;

            GlobalizationHelper globalHelper = GetGlobalizationHelper();
            Belveren.WTO.Model.ExceptionType exceptionType =
                    ExceptionTypeRepository.FindById(timeOffTypeId);
            if (null == exceptionType)
            {
                errorMessage = globalHelper.GetValidationString("TimeOffNotExists");
                isEnabled = false;
            }
            else if (exceptionType.Enabled)
            {
                errorMessage = "";
                isEnabled = true;
            }
            else
            {
                errorMessage = globalHelper.GetValidationString("DisabledWarning");
                errorMessage = string.Format(errorMessage, "Time Off Type", exceptionType.Name);
                isEnabled = false;
            }
            return isEnabled;
        }

        /// <summary>
        /// Class Name	: AddTimeOff
        /// Method Name : IsTimeOffAssigned
        /// Description of the method			: This method checks whether the selected time off type is assigned to the employee in employeetimeofftype table
        /// </summary>
        /// <param name="timeOffTypeId"></param>
        /// <param name="employeeId"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        private bool IsTimeOffAssigned(string timeOffTypeId, string employeeId, out string errorMessage)
        {
            // The assignment must exist and have IsAllowed equal to 1; a missing one reports
            // TimeOffNotExists.
            bool isAssigned = false;

            GlobalizationHelper globalHelper = GetGlobalizationHelper();
            Belveren.WTO.Model.EmployeeTimeOffType empTimeOffType =
                    EmployeeTimeOffTypeRepository.FindByEmployeeAndTimeoffId(employeeId, timeOffTypeId);
            if (null == empTimeOffType)
            {
                errorMessage = globalHelper.GetValidationString("TimeOffNotExists");
                isAssigned = false;
            }
            else if (empTimeOffType.IsAllowed == 1)
            {
                errorMessage = "";
                isAssigned = true;
            }
            else
            {
                string timeOffName = string.Empty;
                // The warning uses the selected type's text, cut before its first opening
                // parenthesis and dropping the character just before it; for example "Vacation
                // (12)" gives "Vacation". With the list hidden, the warning text is left
                // unformatted.
                if (DdlTimeOffType.Visible)
                {
                    timeOffName = DdlTimeOffType.SelectedItem.Text;
                }
                errorMessage = globalHelper.GetValidationString("NotAssignedWarning");
                if (!timeOffName.Equals(string.Empty))
                {
                    errorMessage = string.Format(errorMessage, "Time Off Type",
                        timeOffName.Substring(0, timeOffName.IndexOf("(") - 1));
                }
                isAssigned = false;
            }
            return isAssigned;
        }

        /// <summary>
        /// IsFromMenu
        /// </summary>
        private bool IsFromMenu
        {
            get
            {
                if (IsNull(ViewState["requestedFrom"]))
                {
                    ViewState["requestedFrom"] = Convert.ToString(Request.QueryString["requestedFrom"]);
                }
                return IsNull(ViewState["requestedFrom"]);
            }
            set { ViewState["requestedFrom"] = value; }
        }

        /// <summary>
        /// Validates if the (all) is selected from the employee drop down
        /// this adding of timeoff.
        /// </summary>
        /// <returns></returns>
        private bool IsAValidEmployeeSelected()
        {
            // MORE_OPTION is the entry that opens the employee search in
            // DdlEmployeeName_SelectedIndexChanged rather than naming an employee, so saving or
            // submitting with it selected is refused with a message.
            bool isValid = true;
            GlobalizationHelper helper = GetGlobalizationHelper();
            if (DdlEmployeeName.SelectedItem.Text.Equals(MORE_OPTION))
            {
                isValid = false;
                ShowUIErrorMessage(helper.GetValidationString("InValidEmployeeOptionSelected"));
            }
            return isValid;
        }

        #region Web Form Designer generated code
        /// <summary>
        /// Class Name	: AddTimeOff
        /// Method Name : OnInit
        /// Description of the method			: This method is used to to raise the init event.
        /// </summary>
        /// <param name="e">Event Arguments</param>
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            // Click and date-change handlers are attached here, before base.OnInit, so they are in
            // place on every request before the post-back event that caused the request is raised.
            this.BtnDelete.Click += new System.Web.UI.ImageClickEventHandler(this.BtnDelete_Click);

            this.BtnSubmit.Click += new System.Web.UI.ImageClickEventHandler(this.BtnSubmit_Click);
            this.BtnReSubmit.Click += new System.Web.UI.ImageClickEventHandler(this.BtnReSubmit_Click);
            this.BtnUnSubmit.Click += new System.Web.UI.ImageClickEventHandler(this.BtnUnSubmit_Click);
            this.BtnApprove.Click += new System.Web.UI.ImageClickEventHandler(this.BtnApprove_Click);
            this.BtnReject.Click += new System.Web.UI.ImageClickEventHandler(this.BtnReject_Click);
            this.BtnWithDraw.Click += new System.Web.UI.ImageClickEventHandler(this.BtnWithDraw_Click);
            this.BtnHisEditApprove.Click += new System.Web.UI.ImageClickEventHandler(this.BtnHisEditApprove_Click);
            this.BtnHisEditReject.Click += new System.Web.UI.ImageClickEventHandler(this.BtnHisEditReject_Click);
            this.BtnHisEditSave.Click += new System.Web.UI.ImageClickEventHandler(this.BtnHisEditSave_Click);
            this.BtnHisEdit.Click += new System.Web.UI.ImageClickEventHandler(this.BtnHisEdit_Click);
            this.BtnRefresh.Click += new System.Web.UI.ImageClickEventHandler(this.BtnRefresh_Click);

            this.ClndrTimeOffEndDate.DateChanged += new DateChangedDelegate(this.ClndrTimeOffEndDate_DateChanged);
            this.ClndrTimeOffStartDate.DateChanged += new DateChangedDelegate(this.ClndrTimeOffStartDate_DateChanged);
            
            base.OnInit(e);
        }

        /// <summary>
        /// Class Name	: AddTimeOff
        /// Method Name : InitializeComponent
        /// Description of the method			: Required method for Designer support - do not modify
        ///										 the contents of this method with the code editor
        /// </summary>
        private void InitializeComponent()
        {
            this.DdlEmployeeName.SelectedIndexChanged += new System.EventHandler(this.DdlEmployeeName_SelectedIndexChanged);
            this.BtnSave.Click += new System.Web.UI.ImageClickEventHandler(this.BtnSave_Click);
            this.dgrApproverDetails.ItemDataBound += new DataGridItemEventHandler(this.dgrApproverDetails_ItemDataBound);
            this.Load += new System.EventHandler(this.Page_Load);

        }
        #endregion

        /// <summary>
        /// Method Name     : Authenticate
        /// 
        ///	Description of the Method : This method will do the authentication of the page
        /// </summary>
        public void Authenticate()
        {
            // History mode checks the TimeOffHistory action: missing view-write access redirects
            // to the forbidden page, each forbidden edit, approve or reject item disables its
            // button, and the history button row is shown.
            if (IsHistoricalTimeoff())
            {
                ArrayList forbidden = GetForbiddenActions(Constants.ActionId.TimeOffHistory);

                if(forbidden.Contains(Constants.ActionItemId.ViewWriteAccess))
                {
                    Response.Redirect(Forbidden.URL());
                }

                if (forbidden.Contains(Constants.ActionItemId.Edit))
                {
                    BtnHisEdit.Enabled = false;
                }

                if (forbidden.Contains(Constants.ActionItemId.Approve))
                {
                    BtnHisEditApprove.Enabled = false;
                }

                if (forbidden.Contains(Constants.ActionItemId.Reject))
                {
                    BtnHisEditReject.Enabled = false;
                }

                ShowHistoricalEditButtons(true);
            }
            else
            {
                // Otherwise the forbidden items are gathered across the overtime and time-off
                // actions on subordinates: a forbidden withdraw disables Withdraw, missing
                // view-write access redirects, and the history buttons are hidden.
                ArrayList actionArrayList = new ArrayList();
                actionArrayList.Add(Constants.ActionId.OvertimeAgainstSubordinates);
                actionArrayList.Add(Constants.ActionId.TimeOffAgainstSubordinates);

                Constants.ActionId[] timeoffActions = (Constants.ActionId[])actionArrayList.ToArray(typeof(Constants.ActionId));

                ArrayList forbidden = GetForbiddenActions(timeoffActions);

                if (forbidden.Contains(Constants.ActionItemId.Withdraw))
                {
                    this.BtnWithDraw.Enabled = false;
                }

                if (forbidden.Contains(Constants.ActionItemId.ViewWriteAccess))
                {
                    Response.Redirect(Forbidden.URL());
                }

                ShowHistoricalEditButtons(false);
            }
        }

        /// <summary>
        /// Function to Set Text In Page
        /// </summary>
        /// <remarks>
        /// Function collects all the Label ID values and Sets the text for the Labels.
        /// </remarks>
        private void SetTextInPage()
        {
            GlobalizationHelper globalHelper = GetGlobalizationHelper();
            LblStartDate.Text = globalHelper.GetUIString("LblTimeOffStartDate");
            LblEndDate.Text = (globalHelper.GetUIString("LblTimeOffEndDate"));
            LblTimeOffType.Text = (globalHelper.GetUIString("LblTimeOffType"));
            LblEmployeeName.Text = (globalHelper.GetUIString("LblEmployee"));
            LblNote.Text = (globalHelper.GetUIString("LblNotes"));
            LblTimeoffApprovalHistory.Text = (globalHelper.GetUIString("LblApprovalHistory"));
            LblHistoryEmployeeName.Text = (globalHelper.GetUIString("LblEmployee"));
            LblHistoryStatus.Text = (globalHelper.GetUIString("LblApprovalHistoryStatus"));
            LblActionDate.Text = globalHelper.GetUIString("LblApprovalHistoryActionDate");
            LblApprovalComments.Text = globalHelper.GetUIString("LblApprovalHistoryComments");
            // Only on the first request; afterwards LblPageTitle keeps the title that
            // PopulateForAddTimeOff set, held in view state.
            if (!IsPostBack)
            {
                LblPageTitle.Text = globalHelper.GetUIString("LabelTimeoffDetails");
            }
            // Clicking the history heading calls ShowHideHistory with the ids of the history
            // container and its toggle image.
            LblTimeoffApprovalHistory.Attributes.Add("onClick", "ShowHideHistory('RepeaterDivisor','ImgBtnShowTimesheetHistory')");
            LblHrsTextStart.Text = globalHelper.GetUIString("TrackHoursForAddTimeoff");
            LblHrsTextEnd.Text = globalHelper.GetUIString("TrackHoursForAddTimeoff");
        }

        /// <summary>
        /// ValidInputValues
        /// </summary>
        /// <param name="timeOffToBeSaved"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        private bool ValidInputValues(TimeoffRequest timeOffToBeSaved, out string errorMessage)
        {
            // Each failed check overwrites the message, and an empty employee or enterer fails
            // with an empty message. Example: no type and an end date before the start date report
            // only DateErrorMessage, since the date check runs last.
            GlobalizationHelper globalHelper = GetGlobalizationHelper();
            bool isValid = true;
            errorMessage = string.Empty;

            if (IsEmptyString(timeOffToBeSaved.TimeoffTypeId))
            {
                isValid = false;
                errorMessage = globalHelper.GetValidationString("TimeOffTypeNotSelected");
            }
            if (IsEmptyString(timeOffToBeSaved.EnteredForId))
            {
                isValid = false;
                errorMessage = ""; 
            }
            if (IsEmptyString(timeOffToBeSaved.EnteredById))
            {
                isValid = false;
                errorMessage = "";
            }

            if (timeOffToBeSaved.EndDate.Date.CompareTo(
                timeOffToBeSaved.StartDate.Date) < 0)
            {
                isValid = false;
                errorMessage = globalHelper.GetValidationString("DateErrorMessage");
            }
            return isValid;
        }

        #region UIActions
        /// <summary>
        /// Class Name	: AddTimeOff
        /// Method Name : BtnSave_Click
        /// Description of the method			: Saves the Timeoff Request for an employee
        /// <param name="sender"> sender </param>
        /// <param name="e"> e </param>
        /// </summary>
        private void BtnSave_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {//Defect 10288
            // The empty branch does nothing further because IsAValidEmployeeSelected has already
            // shown its message.
            if (!IsAValidEmployeeSelected())
            {
            }
            else
            {
                GlobalizationHelper globalHelper = GetGlobalizationHelper();
                // Details are built with Regular status, which also marks the request read for the
                // signed-in employee inside GetTimeOffDetailsFromPage.
                TimeoffRequest timeOffToBeSaved = GetTimeOffDetailsFromPage(Constants.TimeoffStatus.Regular);

                if (null == timeOffToBeSaved)// For invalid Input Value.
                {
                    return;
                }
                string isError;
                bool validInput;
                // Field validation runs only for a new request; an edit keeps the stored employee.
                if (IsAdd())
                {
                    isError = string.Empty;
                    validInput = ValidInputValues(timeOffToBeSaved, out isError);
                    if (!validInput)
                    {
                        ShowUIErrorMessage(isError);
                        return;
                    }
                }
                // The lifecycle entry with Regular status is either new or the reused latest
                // entry; isContain stays true only when the returned entry is not yet in the
                // request's list.
                TimeoffRequestLifecycle timeOffLifeCycle = GetTimeoffRequestLifecycle(timeOffToBeSaved, Constants.TimeoffStatus.Regular);
                bool isContain = true;
                foreach (TimeoffRequestLifecycle itrationLifeCycle in timeOffToBeSaved.LifecycleDetails)
                {
                    if (itrationLifeCycle.Identity.ToString().ToLower().Equals((timeOffLifeCycle.Identity.ToString()).ToLower()))
                    {
                        isContain = false;
                        break;
                    }
                }
                if (isContain)
                {
                    // Existing entries go through MarkAllRercordsToOld before the new entry,
                    // already flagged LastRecord 1 by CreateNewLifeCycle, is attached.
                    MarkAllRercordsToOld(timeOffToBeSaved);
                    //Adding the last lifecycle of the TimeOffRequest to the TimeOffRequest
                    timeOffToBeSaved.AddTimeoffLifecycleDetail(timeOffLifeCycle);
                }

                {
                        string canApplyErrorMessage = string.Empty;
                        if (!CanApply(timeOffToBeSaved, out canApplyErrorMessage))
                        {
                            ShowUIErrorMessage(canApplyErrorMessage);
                            return;
                        }
                        // Status 3 is written again right before saving, for edits as well as
                        // adds.
                        timeOffToBeSaved.Status = 3;
                        ValidationResult result = TimeoffRequestRepository.SaveTimeoff(timeOffToBeSaved);
                        if (result.IsValid)
                        {
                            // On success the selected-employee session value is cleared and the
                            // popup closes or moves on with refresh, passing the request so the
                            // approval tab can be chosen.
                            ClearSessionForEmployeeId();
                            SetBoolToCloseThisWindow(true, timeOffToBeSaved);
                        }
                        else
                        {
                            ShowUIErrorMessage(result.AllMessagesAsString("<br>"));
                        }
                }
            }
        }

        /// <summary>
        /// ClearSessionForEmployeeId
        /// </summary>
        /// <remarks> 
        /// To clear the Session value of the Employee Id when adding new Time off Request
        /// </remarks>
        private void ClearSessionForEmployeeId()
        {
            if (Session["SelectedEmployeeId"] != null)
            {
                Session.Remove("SelectedEmployeeId");
            }
        }

        /// <summary>
        /// Class Name	: AddTimeOff
        /// Method Name : BtnSubmit_Click
        /// Description of the method			: Submits the Timeoff Request for the Employee
        /// <param name="sender"> sender </param>
        /// <param name="e"> e </param>
        /// </summary>
        private void BtnSubmit_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            //defect 10288
            if (!IsAValidEmployeeSelected())
            {
            }
            else
            {
                // Built with Submitted status, which skips the read mark in
                // GetTimeOffDetailsFromPage.
                TimeoffRequest timeOffToBeSaved = GetTimeOffDetailsFromPage(Constants.TimeoffStatus.Submitted);
                GlobalizationHelper globalHelper = GetGlobalizationHelper();
                if (null == timeOffToBeSaved) // For invalid Input Value.
                {
                    return;
                }

                string isError;
                bool validInput;
                if (IsAdd())
                {
                    isError = string.Empty;
                    validInput = ValidInputValues(timeOffToBeSaved, out isError);
                    if (!validInput)
                    {
                        ShowUIErrorMessage(isError);
                        return;
                    }
                }

                string canApplyErrorMessage;
                if (!CanApply(timeOffToBeSaved, out canApplyErrorMessage))
                {
                    ShowUIErrorMessage(canApplyErrorMessage);
                    return;
                }

                // For existing requests the selected type must also be enabled and allowed for the
                // request's employee; IsTimeOffAssigned runs only when the type is enabled, so the
                // message shown comes from whichever check failed first.
                if (!IsAdd())
                {
                    if (!IsTimeOffEnabled(DdlTimeOffType.SelectedItem.Value, out canApplyErrorMessage) || !IsTimeOffAssigned(DdlTimeOffType.SelectedItem.Value, timeOffToBeSaved.EnteredForId, out canApplyErrorMessage))
                    {
                        ShowUIErrorMessage(canApplyErrorMessage);
                        return;
                    }
                }

                string submittedBy = GetEmployeeIdFromUserName();
                // The repository submits in the signed-in employee's name; SendNotificationMail
                // may switch the mail to an approve notice when the employee reports to themself.
                ValidationResult validationResult = TimeoffRequestRepository.SubmitTimeoffRequest(timeOffToBeSaved, submittedBy);
                if (validationResult.IsValid)
                {
                    this.SendNotificationMail(Constants.NotificationType.SubmitTimeoff, timeOffToBeSaved, submittedBy);
                    ClearSessionForEmployeeId();
                    SetBoolToCloseThisWindow(true, timeOffToBeSaved);
                }
                else
                {
                    // Messages are appended to whatever the message area already holds, each
                    // followed by <br>.
                    foreach (string message in validationResult.Messages)
                    {
                        MsgError.Text += message + "<br>";
                    }
                }
            }
        }

        /// <summary>
        /// BtnReSubmit_Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnReSubmit_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            // Unlike BtnSubmit_Click, there is no employee-list check, and CanApply runs before
            // ValidInputValues; the type checks always run, since ReSubmit is shown only for
            // stored requests.
            TimeoffRequest timeOffToBeSaved = 
                GetTimeOffDetailsFromPage(Constants.TimeoffStatus.ReSubmitted);
            GlobalizationHelper globalHelper = GetGlobalizationHelper();
            string canApplyErrorMessage = string.Empty;
            if (null == timeOffToBeSaved) // For invalid Input Value.
            {
                return;
            }

            if (!CanApply(timeOffToBeSaved, out canApplyErrorMessage))
            {
                ShowUIErrorMessage(canApplyErrorMessage);
                return;
            }

            string isError = string.Empty;
            bool validInput;
            validInput = ValidInputValues(timeOffToBeSaved, out isError);
            if (!validInput)
            {
                ShowUIErrorMessage(isError);
                return;
            }

            if (!IsTimeOffEnabled(DdlTimeOffType.SelectedItem.Value, out canApplyErrorMessage) || !IsTimeOffAssigned(DdlTimeOffType.SelectedItem.Value, timeOffToBeSaved.EnteredForId, out canApplyErrorMessage))
            {
                ShowUIErrorMessage(canApplyErrorMessage);
                return;
            }

            string reSubmittedBy = GetEmployeeIdFromUserName();

            ValidationResult validationResult = TimeoffRequestRepository.ReSubmitTimeoffRequest(
                timeOffToBeSaved, reSubmittedBy);
            if (validationResult.IsValid)
            {
                // The resubmission is announced with the SubmitTimeoff notification type.
                this.SendNotificationMail(Constants.NotificationType.SubmitTimeoff,
                    timeOffToBeSaved, reSubmittedBy);
                SetBoolToCloseThisWindow(true, timeOffToBeSaved);
            }
            else
            {
                foreach (string message in validationResult.Messages)
                {
                    MsgError.Text += message + "<br>";
                }
            }
        }

        /// <summary>
        /// Class Name	: AddTimeOff
        /// Method Name : BtnUnSubmit_Click
        /// Description of the method			: UnSubmits the Time Off Request.
        /// <param name="sender"> sender </param>
        /// <param name="e"> e </param>
        /// </summary>
        private void BtnUnSubmit_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            // The button is disabled at once, and IsWithDrawn is set in session before the
            // repository call.
            BtnUnSubmit.Enabled = false;
            Session["IsWithDrawn"] = true;
            TimeoffRequest timeOff = TimeOffRequest;
            string submittedBy = GetEmployeeIdFromUserName();
            // Unsubmitting works on the loaded request without reading page edits, and the
            // notification is sent after the call.
            ValidationResult validationResult = TimeoffRequestRepository.UnSubmitTimeoffRequest(timeOff, submittedBy);

            this.SendNotificationMail(Constants.NotificationType.UnSubmitTimeoff, timeOff, submittedBy);
            string mode = GetQueryStringValue("mode");
            // flag is "true", so the reload URL carries parentRefresh=true, and the reopened page
            // refreshes its opener through GetRefreshFlag.
            string flag = "true";
            string requestedFrom = GetQueryStringValue("requestedFrom");
            string id = timeOff.Identity.ToString();
            string showNavigator = GetQueryStringValue("showNavigator");
            string navigatorUrl;

            if (flag.Length > 0)
            {
                navigatorUrl = AddTimeOff.URL(id, flag, mode);
            }
            else
            {
                navigatorUrl = AddTimeOff.URL(id, mode);
            }

            // requestedFrom and showNavigator are carried over only when present, so the reloaded
            // page keeps the same history mode and navigator state. Example: id 42 with no mode,
            // opened from history, becomes
            // AddTimeOff.aspx?id=42&parentRefresh=true&mode=&requestedFrom=TimeOffHistory.
            if (requestedFrom.Length > 0)
            {
                navigatorUrl = navigatorUrl + "&requestedFrom=" + requestedFrom;
            }

            if (showNavigator.Length > 0)
            {
                navigatorUrl = navigatorUrl + "&showNavigator=" + showNavigator;
            }

            // Redirecting back to the page reloads it from the query, so the panels are rebuilt
            // for the unsubmitted status.
            Response.Redirect(navigatorUrl);
        }

        /// <summary>
        /// GetQueryStringValue
        /// </summary>
        /// <param name="queryStringKey"></param>
        /// <returns></returns>
        private string GetQueryStringValue(string queryStringKey)
        {
            // Missing keys give an empty string and present values are trimmed, so callers can
            // test Length without null checks.
            string queryStringValue = string.Empty;
            if (Request.QueryString[queryStringKey] != null)
            {
                queryStringValue = Request.QueryString[queryStringKey].ToString().Trim();
            }
            return queryStringValue;
        }

        /// <summary>
        /// Class Name	: AddTimeOff
        /// Method Name : BtnApprove_Click
        /// Description of the method			: Sets the Time Off balance for the employee to approved and updates the Database
        /// <param name="sender"> sender </param>
        /// <param name="e"> e </param>
        /// </summary>
        private void BtnApprove_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            GlobalizationHelper globalHelper = GetGlobalizationHelper();
            // Approved status skips the read mark; the page values are built first so CanApply and
            // the modification check see what the approver entered.
            TimeoffRequest timeOffToBeSaved = GetTimeOffDetailsFromPage(Constants.TimeoffStatus.Approved);
            if (null == timeOffToBeSaved)
            {
                return;
            }
            string canApplyErrorMessage = string.Empty;
            if (!CanApply(timeOffToBeSaved, out canApplyErrorMessage))
            {
                ShowUIErrorMessage(canApplyErrorMessage);
                return;
            }
            //if only the Approver has modified, then showing modification done by other approver
            //is skipped, as the modification is done by only one person
            if (!TimeoffRequestRepository.ApproverHasModified(timeOffToBeSaved, oldTOR))
            {
                //---First delete the timeOffToBeSaved to avoid http error
                timeOffToBeSaved = null;
                //---Assign timeOffToBeSaved with new object
                timeOffToBeSaved = TimeoffRequestRepository.FindById(TimeOffRequest.Identity.ToString());
            }

            // If ApproverHasModified returned false, the request was reloaded above, so only the
            // note from the page is applied to it.
            timeOffToBeSaved.Notes = GetTextboxValueAsString(TbxNote);
            string modifiedBy = GetEmployeeIdFromUserName();
            ValidationResult validationResult;
            // A non-employee with all-employees permission goes through ProcessTimeOff after the
            // comment length check, and everyone else through ApproveTimeoffRequest; if the length
            // check fails, its result is the one reported.
            if ((!IsTimeOffEmployee()) && HasAllEmployeesPermission())
            {
                validationResult = TimeoffRequestRepository.CheckApproverCommentsLength(GetTextboxValueAsString(TbxApproverComments));
                if (validationResult.IsValid)
                {
                    validationResult = TimeoffRequestRepository.ProcessTimeOff(timeOffToBeSaved, Constants.TimeoffStatus.Approved,
                    modifiedBy, TbxApproverComments.Text, System.DateTime.Now);
                }
            }
            else
            {
                validationResult = TimeoffRequestRepository.ApproveTimeoffRequest(timeOffToBeSaved, TbxApproverComments.Text, modifiedBy);
            }
            if (validationResult.IsValid)
            {
                // Closing without a request argument means the approval tab is not forced.
                this.SendNotificationMail(Constants.NotificationType.ApproveTimeoff, timeOffToBeSaved, modifiedBy);
                SetBoolToCloseThisWindow(true);
            }
            else
            {
                foreach (string message in validationResult.Messages)
                {
                    MsgError.Text += message + "<br>";
                }
            }
        }

        /// <summary>
        /// Class Name	: AddTimeOff
        /// Method Name : BtnReject_Click
        /// Description of the method			: Method Rejects the Time Off Request
        /// <param name="sender"> sender </param>
        /// <param name="e"> e </param>
        /// </summary>
        private void BtnReject_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            GlobalizationHelper globalHelper = GetGlobalizationHelper();
            // Rejection works on the loaded request rather than page values: only the note comes
            // from the page, and the request is marked unread first.
            TimeoffRequest timeOffToBeSaved = TimeOffRequest;
            TimeoffRequestRepository.MarkAsUnread(timeOffToBeSaved);
            string modifiedBy = GetEmployeeIdFromUserName();
            timeOffToBeSaved.Notes = GetTextboxValueAsString(TbxNote);
            ValidationResult validationResult;
            // Same split as in BtnApprove_Click, between ProcessTimeOff with a comment length
            // check and RejectTimeoffRequest.
            if ((!IsTimeOffEmployee()) && HasAllEmployeesPermission())
            {
                validationResult = TimeoffRequestRepository.CheckApproverCommentsLength(GetTextboxValueAsString(TbxApproverComments));
                if (validationResult.IsValid)
                {
                    validationResult = TimeoffRequestRepository.ProcessTimeOff(timeOffToBeSaved, Constants.TimeoffStatus.Rejected,
                    modifiedBy, TbxApproverComments.Text, System.DateTime.Now);
                }
            }
            else
            {
                validationResult = TimeoffRequestRepository.RejectTimeoffRequest(timeOffToBeSaved, TbxApproverComments.Text, modifiedBy);
            }
            if (validationResult.IsValid)
            {
                this.SendNotificationMail(Constants.NotificationType.RejectTimeoff, timeOffToBeSaved, modifiedBy);
                SetBoolToCloseThisWindow(true);
            }
            else
            {
                foreach (string message in validationResult.Messages)
                {
                    MsgError.Text += message + "<br>";
                }
            }
        }

        /// <summary>
        /// Class Name	: AddTimeOff
        /// Method Name : BtnWithDraw_Click
        /// Description of the method			: Withdraws the Time Off Request and updates the Database
        /// <param name="sender"> sender </param>
        /// <param name="e"> e </param>
        /// </summary>
        private void BtnWithDraw_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            // Withdrawing marks the loaded request unread, withdraws it, sends the UnSubmitTimeoff
            // notice and closes with refresh; no page values are read.
            TimeoffRequest timeOffToBeSaved = TimeOffRequest;
            TimeoffRequestRepository.MarkAsUnread(timeOffToBeSaved);
            string modifiedBy = GetEmployeeIdFromUserName();
            TimeoffRequestRepository.WithDrawTimeoffRequest(timeOffToBeSaved, modifiedBy);

            this.SendNotificationMail(Constants.NotificationType.UnSubmitTimeoff, timeOffToBeSaved, modifiedBy);
            SetBoolToCloseThisWindow(true);
        }

        /// <summary>
        /// Class Name	: AddTimeOff
        /// Method Name : BtnDelete_Click
        /// Description of the method			: Deletes the Time Off Request
        /// <param name="sender"> sender </param>
        /// <param name="e"> e </param>
        /// </summary>
        private void BtnDelete_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            GlobalizationHelper globalHelper = GetGlobalizationHelper();
            TimeoffRequest timeOff = TimeOffRequest;
            string deleteErrorMessage = string.Empty;
            // On success the popup closes with refresh; on failure the messages are appended and
            // the page stays open.
            ValidationResult validationResult = TimeoffRequestRepository.DeleteTimeoffRequest(timeOff);
            if (validationResult.IsValid)
            {
                SetBoolToCloseThisWindow(true);
            }
            else
            {
                foreach (string message in validationResult.Messages)
                {
                    MsgError.Text += message + "<br>";
                }
            }
        }

        /// <summary>
        /// Class Name	: AddTimeOff
        /// Method Name : BtnCancel_Click
        /// Description of the method			: Closes the Window
        /// <param name="sender"> sender </param>
        /// <param name="e"> e </param>
        /// </summary>
        private void BtnCancel_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            // The session employee selection is cleared, and the window closes without refreshing
            // the opener.
            ClearSessionForEmployeeId();
            SetBoolToCloseThisWindow(false);
        }
        #endregion

        /// <summary>
        /// RegisterPopupCloseScript
        /// </summary>
        private void RegisterPopupCloseScript(bool needRefresh)
        {
            // The bool becomes lowercase "true" or "false" inside the RefreshAndClose call, the
            // same text the close buttons use; the key limits it to one script per response.
            if (!(IsClientScriptBlockRegistered("CloseNow")))
            {
                RegisterStartupScript("CloseNow", "<script language='javascript'>RefreshAndClose('" + needRefresh.ToString().ToLower() + "');</script>");
            }
        }
        /// <summary>
        /// Filling Description for the Control Visibility
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event Arguments</param>
        private void ClndrTimeOffEndDate_DateChanged(object sender, EventArgs e)
        {
            // Both date pickers route here, so the end-day list follows every date change.
            SetEndDayOffTypeVisibility();
        }

        /// <summary>
        /// SetEndDayOffTypeVisibility
        /// </summary>
        private void SetEndDayOffTypeVisibility()
        {
            // The end-day list is offered only when the end date is after the start date and
            // TORResolution is not 0; otherwise it is hidden and the end hours status is cleared.
            // Example: a start and end on the same day hide it, and moving the end one day later
            // shows it.
            bool EnableChk = false;
            if (ClndrTimeOffEndDate.SelectedDate.Date > ClndrTimeOffStartDate.SelectedDate.Date)
            {
                EnableChk = ((TORResolution.Equals(0)) ? false : true);
            }
            else
            {
                EnableChk = false;
                HdEndDayHoursStatus.Value = false.ToString();
            }
            // When the list returns from hidden, it is reset to its first option.
            if (!(DdlTORResolutionEnd.Visible))
            {
				if(EnableChk)
				{
                    DdlTORResolutionEnd.SelectedIndex = 0;
				}
            }
            DdlTORResolutionEnd.Enabled = EnableChk;
            DdlTORResolutionEnd.Visible = EnableChk;
            // The spans then follow the hidden statuses, including the end status that may have
            // just been cleared.
            SetVisibilityOfSpan(Convert.ToBoolean(HdEndDayHoursStatus.Value), this.DivEndDayHours);
            this.SetVisibilityOfSpan(Convert.ToBoolean(HdStartDayHoursStatus.Value),
                this.DivStartDayHours);
        }

        /// <summary>
        /// RestoreHoursTxtBoxVisibility
        /// </summary>
        private void RestoreHoursTxtBoxVisibility()
        {
            this.SetVisibilityOfSpan(Convert.ToBoolean(HdStartDayHoursStatus.Value),
                this.DivStartDayHours);
            this.SetVisibilityOfSpan(Convert.ToBoolean(HdEndDayHoursStatus.Value), this.DivEndDayHours);
        }

        /// <summary>
        /// ClndrTimeOffStartDate_DateChanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ClndrTimeOffStartDate_DateChanged(object sender, EventArgs e)
        {
            SetEndDayOffTypeVisibility();
        }


        /// <summary>
        /// BtnHisEdit_Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnHisEdit_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            // Switches history mode to editing: the edit panel is filled through EditPopulate,
            // Save replaces Edit, and Print is hidden. Hiding BtnHisEdit is also what makes
            // ApproveOrRejctTORFromHIsEdit save page edits before approving or rejecting.
            DivEditTimeOffRequest.Visible = (true);
            EditPopulate();
            BtnRefresh.Visible = (true);
            BtnHisEdit.Visible = (false);
            BtnHisEditSave.Visible = (true);
            ImgHisSepSaveOrEdit.Visible = (true);
            BtnPrint.Visible = (false);
            DivViewTimeOffRequest.Visible = (false);
            DivApprovalComments.Visible = (true);
        }

        /// <summary>
        /// BtnHisEditCancel_Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnHisEditCancel_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            SetBoolToCloseThisWindow(false);
        }

        /// <summary>
        /// BtnHisEditApprove_Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnHisEditApprove_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            ApproveOrRejctTORFromHIsEdit(Constants.TimeoffStatus.Approved);
        }

        /// <summary>
        /// BtnHisEditReject_Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnHisEditReject_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            ApproveOrRejctTORFromHIsEdit(Constants.TimeoffStatus.Rejected);
        }

        /// <summary>
        /// Approves Or Rejcts TOR From HIs Edit
        /// </summary>
        /// <param name="status"></param>
        private void ApproveOrRejctTORFromHIsEdit(Constants.TimeoffStatus status)
        {
            string empId = GetEmployeeIdFromUserName();
            // While BtnHisEdit is still visible the editor was never opened, so the stored request
            // is processed directly with empty comments; after editing, SaveTimeOff stores the
            // edits first, and newTOR is processed with the approver comments.
            if (BtnHisEdit.Visible)
            {
                ValidationResult validationResult = TimeoffRequestRepository.ProcessTimeOff(TimeOffRequest,
                    status, empId, string.Empty, System.DateTime.Now);
                if (validationResult.IsValid)
                {
                    //send notification
                    Constants.NotificationType type = Constants.NotificationType.ApproveTimeoff;
                    // The notification follows the status: Rejected sends the reject notice,
                    // anything else the approve notice.
                    if (status == Constants.TimeoffStatus.Rejected)
                    {
                        type = Constants.NotificationType.RejectTimeoff;
                    }
                    this.SendNotificationMail(type, TimeOffRequest, empId);

                    SetBoolToCloseThisWindow(true);
                }
                else
                {
                    ShowUIErrorMessage(validationResult.AllMessagesAsString("\n"));
                }
            }
            else
            {
                bool isSaved = SaveTimeOff();
                if (isSaved)
                {
                    // newTOR is set by SaveTimeOff only when its save succeeded.
                    if (null != newTOR)
                    {
                        newTOR.Notes = GetTextboxValueAsString(TbxNote);
                        ValidationResult validationResult = TimeoffRequestRepository.CheckApproverCommentsLength(GetTextboxValueAsString(TbxApproverComments));
                        if (validationResult.IsValid)
                        {
                            validationResult = TimeoffRequestRepository.ProcessTimeOff(newTOR, status, empId,
                            GetTextboxValueAsString(TbxApproverComments), System.DateTime.Now);
                        }
                        if (validationResult.IsValid)
                        {
                            Constants.NotificationType type = Constants.NotificationType.ApproveTimeoff;
                            if (status == Constants.TimeoffStatus.Rejected)
                            {
                                type = Constants.NotificationType.RejectTimeoff;
                            }
                            this.SendNotificationMail(type, newTOR, empId);
                            SetBoolToCloseThisWindow(true);
                        }
                        else
                        {
                            ShowUIErrorMessage(validationResult.AllMessagesAsString("\n"));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// BtnHisEditSave_Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnHisEditSave_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            // On failure SaveTimeOff has already shown the message, and the popup stays open.
            bool isSaved = SaveTimeOff();
            if (isSaved)
            {
                SetBoolToCloseThisWindow(true);
            }
        }

        /// <summary>
        /// to know whether the employee is changed or not
        /// </summary>
        private bool isEmployeeChanged = false;

        /// <summary>
        /// DdlEmployeeName_SelectedIndexChanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DdlEmployeeName_SelectedIndexChanged(object sender, EventArgs e)
        {
            isEmployeeChanged = true;
            string selectedEmployeeId = string.Empty;
            if (ViewState["SelectedEmployeeId"] != null)
            {
                selectedEmployeeId = ViewState["SelectedEmployeeId"].ToString();
            }
            
            // The more-employees entry opens the employee search window at startup and puts the
            // list back on the last real employee.
            if ( (DdlEmployeeName.SelectedItem.Text.Equals(MORE_OPTION)) )
            {
                    this.Page.RegisterStartupScript("MoreWindow", "<script language='javascript'>OpenSelectEmployee();</script>");
                    if (ViewState["LastSelected"] != null)
                    {
                        // The current item is deselected before another is selected, since the
                        // list cannot render with two selected items.
                        DdlEmployeeName.SelectedItem.Selected = false;
                        DdlEmployeeName.Items.FindByValue(ViewState["LastSelected"].ToString()).Selected = true;
                    }
            }
            else if ( (DdlEmployeeName.SelectedItem.Text.Equals(DASH_LINE)) )
            {
                // Picking the dash separator returns the list to the employee stored in view state
                // under SelectedEmployeeId, when one is stored.
                if (selectedEmployeeId != null && selectedEmployeeId != string.Empty)
                {
                    DdlEmployeeName.SelectedItem.Selected = false;
                    DdlEmployeeName.Items.FindByValue(selectedEmployeeId).Selected = true;
                }
            }
            else
            {
                // A real employee becomes LastSelected, the type list is reloaded for them, and
                // the status display is recomputed.
                ViewState["LastSelected"] = DdlEmployeeName.SelectedValue;
                FillAllTimeOffTypes(DdlTimeOffType, DdlEmployeeName.SelectedValue);
                ShowUpdatedStatus(false);
            }
        }

        /// <summary>
        /// DdlTORResolutionStart_SelectedIndexChanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DdlTORResolutionStart_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.DdlTORResolutionStart.SelectedValue.Equals(((int)Constants.TORResolution.Hours).ToString()))
            {
                this.DivStartDayHours.Style["visibility"] = "visible";
            }
            else
            {
                this.DivStartDayHours.Style["visibility"] = "hidden";
            }
        }

        /// <summary>
        /// DdlTORResolutionEnd_SelectedIndexChanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DdlTORResolutionEnd_SelectedIndexChanged(object sender, EventArgs e)
        {
            if(this.DdlTORResolutionEnd.SelectedValue.Equals(((int)Constants.TORResolution.Hours).ToString()))
            {
            }
        }
        
        /// <summary>
        /// Sets the visibility of the specified span tag
        /// </summary>
        /// <param name="visibility">true/false</param>
        /// <param name="spnHours">Span tag</param>
        private void SetVisibilityOfSpan(bool visibility, HtmlGenericControl spnHours)
        {
            // Uses the CSS visibility style rather than Visible, so the span is still rendered and
            // can be shown again on the client.
            spnHours.Style["visibility"] = (visibility) ? "visible" : "hidden";
        }

        /// <summary>
        /// send the notification if needed
        /// </summary>
        /// <param name="notificationType"></param>
        /// <param name="timeoff"></param>
        /// <param name="currentEmployeeId"></param>
        private void SendNotificationMail(Constants.NotificationType notificationType, TimeoffRequest timeoff, string currentEmployeeId)
        {
            // A submit notice becomes an approve notice when the employee's ReportingTo is their
            // own id.
            if (notificationType == Constants.NotificationType.SubmitTimeoff)
            {
                Model.Employee employee = EmployeeRepository.FindById(timeoff.EnteredForId);
                if (timeoff.EnteredForId.Equals(employee.ReportingTo))
                {
                    notificationType = Constants.NotificationType.ApproveTimeoff;
                }
            }
            TimeOffEmailNotificationHelper helper = new TimeOffEmailNotificationHelper(
                    notificationType, timeoff, currentEmployeeId);
            helper.SendNotificationMail();
        }

        /// <summary>
        /// ReBuildHistoryDataGrid
        /// </summary>
        /// <param name="tor"></param>
        private void ReBuildHistoryDataGrid(TimeoffRequest tor)
        {
            if (null != tor)
            {
                // The lifecycle entries are copied to an ArrayList so they can be ordered with
                // TimeOffLifecycleSorter before binding as a typed array.
                ArrayList lifeCycleList = new ArrayList();
                lifeCycleList.AddRange(tor.LifecycleDetails);
                lifeCycleList.Sort(new TimeOffLifecycleSorter());
                Belveren.WTO.Model.TimeoffRequestLifecycle[] timeoffrequestlifecycles =
                 (Belveren.WTO.Model.TimeoffRequestLifecycle[])lifeCycleList.ToArray(typeof(Belveren.WTO.Model.TimeoffRequestLifecycle));
                this.dgrApproverDetails.DataSource = (timeoffrequestlifecycles);
                dgrApproverDetails.DataBind();

                // The history section is hidden when binding produced no rows.
                if (this.dgrApproverDetails.Items.Count < 1)
                {
                    DivTimeOffHistory.Visible = false;
                }
                else
                {
                    DivTimeOffHistory.Visible = true;
                }
            }
        }

        /// <summary>
        /// dgrApproverDetails_ItemDataBound
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgrApproverDetails_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            if (this.IsRowAnItem(e.Item))
            {
                // Cell 1 holds the status number and is replaced by its enum name, with Withdrawn
                // shown as TOEdited and ReSubmitted shown as Submitted; a number with no enum
                // member shows as the number itself.
                Constants.TimeoffStatus status = (Constants.TimeoffStatus)Convert.ToInt32(e.Item.Cells[1].Text);
                
                if (status.Equals(Constants.TimeoffStatus.Withdrawn))
                {
                    status = Constants.TimeoffStatus.TOEdited;
                }
                if (status.Equals(Constants.TimeoffStatus.ReSubmitted))
                {
                    status = Constants.TimeoffStatus.Submitted;
                }
                e.Item.Cells[1].Text = status.ToString();
                // Cell 2's date is parsed and re-rendered as the user's date format plus "
                // hh:mm:ss tt" in the invariant culture, so the date is followed by a 12-hour time
                // with AM or PM.
                StringBuilder dateFormat = new StringBuilder();
                dateFormat.Append(UserDateFormat);
                dateFormat.Append(" hh:mm:ss tt");
                DateTime statusDate = Convert.ToDateTime(e.Item.Cells[2].Text);
                e.Item.Cells[2].Text = statusDate.ToString(dateFormat.ToString(), System.Globalization.DateTimeFormatInfo.InvariantInfo);
            }
        }

        /// <summary>
        /// ReturnWorkingHoursForEmployee
        /// </summary>
        /// <param name="employeeId"></param>
        /// <returns></returns>
        private double ReturnWorkingHoursForEmployee(string employeeId)
        {
            // Returns 0 when no employee matches the id, so hours derived from it become 0.
            double workingHours = 0;
            Model.Employee employee = EmployeeRepository.FindById(employeeId);
            if (null != employee)
            {
                workingHours = employee.HoursPerDay;
            }
            return workingHours;
            }

        /// <summary>
        /// CreateAndValidateCurrentTimeOff
        /// </summary>
        /// <returns></returns>
        private TimeoffRequest CreateAndValidateCurrentTimeOff()
        {
            bool isValid = true;
            string errorMessage = string.Empty;

            string empid;
            // Each value comes from the edit control when it is visible, and otherwise from the
            // hidden inputs filled by SetHiddenControlValues, so the status display works in view
            // and edit mode alike.
            if (DdlEmployeeName.Visible)
                empid = DdlEmployeeName.SelectedValue;
            else
                empid = HdUserId.Value;
            
            string enteredBy = GetEmployeeIdFromUserName();
            DateTime startDate = this.ClndrTimeOffStartDate.Visible
                ? ClndrTimeOffStartDate.SelectedDate
                : System.Convert.ToDateTime(this.hdStartDate.Value);
            DateTime endDate = this.ClndrTimeOffEndDate.Visible
                ? ClndrTimeOffEndDate.SelectedDate
                :System.Convert.ToDateTime(this.hdEndDate.Value);
            
            int startDayOff;
            int endDayOff;
            
            // A missing hidden resolution defaults to 1 for the start day and to 0 for the end
            // day.
            int startDayRes = this.DdlTORResolutionStart.Visible
                ? Convert.ToInt32(this.DdlTORResolutionStart.SelectedValue)
                : this.HdStartDayResolution.Value.Length == 0
                ? 1
                : Convert.ToInt32(this.HdStartDayResolution.Value);

            // The day-off flags are passed as 0 for both days; the repository call below sets the
            // day durations.
            startDayOff = 0;
            endDayOff = 0;
            string id = this.hdTimeOffId.Value;
            GlobalizationHelper globalHelper = GetGlobalizationHelper();
            double hoursPerDay = this.ReturnWorkingHoursForEmployee(empid);
            double startHours;
            // Hours come from the text box when its span is on; otherwise from the stored day
            // fraction times hours per day. Example: a stored 0.5 at 8 hours per day gives 4, and
            // an empty hidden value gives 0.
            if (Convert.ToBoolean(HdStartDayHoursStatus.Value))
            {
                isValid = GetDoublValue(this.TbxStartDayHours, out startHours);
                
                if (!isValid)
                {
                    this.ShowUIErrorMessage(
                        string.Format(globalHelper.GetValidationString("InvalidHoursValidation"),
                        globalHelper.GetUIString("LblStartDayHours")));
                    // A null return tells ShowUpdatedStatus to stop without updating the display;
                    // the message is already shown.
                    return null;
                }
            }
            else
            {
                startHours = this.HdStartDayDuration.Value.Length == 0 ? 0 :
                     Convert.ToDouble(this.HdStartDayDuration.Value) * (hoursPerDay);
            }


            int endDayRes = this.DdlTORResolutionEnd.Visible
                ? Convert.ToInt32(this.DdlTORResolutionEnd.SelectedValue)
                : this.HdEndDayResolution.Value.Length == 0
                ? 0
                : Convert.ToInt32(this.HdEndDayResolution.Value);
            double endHours;
            if (Convert.ToBoolean(HdEndDayHoursStatus.Value))
            {
                isValid = GetDoublValue(this.TbxEndDayHours, out endHours);
                if (!isValid)
                {
                    this.ShowUIErrorMessage(
                        string.Format(globalHelper.GetValidationString("InvalidHoursValidation"),
                        globalHelper.GetUIString("LblEndDayHours")));
                    return null;
                }
            }
            else
            {
                endHours = this.HdEndDayDuration.Value.Length == 0 ? 0 :
                    Convert.ToDouble(this.HdEndDayDuration.Value) * (hoursPerDay);
            }
 
 
            int status = 0;
            if (this.hdTimeOffStatus.Value.Length > 0)
            {
                status = Convert.ToInt32(this.hdTimeOffStatus.Value);
            }
            
            string timeOffTypeId = this.DdlTimeOffType.Visible
                ? DdlTimeOffType.SelectedValue : this.hdTimeOffType.Value;
            // The end date becomes asOfDate before the request object is built.
            this.asOfDate = endDate;
            // MyTimeOffStatusRepository builds the request object from these values; its notes are
            // then blanked.
            TimeoffRequest currentTimeOff = MyTimeOffStatusRepository.ReturnTimeOffRequestObject(
                 empid, enteredBy, startDate, startDayOff.ToString(), startDayRes,
                 startHours, endDate, endDayOff.ToString(), endDayRes, endHours,
                 status, timeOffTypeId);
            currentTimeOff.Notes = string.Empty;
            double duration;
            // The duration is recomputed as in GetTimeOffDetailsFromPage and handed to the status
            // display as DurationOfTOR, and the day hours it returns replace the object's day
            // durations.
            TimeoffRequestRepository.NewGetDurationOfTheTimeOff(currentTimeOff.StartDate.Date,
                currentTimeOff.EndDate.Date, currentTimeOff.EnteredForId, true,
                currentTimeOff.StartDayResolution, currentTimeOff.EndDayResolution,
                ref startHours, ref endHours, true, out duration);
            currentTimeOff.StartDayDuration = startHours;
            currentTimeOff.EndDayDuration = endHours;
            timeOffStatusDisplay.DurationOfTOR = duration;
            return currentTimeOff;
        }

        /// <summary>
        /// ShowUpdatedStatus
        /// </summary>
        /// <param name="ShowErrorMessage"></param>
        private void ShowUpdatedStatus(bool ShowErrorMessage)
        {
            TimeoffRequest timeOff = null;
            GlobalizationHelper globalHelper = GetGlobalizationHelper();
            string validationError = string.Empty;
            // The status section and its heading are shown even when the request cannot be built.
            this.DivUpdateStatus.Visible = true;
            this.LblUpdateStatus.Text = globalHelper.GetUIString("LblViewTimeOff");
            timeOff = this.CreateAndValidateCurrentTimeOff();
            if (null == timeOff)
            {
                return;
            }
            ValidationResult result;
            string validity = string.Empty;
            string id = this.hdTimeOffId.Value;
            // Errors are checked and shown only on an explicit refresh, since the populate paths
            // pass false. The checks run in the order ValidInputValues, CanApply, join date, and
            // the first failure stops here.
            if (ShowErrorMessage)
            {
                bool isValid = this.ValidInputValues(timeOff, out validationError);
                if (!isValid)
                {
                    ShowUIErrorMessage(validationError);
                    return;
                }

                validationError = string.Empty;
                    if (!this.CanApply(timeOff,out validationError))
                {
                    this.ShowUIErrorMessage(validationError);
                    return;
                }
                ValidationResult tempValResult
                    = timeOff.CheckIfTimeOffEnteredBeforeJoinDate();
                validationError = string.Empty;
                    validationError = tempValResult.AllMessagesAsString("<br>");
                if (validationError.Length > 0)
                {
                    ShowUIErrorMessage(validationError);
                    return;
                }
            }
            // CanApplyTimeOff gets the request id for an edit and an empty string for an add.
            if (id.Length == 0)
            {
                result = timeOff.CanApplyTimeOff(string.Empty);// for add
            }
            else
            {
                result = timeOff.CanApplyTimeOff(id);   // for edit
            }
            validity = result.AllMessagesAsString("<br>");
            if (validity.Length > 0)
            {
                if (ShowErrorMessage)
                {
                    ShowUIErrorMessage(validity);
                }
            }

            // The display receives the request, its dates and id, whether it is new and valid, the
            // view mode taken from the refresh button, and the stored duration from
            // PopulateViewControls, which is 0 when that method did not run in this request.
            timeOffStatusDisplay.StartDate = timeOff.StartDate;
            timeOffStatusDisplay.EndDate = timeOff.EndDate;
            timeOffStatusDisplay.CurrentTimeOff = timeOff;
            timeOffStatusDisplay.TORId = id;
            timeOffStatusDisplay.IsNewTOR = (id.Length == 0) ? true : false;
            timeOffStatusDisplay.IsValidTOR = (validity.Length == 0) ? true : false;
            timeOffStatusDisplay.IsTimeOffInHours = true;
            timeOffStatusDisplay.TimeOffInViewMode = !BtnRefresh.Visible;
            timeOffStatusDisplay.DurationInDB = this.calculatedDuration;
            timeOffStatusDisplay.DisplayTimeOffStatus();
        }

        /// <summary>
        /// GetTextboxValueAsString
        /// </summary>
        /// <param name="textBox"></param>
        /// <returns></returns>
        private string GetTextboxValueAsString(TextBox textBox)
        {
            // Whitespace-only input becomes an empty string; any other input is returned trimmed.
            string textBoxValue = textBox.Text;
            if (string.Empty == textBoxValue.Trim())
            {
                return string.Empty;
            }
            return (Convert.ToString(textBoxValue.Trim()));
        }

        /// <summary>
        /// BtnRefresh_Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnRefresh_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            // Refresh is the caller that passes true, so validation errors are shown here along
            // with the updated status.
            this.ShowUpdatedStatus(true);
        }

        /// <summary>
        /// Variable to hold AsOfDate.
        /// </summary>
        private DateTime asOfDate = DateTime.Today;

        /// <summary>
        /// pageRequestedFrom
        /// </summary>
        private string pageRequestedFrom = string.Empty;

        /// <summary>
        /// newTOR
        /// </summary>
        private TimeoffRequest newTOR = null;

        /// <summary>
        /// Old TOR
        /// </summary>
        private TimeoffRequest oldTOR = null;

        /// <summary>
        /// List of tool tips to be attached to this page
        /// </summary>
        private Hashtable toolTipTable = new Hashtable();
    }
}
