using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace Belveren.Resourcing.UI
{
	/// <summary>
	/// Summary description for Forbidden.
	/// </summary>
	public class Forbidden : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Literal lblForbidden;
		protected System.Web.UI.WebControls.Literal lblCopyrightAppName;
		protected System.Web.UI.WebControls.Literal lblCopyright;
		protected System.Web.UI.WebControls.Literal lblErrorMessage;

		protected Belveren.Resourcing.UI.UserControls.FinePrint FinePrint;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Texts are set on the first request only; on a postback the literals keep them
			// through view state.
			if(!this.Page.IsPostBack)
			{
				Belveren.Resourcing.UI.Helper.GlobalizationHelper gbh = new Belveren.Resourcing.UI.Helper.GlobalizationHelper(this);
				lblForbidden.Text = gbh.GetString("Forbidden");
				lblErrorMessage.Text = gbh.GetString("ForbiddenMessage");
				FinePrint.ApplicationName = gbh.GetString("ResourceManagement");
				FinePrint.CompanyName = gbh.GetString("Copyright");
			}
		}
		/// <summary>
		/// Target of the redirect that pages issue when their CanVisitPage check fails.
		/// </summary>
		public static string URL()
		{
			return "Forbidden.aspx";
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
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
