/*
 * Shows a localized notice when a request was refused as a script attack, choosing the language
 * from the browser's preferred languages. On first load the back button gets client script. If
 * Session["RequestURL"] holds a URL, the button goes there and the entry is cleared, so later
 * visits fall back to the browser history.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using Belveren.WTO.Globalization;

namespace Belveren.WTO.UI
{
	public class ScriptAttack : System.Web.UI.Page
	{
		protected Literal lblScriptAttack;
		protected Literal lblCopyrightAppName;
		protected Literal lblCopyright;
		protected Literal lblErrorMessage;
		protected Belveren.Platform.Web.Controls.RiButton backButton;
	
		private void Page_Load(object sender, EventArgs e)
		{
			if (!this.Page.IsPostBack)
			{
				GlobalizationHelper globalHelper = new GlobalizationHelper(Request.UserLanguages);

				lblScriptAttack.Text = globalHelper.GetUIString("ScriptAttack");
				lblErrorMessage.Text = globalHelper.GetUIString("ScriptAttackMessage");

				if (Session["RequestURL"] != null && Session["RequestURL"].ToString().Length > 0)
				{
					// JavaScriptStringEncode escapes quotes so the URL stays inside the
					// single-quoted script string; return false keeps the button from posting
					// back.
					this.backButton.Attributes.Add("onclick", "document.location.href ='" + System.Web.HttpUtility.JavaScriptStringEncode(Session["RequestURL"].ToString()) + "';return false;");
					Session["RequestURL"] = string.Empty;
				}
				else
				{
					this.backButton.Attributes.Add("onclick", "history.back(); return false;");
				}
			}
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

		public static string URL(string redirectTo)
		{
			// redirectTo is appended to the query string exactly as passed.
			return "ScriptAttack.aspx?redirectTo=" + redirectTo;
		}

		public static string URL()
		{
			return "ScriptAttack.aspx";
		}

	}
}
