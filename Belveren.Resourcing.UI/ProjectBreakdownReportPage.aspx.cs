/*
 * Builds a read-only report of all projects, each followed by its team assignments. Page_Load
 * checks the current principal's actions, redirecting if the report is not permitted. It loads
 * every project and orders enabled ones before disabled ones. On the first request it binds that
 * list together with the report date and the running user's name. Each outer item's binding fills
 * in the project details, then binds a nested repeater of that project's assignments; the nested
 * handler writes localized headers and per-assignment rows, with a status computed from the
 * current time. The GlobalizationHelper created in SetPageText is shared with the nested handler,
 * so SetPageText has to run before any binding.
 */
using System;
using System.Collections;
using System.Security.Principal;
using System.Threading;
using System.Web.UI;
using System.Web.UI.WebControls;
using CoreSecurity=Belveren.Resourcing.UI.Security;
using Belveren.Platform.Util;
using Belveren.Resourcing.DTO;
using Belveren.Resourcing.Model;
using Belveren.Resourcing.Persistence;
using Belveren.Resourcing.UI.Help;
using Belveren.Resourcing.UI.Helper;
using Belveren.Resourcing.UI.UserControls;
using Belveren.Resourcing.UI.Security;
using Belveren.Resourcing.Util;
using Project = Belveren.Resourcing.Model.Project;

namespace Belveren.Resourcing.UI
{
	public class ProjectBreakdownReportPage : Page, IPage
	{
		#region Display fields

		protected Literal lblPageTitle;
		protected Label lblLoggedInUser;
		protected MessageArea Message1;
        protected Repeater rptProjects;
		protected TopCap TopCap1;
        protected FinePrint FinePrint;
        protected Literal litReportDate;
        protected Literal litReportRunByUser;

		GlobalizationHelper gbh;

		#endregion

        #region IPage Members

        public Help.HelpContext.Id HelpContext()
        {
            return Help.HelpContext.Id.ConflictReport;
        }

        #endregion

        #region << ProjectBreakdown URL >>
		public static string URL()
		{
			return "ProjectBreakdownReport.aspx";
		}
        #endregion

        #region  Instance Variables
        /// <summary>
        /// Filled on every request, postbacks included, and read by the footer branch of
        /// rptProjects_ItemDataBound to decide whether to show the empty-list label.
        /// </summary>
        protected Project[] projects;
        #endregion

		#region << Page Load >>
		private void Page_Load(object sender, EventArgs e)
		{
            // The cast assumes the thread principal is a CustomPrincipal; any other principal type
            // throws InvalidCastException here.
            CustomPrincipal currentUser = (CustomPrincipal)System.Threading.Thread.CurrentPrincipal;

			// Response.Redirect with a single argument ends the response, so a user without the
			// permission never reaches the loading code below.
			if(!CoreSecurity.ProjectBreakdownReport.CanVisitPage(currentUser.Actions))
			    Response.Redirect(Forbidden.URL());

			SetPageText();

            projects = ProjectRepository.FindAll();

            //put all enabled projects first & then all disabled projects in an array list
            ArrayList arrProjs = new ArrayList(projects.Length);
            // Two passes keep repository order within each group: for [A enabled, B disabled, C
            // enabled] this pass adds A and C, and the next pass adds B, giving [A, C, B].
            for(int i=0;i<projects.Length;i++)
            {
                if(projects[i].Enabled)
                    arrProjs.Add(projects[i]);
            }
            for(int i=0;i<projects.Length;i++)
            {
                if(projects[i].Enabled==false)
                    arrProjs.Add(projects[i]);
            }


			// Binding happens only on the first request, so the nested repeaters and their
			// handlers are populated only then.
			if(!IsPostBack)
			{
                Resource resource = ResourceRepository.FindById(currentUser.ResourceId);
                litReportDate.Text = DateTime.Now.ToLongDateString();
                // Literal text is written to the page as-is, so the name is HTML-encoded here.
                litReportRunByUser.Text = Server.HtmlEncode(resource.FullName);
                rptProjects.DataSource = arrProjs;
                // Page.DataBind binds the whole control tree, which raises
                // rptProjects_ItemDataBound once per project and once each for header and footer.
                DataBind();
            }

		}
		#endregion

		#region Text Localization

		/// <summary>
		/// Must run before DataBind, because rptProjectTeam_ItemDataBound reads gbh for its column
		/// titles.
		/// </summary>
		private void SetPageText()
		{
			gbh = new GlobalizationHelper(this);

			lblPageTitle.Text = gbh.GetString("ProjectBreakdownReportPageTitle");
			lblLoggedInUser.Text = gbh.GetString("LoggedInAs") + " " + System.Threading.Thread.CurrentPrincipal.Identity.Name;
			TopCap1.Title		= gbh.GetString("ProjectBreakdownReportTopCap1");
			FinePrint.ApplicationName = gbh.GetString("ResourceManagement");
			FinePrint.CompanyName =	gbh.GetString("Copyright");

		}
		#endregion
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
			this.rptProjects.ItemDataBound += new RepeaterItemEventHandler(rptProjects_ItemDataBound);
			this.Load += new System.EventHandler(this.Page_Load);
		}
        #endregion

        #region << DataBKind for the List Page >>
        #region << List Page ItemDataBound Event >>
        /// <summary>
        /// Fills one project row, then builds that row's nested team table; non-item rows fall
        /// through to the footer check.
        /// </summary>
        private void rptProjects_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            if(e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                Project project = (Project)e.Item.DataItem;
                Literal projectStatusLiteral = (Literal)e.Item.FindControl("projectStatusLiteral");
                Literal litProjectName = (Literal)e.Item.FindControl("litProjectName");
                Literal litProjectStartDate = (Literal)e.Item.FindControl("litProjectStartDate");
                Literal litProjectEndDate = (Literal)e.Item.FindControl("litProjectEndDate");

                //show status on enabled/disabled projects
                projectStatusLiteral.Text = project.Enabled?"":"(disabled)";

                litProjectName.Text = Server.HtmlEncode(project.Name);
                litProjectStartDate.Text = project.StartTime.ToShortDateString();
                litProjectEndDate.Text = project.EndTime.ToShortDateString();

                ResourceAssignment[] resourceAssignments = project.GetAssignments();
                
                Repeater rptProjectTeam = (Repeater)e.Item.FindControl("rptProjectTeam");
                // Each nested repeater is created per item from the template, so the handler has
                // to be attached to this instance before its DataBind call.
                rptProjectTeam.ItemDataBound += new RepeaterItemEventHandler(rptProjectTeam_ItemDataBound);
                rptProjectTeam.DataSource = resourceAssignments;
                rptProjectTeam.DataBind();
            }
            else if (e.Item.ItemType == ListItemType.Footer && projects.Length == 0)
            {
                // Reached only when the repository returned no projects; the label stays hidden
                // otherwise.
                Label footerLabel = (Label)e.Item.FindControl("footerLabel");
                footerLabel.Visible = true;
            }
        }
        #endregion

        #region << ItemDataBound for Project team repeater >>
        private void rptProjectTeam_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // The header row gets localized column titles; item rows get the assignment's data
            // below.
            if (e.Item.ItemType == ListItemType.Header)
            {
                Literal lblResource = (Literal)e.Item.FindControl("lblResource");
                Literal lblDuration = (Literal)e.Item.FindControl("lblDuration");
                Literal lblAllocation = (Literal)e.Item.FindControl("lblAllocation");
                Literal lblEmail = (Literal)e.Item.FindControl("lblEmail");
                Literal lblStatus = (Literal)e.Item.FindControl("lblStatus");

                lblResource.Text = gbh.GetString("Resource");
                lblDuration.Text = gbh.GetString("Duration");
                lblAllocation.Text = gbh.GetString("AllocationPercent");
                lblEmail.Text = gbh.GetString("Email");
                lblStatus.Text = gbh.GetString("Status");
            }else if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                ResourceAssignment assignment = (ResourceAssignment)e.Item.DataItem;

                Literal teamMemberName = (Literal)e.Item.FindControl("teamMemberName");
                Literal assignmentStartDate = (Literal)e.Item.FindControl("assignmentStartDate");
                Literal assignmentEndDate = (Literal)e.Item.FindControl("assignmentEndDate");
                Literal allocationPercentage = (Literal)e.Item.FindControl("allocationPercentage");
                Literal status = (Literal)e.Item.FindControl("status");
                HyperLink email = (HyperLink)e.Item.FindControl("email");

                teamMemberName.Text = Server.HtmlEncode(assignment.Resource.FullName);
                assignmentStartDate.Text = assignment.StartTime.ToShortDateString();
                assignmentEndDate.Text = assignment.EndTime.ToShortDateString();
                allocationPercentage.Text = assignment.PercentAllocated.ToString();

                email.Text = Server.HtmlEncode(assignment.Resource.Email);
                // The status comes from comparing the assignment's dates with the current time;
                // see GetStatusString.
                status.Text = GetStatusString(assignment.StartTime, assignment.EndTime);
                email.NavigateUrl = string.Format("mailto:{0}", assignment.Resource.Email);
            }
        }

        /// <summary>
        /// A start later than now gives "Not Started"; an end at or before now gives "Complete";
        /// anything else gives "In Progress". For example, a start a week ago and an end next week
        /// fails both tests and yields "In Progress", while an end exactly equal to now counts as
        /// "Complete". DateTime.Now is read separately for each comparison.
        /// </summary>
        private string GetStatusString(DateTime assignmentStartDate, DateTime assignmentEndDate)
        {
            if (assignmentStartDate > DateTime.Now)
                return "Not Started";
            else if(assignmentEndDate <= DateTime.Now)
                return "Complete";

            return "In Progress";
        }
        #endregion
        #endregion        
    }
}
