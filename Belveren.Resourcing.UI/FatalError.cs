/*
 * Displays the exception stored in Session under LAST_ERROR_KEY, followed by each of its inner
 * exceptions, one DataList row apiece. Each row shows the message and a reformatted stack trace,
 * both HTML-encoded. Page_Load localises the labels, walks the chain from outermost to innermost,
 * and binds in a finally block so DataBind still runs if reading the chain throws.
 */
using System;
using System.Collections;
using System.Data;
using System.Threading;
using System.Web;
using System.Web.Configuration;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace Belveren.Resourcing.UI
{
	/// <summary>
	/// Summary description for FatalError.
	/// </summary>
	public class FatalError : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.DataList exceptionList;

		protected System.Web.UI.WebControls.Literal pageTitleLabel;
		protected System.Web.UI.WebControls.Literal messageLabel;
		protected System.Web.UI.WebControls.Literal lblCopyrightAppName;
		protected System.Web.UI.WebControls.Literal lblCopyright;
		protected System.Web.UI.WebControls.Literal errorInformationLabel;
		protected System.Web.UI.WebControls.HyperLink homePageLink;
		protected Belveren.Resourcing.UI.UserControls.TopCap TopCap1;
		protected Belveren.Resourcing.UI.UserControls.FinePrint FinePrint;

		/// <summary>
		/// Session key that Page_Load reads to find the exception to show.
		/// </summary>
		public static string LAST_ERROR_KEY = "lastError";

		public static string URL()
		{
			return "FatalError.aspx";
		}

		private void Page_Load(object sender, System.EventArgs e)
		{
			SetPageText();

			try
			{
				// A missing session entry yields null; a value that is not an Exception makes this
				// cast throw, and the finally block still binds.
				Exception e2 = (Exception) Session[LAST_ERROR_KEY];
				ArrayList exceptions = new ArrayList();

				// Null is added too when nothing was stored, giving one row that
				// exception_ItemDataBound leaves blank because "as Exception" yields null.
				exceptions.Add(e2);
				// For example, an exception wrapping one inner exception yields a two-entry list,
				// outermost first.
				while(e2 != null && e2.InnerException != null)
				{
					Exception e3 = e2.InnerException;
					exceptions.Add(e3);
					e2 = e3;
				}
				this.exceptionList.DataSource = exceptions;
			}
			finally 
			{
				DataBind();
			}
		}

		private void SetPageText()
		{
            Resourcing.UI.Helper.GlobalizationHelper gbh = new Resourcing.UI.Helper.GlobalizationHelper(this);
			this.pageTitleLabel.Text = gbh.GetString("PageTitleError");
            this.homePageLink.Text = gbh.GetString("HomePage");
			this.messageLabel.Text = gbh.GetString("FatalErrorMessage");
			this.TopCap1.Title = gbh.GetString("ErrorReporting");
			this.errorInformationLabel.Text = gbh.GetString("FullErrorInformation");
			this.FinePrint.ApplicationName = gbh.GetString("ResourceManagement");
			this.FinePrint.CompanyName = gbh.GetString("Copyright");

			// set the thread culture to the culture of the page.
            Thread.CurrentThread.CurrentCulture = gbh.Culture;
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
			this.exceptionList.ItemDataBound += new System.Web.UI.WebControls.DataListItemEventHandler(this.exception_ItemDataBound);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
		
		/**
				 * Handle DataBind of exceptions
				 */
		private void exception_ItemDataBound(object sender, DataListItemEventArgs e)
		{
			// Rows whose item is not an Exception, such as the null entry, are left unfilled.
			Exception exception = e.Item.DataItem as Exception;
    
			if(exception != null)
			{
				Literal messageLiteral = (Literal) e.Item.FindControl("message");
				messageLiteral.Text = HttpUtility.HtmlEncode(exception.Message);

				Literal stackTraceLiteral = (Literal) e.Item.FindControl("stackTrace");
				// Each "at " starts a new line, "in " becomes an indented file line and ":line "
				// an indented line-number line. These substrings are replaced wherever they occur,
				// and the result is HTML-encoded. A null StackTrace, as on an exception never
				// thrown, gives an empty string.
				stackTraceLiteral.Text = exception.StackTrace == null ? "" : HttpUtility.HtmlEncode(exception.StackTrace.Replace("at ", "\n").Replace("in ", "\n\tfile: ").Replace(":line ", "\n\tline: "));
			}
		}
	}
}
