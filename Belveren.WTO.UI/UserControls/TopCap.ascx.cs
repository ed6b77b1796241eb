using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Belveren.WTO.UI.UserControls
{
	public class TopCap : System.Web.UI.UserControl
	{
		protected System.Web.UI.WebControls.Label title;

		private void Page_Load(object sender, System.EventArgs e)
		{	
			if(!IsPostBack){
				title.Text = Title;
			}
				
		}

		/// <summary>
		/// Title reads and writes the label directly. On postback it comes back from the label's
		/// own view state.
		/// </summary>
		public string Title
		{
			get{ return this.title.Text; }
			set{ this.title.Text = value; }
		}
	

		#region Web Form Designer generated code
		/// <summary>
		/// Page_Load is hooked up only in InitializeComponent, so dropping that call leaves it
		/// unrun.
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
