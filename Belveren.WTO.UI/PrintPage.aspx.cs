/*
 * Serves the printable page; on every load it only adds the shared HTML headers from BasePage, and
 * URL gives its address for other pages to link to.
 */
using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace Belveren.WTO.UI
{
	public class PrintPage : BasePage
	{
		protected Literal LtPageTitle;
		protected HtmlGenericControl DivPrint;

		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		private void InitializeComponent()
		{
			this.Load += new EventHandler(this.Page_Load);
		}

		private void Page_Load(object sender, EventArgs e)
		{
			AddHTMLHeaders();
		}

		public static string URL()
		{
			return "PrintPage.aspx";
		}
	}
}
