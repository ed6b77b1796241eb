namespace Belveren.WTO.UI {
    using System;
    using System.Collections;
    using System.Web;
    using System.Web.UI.HtmlControls;
    using Platform.Util;
    using Belveren.WTO.Globalization;

    /// <summary>
    /// Code behind for the FatalError.aspx page.
    /// </summary>
    public class FatalError : System.Web.UI.Page {
        #region Constants

        /// <summary>
        /// Session key to access last exception.
        /// </summary>
        public static string LAST_ERROR_KEY = "lastError";

        /// <summary>
        /// Warning message of Guid size.
        /// </summary>
        private const string GUID_ERROR_MESSAGE = "Guid should contain 32 digits";

        #endregion

        #region Controls

        /// <summary>
        /// Sub title label.
        /// </summary>
        protected System.Web.UI.WebControls.Label LblErrorMessage;

        /// <summary>
        /// Popup label.
        /// </summary>
        protected System.Web.UI.WebControls.Label LblPopupErrorMessage;

        /// <summary>
        /// Full info label.
        /// </summary>
        protected System.Web.UI.WebControls.Label LblFullErrorInfo;

        /// <summary>
        /// The datalist to hold the exception hierarchy.
        /// </summary>
        protected System.Web.UI.WebControls.DataList exceptionList;

        /// <summary>
        /// The heading label.
        /// </summary>
        protected System.Web.UI.WebControls.Label LblPageTitle;

        /// <summary>
        /// Top cap control to display page title.
        /// </summary>
        protected UserControls.TopCap TopCap1;

        /// <summary>
        /// Browser title of the page.
        /// </summary>
        protected System.Web.UI.WebControls.Literal LtPageTitle;

        /// <summary>
        /// Close error window button.
        /// </summary>
        protected Platform.Web.Controls.RiButton BtnClose;

        /// <summary>
        /// Back to previous page button.
        /// </summary>
        protected Platform.Web.Controls.RiButton BtnBack;

        /// <summary>
        /// Fineprint area.
        /// </summary>
        protected HtmlGenericControl SpnFineprint;

        #endregion

        #region URL
        /// <summary>
        /// Base URL for the page.
        /// </summary>
        /// <returns>The relative path of this page.</returns>
        public static string URL() {
            return "FatalError.aspx";
        }

        /// <summary>
        /// Used to create the URL to the page.
        /// </summary>
        /// <param name="redirectTo">URL to redirect to.</param>
        /// <returns>The relative path and query string to call this page.</returns>
        public static string URL(string redirectTo) {
            // The target is appended exactly as passed, so a caller with '&' or '#' in it must
            // encode it first.
            return FatalError.URL() + "?redirectTo=" + redirectTo;
        }
        #endregion

        #region Page_Method

        /// <summary>
        /// Page_Load is called on each postback or reload of the page.
        /// </summary>
        /// <param name="sender">The initiating object.</param>
        /// <param name="e">Arguments from the event handler.</param>
        private void Page_Load(object sender, System.EventArgs e) {
            SetTextInPage();
            // Only a non-empty redirectTo that UrlValidation.IsLocal accepts drives the Back
            // button. Anything else falls back to browser history.
            if(Request.QueryString["redirectTo"] != null && Request.QueryString["redirectTo"].Length > 0 && UrlValidation.IsLocal(Request.QueryString["redirectTo"])) {
                // JavaScriptStringEncode escapes quotes, so the value cannot close the
                // single-quoted literal in this handler. "return false" stops the button from
                // posting back.
                BtnBack.Attributes.Add("onclick", "document.location.href ='" + HttpUtility.JavaScriptStringEncode(Request.QueryString["redirectTo"]) +"';return false;");
            } else {
                BtnBack.Attributes.Add("onclick","history.back(); return false;");
            }
            BtnClose.Attributes.Add("onclick", "window.close(); return false;");
            try {
                // If nothing is stored under the key, the list binds empty. A stored value that is
                // not an Exception makes this cast throw.
                Exception ex = (Exception) this.Session[LAST_ERROR_KEY];
                ArrayList exceptionArray = new ArrayList();
                // For the Guid-size message only a new exception with the same text is listed. It
                // has no stack trace and no inner exceptions, so that detail is never shown.
                if (ex != null && ex.Message.IndexOf(GUID_ERROR_MESSAGE) >= 0) {
                    exceptionArray.Add(new Exception(ex.Message));
                } else if (ex != null) {
                    exceptionArray.Add(ex);
                    // Rows run from the outermost exception inwards, one row per level of the
                    // InnerException chain.
                    while (ex != null && ex.InnerException != null) {
                        Exception innerException = ex.InnerException;
                        exceptionArray.Add(innerException);
                        ex = innerException;
                    }
                }
                exceptionList.DataSource = exceptionArray;
            } finally {
                // Binding happens even if reading the session throws. The DataSource then stays
                // unset and the list renders empty while the exception still propagates.
                exceptionList.DataBind();
            }
        }
		
        #endregion

        #region Event Handlers

        /// <summary>
        /// Initialize any UI controls created.
        /// </summary>
        /// <param name="e">Arguments from the event handler.</param>
        override protected void OnInit(EventArgs e) {
            //
            // CODEGEN: The following control wireup required to support the ASP.NET Web
            // Form Designer.
            //
            this.InitializeComponent();
            base.OnInit(e);
        }
		
        /// <summary>
        /// Initialize the control event handlers.
        /// </summary>
        private void InitializeComponent() {    
            this.exceptionList.ItemDataBound += new System.Web.UI.WebControls.DataListItemEventHandler(this.exception_ItemDataBound);
            this.Load += new System.EventHandler(this.Page_Load);
        }

        /// <summary>
        /// Called for each node of the exception hierarchy that is rendered.  Displays message and stack trace info.
        /// </summary>
        /// <param name="sender">The initiating object.</param>
        /// <param name="e">Arguments from the event handler.</param>
        private void exception_ItemDataBound(object sender, System.Web.UI.WebControls.DataListItemEventArgs e) {
            Exception ex = e.Item.DataItem as Exception;
            if(ex != null) {
                // The item template must contain Literal "message", Literal "stackTrace" and Label
                // "LblStackTrace". Otherwise these casts or the property sets below throw.
                System.Web.UI.WebControls.Literal message = (System.Web.UI.WebControls.Literal) e.Item.FindControl("message");
                message.Text = ex.Message;

                System.Web.UI.WebControls.Literal stackTrace = (System.Web.UI.WebControls.Literal) e.Item.FindControl("stackTrace");
                System.Web.UI.WebControls.Label LblStackTrace = (System.Web.UI.WebControls.Label) e.Item.FindControl("LblStackTrace");
                var stackTraceString = ex.StackTrace == null ? string.Empty : ex.StackTrace.Replace("at ", "\n").Replace("in ","\n\tfile: ").Replace(":line ","\n\tline: ");
                // The pre element keeps the inserted line breaks and tabs when rendered.
                stackTrace.Text = stackTraceString.Length > 0 ? "<br><pre>" + stackTraceString + "</pre>" : string.Empty;
                LblStackTrace.Visible = ex.StackTrace == null ? false : true;
            }
        }
		
        #endregion

        #region Private Methods

        /// <summary>
        /// Sets appropriate messages in the UI.
        /// </summary>
        private void SetTextInPage() {
            GlobalizationHelper globalizationHelper = new GlobalizationHelper(this.Request.UserLanguages);
            
            // ErrorMessage is a format string whose {0}, if present, receives the Calendar URL.
            // Literal braces in the resource would make string.Format throw.
            LblErrorMessage.Text = string.Format(globalizationHelper.GetUIString("ErrorMessage"), Calendar.URL());
            LblPopupErrorMessage.Text = globalizationHelper.GetUIString("ErrorMessageForPopups");
            LblFullErrorInfo.Text = globalizationHelper.GetUIString("TitleFullErrorInformation");
            LblPageTitle.Text = globalizationHelper.GetUIString("PageTitleError");
            TopCap1.Title = globalizationHelper.GetUIString("ErrorReporting");
            // The title literal is looked up and null-checked, so markup without LtPageTitle still
            // loads.
            System.Web.UI.WebControls.Literal ctlPageTitle = (System.Web.UI.WebControls.Literal)FindControl("LtPageTitle");
            if (null != ctlPageTitle) { ctlPageTitle.Text = "<title>" + globalizationHelper .GetUIString("TitleProductName") + "</title>"; }
        }
		
        #endregion
    }
}
