using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Belveren.WTO.Persistence;
using Belveren.WTO.Util;
using Belveren.WTO.Globalization;

namespace Belveren.WTO.UI
{
	/// <summary>
	/// Summary description for WinAuthUserNotFound.
	/// </summary>
	/// 
	public class WinAuthUserNotFound : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Literal LtPageTitle;
		protected System.Web.UI.WebControls.Label lblMessage;
		protected System.Web.UI.HtmlControls.HtmlTableCell tdFormsAuth;
		
		/// <summary>
		/// Text is set only on the first request; postbacks rely on the controls' view state to
		/// keep it.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Put user code to initialize the page here
			if(!IsPostBack)
				SetTextInPage();
		}

		/// <summary>
		/// The URL to this page
		/// </summary>
		/// <returns>Returns the URL for this web page</returns>
		public static string URL()
		{
			return "WinAuthUserNotFound.aspx";
		}
		/// <summary>
		/// Any authresult, even empty, selects the IIS misconfiguration message, because only the
		/// key's presence is checked.
		/// </summary>
		public static string URL(string authresult)
		{
			return "WinAuthUserNotFound.aspx?authenticationresult="+authresult;
		}


		#region Web Form Designer generated code
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// The Load handler is wired before base.OnInit, so Page_Load runs on this same
			// request.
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

		private GlobalizationHelper GetGlobalizationHelper()
		{
			// Outside a request there are no browser languages, so the parameterless helper is
			// used.
			if (HttpContext.Current == null)
			{
				return new GlobalizationHelper();
			}
			else
			{
				return new GlobalizationHelper(HttpContext.Current.Request.UserLanguages);
			}
		}

		private void SetTextInPage()
		{
			GlobalizationHelper globalizationHelper = GetGlobalizationHelper();

			//Adding the Title of the Application.
			Literal ltlTitle	= (Literal)FindControl("LtPageTitle");
			// FindControl returns null when the markup lacks LtPageTitle; the title is then left
			// unset.
			if (ltlTitle != null)
			{
				ltlTitle.Text	= "<title>" + globalizationHelper.GetUIString("TitleProductName") + "</title>";
			}
			
			//Getting the Error Message
			string sMessage = string.Empty;
			if(Request.QueryString["authenticationresult"] != null)
			{
				//If the Query string is not null, we are getting the messge for IIS Misconfiguration.
				sMessage = globalizationHelper.GetUIString("IISMisconfig");
			}
			else
			{
				// Requires the LOGON_USER server variable; if it is absent, ToString throws
				// NullReferenceException.
				string sUserName = WTOUtility.GetUserNameWithoutDomain(Request.ServerVariables["LOGON_USER"].ToString());
				// The localized format string receives the user name as argument {0}.
				sMessage = string.Format(globalizationHelper.GetUIString("WinAuthUserNotFound"),sUserName);
			}

			//Setting the Error Message to Label Control.
			this.lblMessage.Text	= sMessage;
			
		}
	}
}
