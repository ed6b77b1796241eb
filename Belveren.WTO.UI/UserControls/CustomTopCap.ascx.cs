namespace Belveren.WTO.UI.UserControls
{
	using System;
	using System.Web.UI.WebControls;
	using eWorld.UI;

	public class CustomTopCap : System.Web.UI.UserControl
	{
		protected System.Web.UI.WebControls.Label title;
		protected MarkAsUnread MarkAsUnread1;

		#region Page load

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Only on first load; on postback the label keeps its view-state text.
			if ( !IsPostBack )
			{
				// Title reads title.Text, so this assigns the label to itself; text set through
				// Title before Load is what shows.
				title.Text = this.Title;
			}
		}

		#endregion

		public string Title
		{
			get
			{
				return title.Text;
			}
			set
			{
				title.Text = value;
			}
		}

		/// <summary>
		/// Exposes MarkAsUnread1's flag to code in the same assembly.
		/// </summary>
		internal bool RefreshFlag
		{
			get
			{
				return MarkAsUnread1.RefreshFlag;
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
	}
}
