/*
 * Shows a report of over-booked resources and their booking conflicts. Page_Load redirects users
 * without the report permission, then sets localised labels and generates the report.
 * DisplayReport binds the outer repeater to the report's OverBookedResources. For each row,
 * rptResources_ItemDataBound localises the headings and binds a nested repeater to that resource's
 * BookingConflicts, found by row index. SetPageText stores the GlobalizationHelper in gbh for the
 * row handler, so it must run before DisplayReport binds.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Threading;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Belveren.Resourcing.Model;
using Belveren.Resourcing.Persistence;
using Belveren.Resourcing.Report;
using Belveren.Resourcing.UI.Helper;

namespace Belveren.Resourcing.UI
{
	/// <summary>
	/// Summary description for ConflictReport.
	/// </summary>
	public class ConflictReportPage : System.Web.UI.Page, IPage
	{
		protected System.Web.UI.WebControls.Literal lblPageTitle;
		protected System.Web.UI.WebControls.Label lblLoggedInUser;
		protected Belveren.Resourcing.UI.UserControls.MessageArea Message1;
		protected System.Web.UI.WebControls.Repeater rptResources;
		protected System.Web.UI.WebControls.Repeater rptConflicts;
		protected Belveren.Resourcing.UI.UserControls.TopCap TopCap1;
		protected Belveren.Resourcing.UI.UserControls.FinePrint FinePrint;
		/// <summary>
		/// Kept in a field so the row handler can look up the resource behind each repeater row.
		/// </summary>
		protected ConflictReport conflictReport;
		protected Literal litReportDate;
		protected Literal litReportRunByUser;

		/// <summary>
		/// Created in SetPageText and reused by rptResources_ItemDataBound during binding.
		/// </summary>
		private GlobalizationHelper gbh;
		private Belveren.Resourcing.Util.CustomPrincipal customPrincipal;
		private void Page_Load(object sender, System.EventArgs e)
		{
			customPrincipal = (Belveren.Resourcing.Util.CustomPrincipal)Thread.CurrentPrincipal;
			if( !Belveren.Resourcing.UI.Security.ConflictReport.CanVisitPage( customPrincipal.Actions ) )
			{
				// The redirect ends the request, so the report is never generated for a refused
				// user.
				Response.Redirect( Forbidden.URL() );
			}

			SetPageText();
			DisplayReport();
		}

		public Help.HelpContext.Id HelpContext()
		{
			return Help.HelpContext.Id.ConflictReport;
		}

		private void SetPageText()
		{
			gbh = new GlobalizationHelper(this);
			this.lblPageTitle.Text = gbh.GetString("ConflictReportPageTitle");
			this.lblLoggedInUser.Text = gbh.GetString("LoggedInAs") + " " + Thread.CurrentPrincipal.Identity.Name;
			this.TopCap1.Title = gbh.GetString("ConflictReportTopCap1");
			this.FinePrint.ApplicationName = gbh.GetString("ResourceManagement");
			this.FinePrint.CompanyName = gbh.GetString("Copyright");
		}

		private void DisplayReport()
		{
			// The "run by" name is the resource tied to the principal's ResourceId, not the login
			// name shown in the header.
			Resource executingResource = ResourceRepository.FindById(customPrincipal.ResourceId);
			ReportRepository rr = new ReportRepository();
			conflictReport = rr.GenerateConflictReport();
	
			// Formatted with the long date pattern of the thread's current culture.
			litReportDate.Text = conflictReport.GeneratedDate.ToLongDateString();
			// HTML-encoded because a Literal writes its text unencoded.
			litReportRunByUser.Text = HttpUtility.HtmlEncode(executingResource.FullName);
			rptResources.DataSource = conflictReport.OverBookedResources;
			rptResources.DataBind();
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
			this.rptResources.ItemDataBound += new RepeaterItemEventHandler(rptResources_ItemDataBound);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void rptResources_ItemDataBound(object sender, RepeaterItemEventArgs e)
		{
   
			// Only data rows carry a nested repeater; header and separator rows are skipped.
			if(e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
			{

				Repeater rptConflicts = ((Repeater) e.Item.FindControl("rptConflicts"));
				
				Literal litProjectName = ((Literal) e.Item.FindControl("litProjectName"));
				litProjectName.Text = gbh.GetString("ConflictReportProjectName");

				Literal litConflict = ((Literal) e.Item.FindControl("litConflict"));
				litConflict.Text = gbh.GetString("ConflictingProject");

				Literal litConflictStartDate = ((Literal) e.Item.FindControl("litConflictStartDate"));
				litConflictStartDate.Text = gbh.GetString("ConflictStartDate");

				Literal litConflictEndDate = ((Literal) e.Item.FindControl("litConflictEndDate"));
				litConflictEndDate.Text = gbh.GetString("ConflictEndDate");

				Literal litAllocation = ((Literal) e.Item.FindControl("litAllocation"));
				litAllocation.Text = gbh.GetString("AllocationPercent");

				// ItemIndex matches the array position because the outer repeater is bound to
				// OverBookedResources itself; for example, row 2 shows
				// OverBookedResources[2].BookingConflicts.
				rptConflicts.DataSource = conflictReport.OverBookedResources[e.Item.ItemIndex].BookingConflicts;
				rptConflicts.DataBind();
			}
			else if (e.Item.ItemType == ListItemType.Footer && conflictReport.OverBookedResources.Length == 0)
			{
				// The footer's empty-report message is made visible only when there are no
				// over-booked resources.
				Label footerLabel = ((Label) e.Item.FindControl("footerLabel"));
				footerLabel.Visible = true;
			}
		}
	}
}
