using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Belveren.WTO.Globalization;


namespace Belveren.WTO.UI
{
    /// <summary>
    /// Summary for PageUnderConst Page
    /// </summary>
    public class PageUnderConst : System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.Button nt;

        private void Page_Load(object sender, System.EventArgs e)
        {
            if (!IsPostBack)
            {
                // This page derives from Page rather than BasePage, so a separate BasePage is
                // created just to set the session cookie, and only on the first request.
                BasePage basePage = new BasePage();
                basePage.SetSessionCookie();
                ChangePageTitle();
            }
        }

        #region Web Form Designer generated code
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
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

        private Belveren.WTO.Globalization.GlobalizationHelper GetGlobalizationHelper()
        {
            // Without a request context there are no browser languages, so the helper falls back
            // to its defaults.
            if (HttpContext.Current == null)
                return new GlobalizationHelper();
            else
                return new Belveren.WTO.Globalization.GlobalizationHelper(HttpContext.Current.Request.UserLanguages);
        }

        private void ChangePageTitle()
        {
            GlobalizationHelper helper = GetGlobalizationHelper();
            Literal pageTitle = (Literal)this.FindControl("LtPageTitle");
            // The title changes only if the markup has LtPageTitle; a non-Literal control with
            // that ID makes the cast throw.
            if (pageTitle != null)
            {
                pageTitle.Text = "<title>" + helper.GetUIString("TitleProductName") + "</title>";
            }
        }
    }
}
