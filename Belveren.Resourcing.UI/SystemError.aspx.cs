/*
 * Shows a static error page and fills in only the fine-print application and company names from
 * localized resources. It runs no permission check and reads no request data.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Resources;
using System.Web;
using System.Web.Caching;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Belveren.Resourcing.UI;
using Belveren.Resourcing.UI.UserControls;
using Belveren.Resourcing.UI.GUIHelper;
using Belveren.Resourcing.UI.Security;
using Belveren.Resourcing.UI.Helper;

namespace Belveren.Resourcing.UI
{
	public class SystemError : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Literal lblCopyright;
		protected System.Web.UI.WebControls.Literal lblPageTitle;
		protected System.Web.UI.WebControls.Literal lblCopyrightAppName;
		protected Belveren.Resourcing.UI.UserControls.FinePrint FinePrint;

		#region Page Load
		/// <summary>
		/// Load only fills text; the page content itself comes from its markup.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			SetPageText();
		}
		#endregion

		#region SetPageText            
		private void SetPageText() 
		{
			GlobalizationHelper gbh = new GlobalizationHelper(this);           
			FinePrint.ApplicationName = gbh.GetString("ResourceManagement");
			FinePrint.CompanyName     = gbh.GetString("Copyright");
		}
		#endregion

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent attaches the Load handler, which must happen before the Load event
		/// fires.
		/// </summary>
		override protected void OnInit(EventArgs e)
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
	}
}
