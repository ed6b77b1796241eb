/*
 * Clears the forms-authentication ticket on load and redirects to the login page, so every request
 * to this page signs the user out.
 */
namespace Belveren.Resourcing.UI
{
	using System;
	using System.Web.Security;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	
	/// <summary>
	/// Summary description for Logout.
	/// </summary>
	public class Logout : System.Web.UI.Page
	{
 
		private void Page_Load(object sender, System.EventArgs e)
		{
			FormsAuthentication.SignOut();
			Response.Redirect(Login.URL());
		}
        
		protected override void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}
		
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
