/*
 * Renders the access-denied page. The back button returns to the previous browser page without a
 * postback. On the first request only, the page sets the session cookie through a newly created
 * BasePage and writes a localized product name into the LtPageTitle literal, if the markup has
 * one.
 */
using System;
using System.Web;
using Belveren.WTO.Globalization;
namespace Belveren.WTO.UI {
    /// <summary>
    /// Page shown when access to a page is denied.
    /// </summary>
    public class Forbidden : System.Web.UI.Page {
        #region Controls

        protected System.Web.UI.WebControls.Literal lblForbidden;
        protected System.Web.UI.WebControls.Literal lblCopyrightAppName;
        protected System.Web.UI.WebControls.Literal lblCopyright;
        protected Belveren.Platform.Web.Controls.RiButton BtnBack;
        protected System.Web.UI.HtmlControls.HtmlTableCell tdFormsAuth;
        protected System.Web.UI.WebControls.Literal lblErrorMessage;
        #endregion
        #region Event Handlers
        /// <summary>
        /// The back button calls history.back() in the browser and returns false, so clicking it
        /// never posts back. The cookie and title work runs only on the first request, not on
        /// postbacks.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e) {
            BtnBack.Attributes.Add("onclick","history.back(); return false;");
            if(!IsPostBack) {
                BasePage basePage = new BasePage();
                basePage.SetSessionCookie();
                this.ChangePageTitle();

            }
        }
        #endregion
        
        #region Web Form Designer generated code


        override protected void OnInit(EventArgs e) {
              InitializeComponent();
            base.OnInit(e);
        }
        private void InitializeComponent() {    
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion
        #region URL
        public static string URL() {
            return "Forbidden.aspx";
        }
        #endregion

        #region Localize
        /// <summary>
        /// When there is no current HTTP context, this uses the parameterless helper instead of
        /// reading the UserLanguages of a request that does not exist.
        /// </summary>
        private GlobalizationHelper GetGlobalizationHelper() {
            if (HttpContext.Current == null) {
                return new GlobalizationHelper();
            } else { 
                return new GlobalizationHelper(HttpContext.Current.Request.UserLanguages);
            }
        }
        private void ChangePageTitle() {
            GlobalizationHelper globalizationHelper = this.GetGlobalizationHelper();
            
            // FindControl returns null when the markup has no LtPageTitle control; the title is
            // then left as it is.
            System.Web.UI.WebControls.Literal ctlPageTitle = (System.Web.UI.WebControls.Literal) this.FindControl("LtPageTitle");
            if (null != ctlPageTitle) { ctlPageTitle.Text = "<title>" + globalizationHelper.GetUIString("TitleProductName") + "</title>"; }
        }
        #endregion
    }
}
