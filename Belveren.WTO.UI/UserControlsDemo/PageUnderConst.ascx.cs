using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Belveren.WTO.UI.UserControlsDemo
{
	/// <summary>
	///		Summary description for PageUnderConst.
	/// </summary>
	public class PageUnderConst : UserControl
	{
	

		/// <summary>
		/// Left unassigned here; ASP.NET fills it only if a control in the markup has the ID
		/// LblUnderConst, so renaming either side leaves it null.
		/// </summary>
		protected System.Web.UI.WebControls.Label LblUnderConst;
		
		#region Event Handlers
		/// <summary>
		/// Handles the Page Load event
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{									
		}
		#endregion
		#region WEB FORM DESIGNER generated code
		/// <summary>
		/// Handles the OnInit event
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Designer.
			//
			InitializeComponent();
			// Runs after InitializeComponent so the Load handler is attached before the Init event
			// is raised.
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
