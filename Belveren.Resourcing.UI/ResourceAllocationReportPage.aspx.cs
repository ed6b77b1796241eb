/*
 * Builds a report of every resource that has at least one assignment, each followed by a table of
 * its assignments and their projects. Page_Load stores the principal, checks the visit permission
 * and calls SetPageText, which also looks up the current user's resource for the "run by" line. It
 * then keeps resources whose GetAssignments is non-empty and binds on every request, postbacks
 * included. Each outer item's binding fills in the name and mailto link, then binds a nested
 * repeater with that resource's assignments. The nested handler writes headers and per-assignment
 * rows, using the gbh set up in SetPageText.
 */
using System;
using System.Collections;
using System.Security.Principal;
using System.Threading;
using System.Web.UI;
using System.Web.UI.WebControls;
using CoreSecurity=Belveren.Resourcing.UI.Security;
using Belveren.Resourcing.Model;
using Belveren.Resourcing.Persistence;
using Belveren.Resourcing.UI.Helper;
using Belveren.Resourcing.UI.UserControls;
using Belveren.Resourcing.UI.Security;
using Belveren.Resourcing.Util;
using Belveren.Resourcing.UI.Help;

namespace Belveren.Resourcing.UI
{
    public class ResourceAllocationReportPage : Page, IPage
    {
        #region Display fields

        protected Literal lblPageTitle;
        protected Label lblLoggedInUser;
        protected Literal litReportDate;
        protected Literal litReportRunByUser;
        protected MessageArea Message1;
        protected Repeater rptResources;
        protected TopCap TopCap1;
        protected FinePrint FinePrint;

        GlobalizationHelper gbh;

        #endregion

        /// <summary>
        /// Assigned at the start of Page_Load; SetPageText reads its ResourceId, so that assignment
        /// must come first.
        /// </summary>
        private CustomPrincipal customPrincipal;
       
        #region << Page Load >>
        private void Page_Load(object sender, EventArgs e)
        {
            customPrincipal = (CustomPrincipal)System.Threading.Thread.CurrentPrincipal;

            // A single-argument Response.Redirect ends the response, so nothing below runs for a
            // user without this permission.
            if (!CoreSecurity.ResourceAllocationReport.CanVisitPage(customPrincipal.Actions))
                Response.Redirect(Forbidden.URL());

            // Must follow the assignment of customPrincipal and come before DataBind, since both
            // SetPageText and the nested header handler depend on its results.
            SetPageText();

            Resource[] allResources = ResourceRepository.FindAll();

            ArrayList list = new ArrayList();

            foreach(Resource resource in allResources)
            {
                ResourceAssignment[] resourceAssignments = resource.GetAssignments();

                // Resources with no assignments are left out; for three resources holding 2, 0 and
                // 1 assignments, the list gets the first and third.
                if (resourceAssignments.Length > 0)
                    list.Add(resource);
            }

            rptResources.DataSource = list;
            // There is no IsPostBack check, so the report is queried and rebound on every request.
            DataBind();
        }
        #endregion

		#region IPage Members

        public Help.HelpContext.Id HelpContext()
        {
            return Help.HelpContext.Id.ConflictReport;
        }

        #endregion

        #region << URL >>
        public static string URL()
        {
            return "ResourceAllocationReport.aspx";
        }
        #endregion

        #region Text Localization
        private void SetPageText()
        {
            gbh = new GlobalizationHelper(this);

            lblPageTitle.Text = gbh.GetString("ResourceAllocationReportPageTitle");
            lblLoggedInUser.Text = gbh.GetString("LoggedInAs") + " " + System.Threading.Thread.CurrentPrincipal.Identity.Name;
            TopCap1.Title = gbh.GetString("ResourceAllocationReportTopCap1");
            FinePrint.ApplicationName = gbh.GetString("ResourceManagement");
            FinePrint.CompanyName = gbh.GetString("Copyright");

            // Looks up the resource linked to the signed-in principal; the name is HTML-encoded
            // because Literal text is written as-is.
            Resource currentUser = ResourceRepository.FindById(customPrincipal.ResourceId);
            litReportRunByUser.Text = Server.HtmlEncode(currentUser.FullName);
            litReportDate.Text = DateTime.Now.ToLongDateString();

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
            this.rptResources.ItemDataBound += new RepeaterItemEventHandler(rptResources_ItemDataBound);
            this.Load += new System.EventHandler(this.Page_Load);

        }
        #endregion

        #region << DataBKind for the repeater that displays resources and their assignments >>

        private void rptResources_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                Resource resource = (Resource)e.Item.DataItem;

                // GetAssignments is called again here, once for each listed resource, to fill the
                // nested table.
                ResourceAssignment[] resourceAssignments = resource.GetAssignments();

                Literal litResourceName = (Literal)e.Item.FindControl("resourceName");
                HyperLink hrefResourceEmail = (HyperLink)e.Item.FindControl("resourceEmail");
                
                litResourceName.Text = Server.HtmlEncode(resource.FullName);
                hrefResourceEmail.Text = Server.HtmlEncode(resource.Email);
                hrefResourceEmail.NavigateUrl = string.Format("mailto:{0}", resource.Email);

                Repeater rptAllocations = (Repeater)e.Item.FindControl("rptAllocations");
                // The nested repeater is created per item from the template, so the handler has to
                // be attached before its DataBind call.
                rptAllocations.ItemDataBound += new RepeaterItemEventHandler(rptAllocations_ItemDataBound);
                rptAllocations.DataSource = resourceAssignments;
                rptAllocations.DataBind();
            }
            else if (e.Item.ItemType == ListItemType.Footer && rptResources.Items.Count == 0)
            {
                Label footerLabel = (Label)e.Item.FindControl("footerLabel");
                footerLabel.Visible = true;
                // Label text is written as-is, so the italic markup around the localized message
                // is rendered.
                footerLabel.Text = "<i>" + gbh.GetString("EmptyListResourceAssignments") + "</i>";
            }
        }
        #endregion

        #region << ItemDataBound for repeater that displays a resources assignments >>

        private void rptAllocations_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Header)
            {
                Literal lblProject = (Literal)e.Item.FindControl("lblProject");
                Literal lblDuration = (Literal)e.Item.FindControl("lblDuration");
                Literal lblAllocation = (Literal)e.Item.FindControl("lblAllocation");
                Literal lblAllocationPercent = (Literal)e.Item.FindControl("lblAllocationPercent");

                lblProject.Text = gbh.GetString("ProjectName");
                lblDuration.Text = gbh.GetString("Duration");
                // This column title is fixed English text, while the others come from gbh.
                lblAllocation.Text = "Assignment Duration";
                lblAllocationPercent.Text = gbh.GetString("AllocationPercent");
            }
            else if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                ResourceAssignment assignment = (ResourceAssignment)e.Item.DataItem;

                Literal projectName = (Literal)e.Item.FindControl("projectName");
                Literal projectStartDate = (Literal)e.Item.FindControl("projectStartDate");
                Literal projectEndDate = (Literal)e.Item.FindControl("projectEndDate");
                Literal assignmentStartDate = (Literal)e.Item.FindControl("assignmentStartDate");
                Literal assignmentEndDate = (Literal)e.Item.FindControl("assignmentEndDate");
                Literal allocationPercentage = (Literal)e.Item.FindControl("allocationPercentage");

                projectName.Text = Server.HtmlEncode(assignment.Project.Name);
                // The project's own dates are shown next to the assignment's dates, so the two
                // date ranges can be compared in each row.
                projectStartDate.Text = assignment.Project.StartTime.ToShortDateString();
                projectEndDate.Text = assignment.Project.EndTime.ToShortDateString();
                assignmentStartDate.Text = assignment.StartTime.ToShortDateString();
                assignmentEndDate.Text = assignment.EndTime.ToShortDateString();
                allocationPercentage.Text = assignment.PercentAllocated.ToString();
            }
        }
        #endregion


    }
}
