#region Using Directives

using System;
using System.Web.UI.HtmlControls;

#endregion

namespace Belveren.WTO.UI.UserControls
{
	public class SelectAllControl : System.Web.UI.UserControl
	{
		#region Declarations

		protected HtmlInputCheckBox chkSelectAll;
		private string repeaterCheckBoxName;

		#endregion

		#region Event Handlers

		private void Page_Load(object sender, System.EventArgs e)
		{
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

		#endregion

		#region Public API

		/// <summary>
		/// Property to set the name of the attached checkbox
		/// </summary>
		public string RepeaterCheckBoxName
		{
			get{ return repeaterCheckBoxName; }
			// Read when RegisterJavaScriptForLinkButtons runs, so set it before that call; later
			// changes do not reach the script.
			set{ repeaterCheckBoxName = value; }
		}

		/// <summary>
		/// This function regesters a javascriopt function to check if there is at least 
		/// one checkbox checked in the repeater
		/// </summary>
		public void RegisterJavaScriptForLinkButtons()
		{
			// The third argument is a fixed client id, so the script finds this checkbox only when
			// the control's client id is "SelectAll".
			chkSelectAll.Attributes.Add("onClick", "return SelectDeselectAll('S','" + repeaterCheckBoxName + "', 'SelectAll_chkSelectAll')");
		}

		/// <summary>
		/// Make the Select all checkbox unchecked
		/// </summary>
		public void DeSelectCheckBox()
		{
			chkSelectAll.Checked = false;
		}
		#endregion
		
	}
}
