using System;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Reflection;
using System.Resources;
using System.Threading;
using Belveren.Platform.Util;
using Belveren.Resourcing.Util;
using Belveren.Resourcing.UI.Helper;
using Belveren.Resourcing.UI.UserControls;
using Belveren.Resourcing.Service;
using Belveren.Resourcing.Model;

namespace Belveren.Resourcing.UI
{
	public class About : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Literal lblPageTitle;
		protected System.Web.UI.WebControls.Literal litCopyright;
		protected System.Web.UI.WebControls.Literal litCopyrightWarning;
		protected System.Web.UI.WebControls.Label lblLoggedInUser;
		protected Belveren.Resourcing.UI.UserControls.FinePrint FinePrint;

        /// <summary>
        /// Static so other pages can build a link to this page without an instance.
        /// </summary>
        public static string URL()
        {
            return "About.aspx";
        }

		private void Page_Load(object sender, System.EventArgs e)
		{
			SetPageText();
		}

		private void SetPageText()
		{
			GlobalizationHelper globalizationHelper = new GlobalizationHelper(this);

			// set page title
			lblPageTitle.Text = string.Format(globalizationHelper.GetString("PageTitleAbout"), Assembly.GetAssembly(typeof(SystemInformation)).GetName().Version.ToString());

			// set user id
			lblLoggedInUser.Text = globalizationHelper.GetString("LoggedInAs") + " " + System.Threading.Thread.CurrentPrincipal.Identity.Name;

			// set up fine print details
			FinePrint.ApplicationName = globalizationHelper.GetString("ResourceManagement");
			FinePrint.CompanyName = globalizationHelper.GetString("Copyright");

			// set text for all copy
			litCopyright.Text = globalizationHelper.GetString("AboutCopyright");
			litCopyrightWarning.Text = globalizationHelper.GetString("AboutWarning");
		}

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent runs before base.OnInit so Page_Load is already attached when the
		/// Load event fires.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
