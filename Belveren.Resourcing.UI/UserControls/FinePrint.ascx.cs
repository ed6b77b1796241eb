/*
 * Shows an application name and a company name as the text of two links. Each property setter
 * writes both a field and ViewState. Page_Load restores the fields from ViewState when values are
 * present and then writes them to the links, so values set on an earlier request keep showing
 * after a postback without being set again.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Belveren.Platform.Web;
using Belveren.Resourcing.UI.Security;

namespace Belveren.Resourcing.UI.UserControls {
	public class FinePrint : System.Web.UI.UserControl	{
		protected System.Web.UI.WebControls.HyperLink lnkApplicationName;
		protected System.Web.UI.WebControls.HyperLink lnkCompanyName;

		private string applicationName;
		private string companyName;

		public string ApplicationName
		{
			get
			{
				return applicationName;
			}
			set
			{
				applicationName = value;
				// The field alone would be lost after this request, so ViewState keeps a copy that
				// Page_Load can restore on the next postback.
				ViewState["ApplicationName"] = value;
			}
		}
		public string CompanyName
		{
			get
			{
				return companyName;
			}
			set
			{
				companyName = value;
				ViewState["CompanyName"] = value;
			}
		}

		/// <summary>
		/// When ViewState holds a value it replaces the field, so a ViewState entry takes
		/// precedence over the field whenever Page_Load runs; if the name was never set, the link
		/// text stays null.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e) {

			if(ViewState["ApplicationName"] != null)
			{
				applicationName = (string)ViewState["ApplicationName"];
			}

			if(ViewState["CompanyName"] != null)
			{
				companyName = (string)ViewState["CompanyName"];
			}

			// The link text is set here in Page_Load, so a name set after this point is written to
			// ViewState but does not change the link text on this request.
			lnkApplicationName.Text = applicationName;
			lnkCompanyName.Text = companyName;
			
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e) {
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
		private void InitializeComponent() {    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
