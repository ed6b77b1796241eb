using System;
using Belveren.Platform;
using Belveren.WTO.Globalization;

namespace Belveren.WTO.UI
{
	public class PageNotFound : BasePage
	{
        protected System.Web.UI.WebControls.Label LblHeading;

        /// <summary>
        /// Relative page name, for building links or redirects to this page.
        /// </summary>
        public static string URL()
        {
            return "PageNotFound.aspx";
        }

        private void Page_Load(object sender, System.EventArgs e)
        {
            // The heading is localized from the "PageNotFound" UI string before the HTML headers
            // are added.
            SetTextInPage();
            AddHTMLHeaders();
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


        private void SetTextInPage()
        {
            GlobalizationHelper helper = GetGlobalizationHelper();          
            LblHeading.Text = helper.GetUIString("PageNotFound");
        }
	}
}
