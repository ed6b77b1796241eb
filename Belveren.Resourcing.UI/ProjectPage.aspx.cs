/*
 * Drives a web form that creates or edits a project: its name, date range and enabled flag, the
 * resources assigned to it with dates and percentages, and named placeholders. Each postback
 * handler reloads the project by the id in the query string. It then replays the repeater rows
 * onto that project through the two Merge methods, so edits typed into the page survive add and
 * remove actions and are stored only when a save button is pressed. Rows removed by the user are
 * queued in ViewState lists, and each merge applies those queues after reading the rows. Saving
 * validates the merged project, then either shows the messages or stores the project and
 * redirects.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Belveren.Platform.Model;
using Belveren.Resourcing.Persistence;

using Belveren.Resourcing.UI.UserControls;
using Belveren.Resourcing.Util;
using Belveren.Resourcing.UI.Help;

using Belveren.Resourcing.Model;
using Belveren.Resourcing.UI.Helper;
using System.Threading;
using Belveren.Platform.Util;
using Belveren.Platform.Persistence;

namespace Belveren.Resourcing.UI {
	/// <summary>
	/// Summary description for Project.
	/// </summary>
	public class ProjectPage : System.Web.UI.Page, IPage {
		#region Member declarations
		#region Controls
		protected System.Web.UI.WebControls.Label lblProjectId;
		protected System.Web.UI.WebControls.Literal litPageTitle;
		protected System.Web.UI.WebControls.Label lblLoggedInUser;

		protected MessageArea MessageArea1;
		protected TopCap TopCap1;
		protected System.Web.UI.WebControls.Literal litProjectName;
		protected System.Web.UI.WebControls.TextBox txtProjectName;
		protected System.Web.UI.WebControls.Literal litCalendar;
		protected System.Web.UI.WebControls.RequiredFieldValidator vldProjectName;
		protected System.Web.UI.WebControls.Literal litProjectDuration;
		protected CalendarPopUp calProjectStartDate;
		protected System.Web.UI.WebControls.Literal litTo;
		protected CalendarPopUp calProjectEndDate;
		protected BottomCap BottomCap1;
		protected TopCap TopCap2;
        protected Literal litResourceName;

		protected Literal litResourceDuration;
		protected Literal litResourceAllocationPercent;
		protected Literal litResourceDelete;
		protected System.Web.UI.WebControls.Repeater assignedResources;
		protected BottomCap Bottomcap2;
		protected TopCap Topcap3;
		protected Literal litPlaceholder;
		protected TextBox txtPlaceholderName;
		protected Belveren.Platform.Web.Controls.RiButton btnAssignPlaceholder;
		protected Literal litPlaceholderName;
		protected Literal litPlaceholderDuration;
		protected Literal litPlaceholderDelete;
		protected Repeater assignedPlaceholders;
		protected BottomCap Bottomcap3;
		protected Belveren.Platform.Web.Controls.RiButton submitButton;
		protected Belveren.Platform.Web.Controls.RiButton cancelButton;
		protected Belveren.Platform.Web.Controls.RiButton saveAddButton;
		protected HtmlImage saveAddButtonSpacer;
		protected Belveren.Resourcing.UI.UserControls.ResourceFinder resourceFinder;

		protected FinePrint FinePrint;

		protected System.Web.UI.WebControls.Literal litEnabled;
		protected System.Web.UI.WebControls.CheckBox chkbxEnabled;
		/// <summary>
		/// Created by SetPageText on every request and read later by both ItemDataBound handlers,
		/// so it must exist before any repeater binds.
		/// </summary>
		private GlobalizationHelper gbh;
		#endregion
		#endregion

		/// <summary>
		/// Shows help specific to the page
		/// </summary>
		public HelpContext.Id HelpContext() {
			return Belveren.Resourcing.UI.Help.HelpContext.Id.Project;
		}

		public static string URL() {
			return "Project.aspx";
		}

		/// <summary>
		/// Gives the edit-mode link: InAddMode tests only whether an id parameter is present, so a
		/// URL from this overload opens the form for editing.
		/// </summary>
		public static string URL(string id) {
			return String.Format("{0}?id={1}", URL(), id);
		}

		/// <summary>
		/// The message is inserted as given, so callers pass text that is already URL-escaped.
		/// Page_Load reads it back through MsgToDisplay and HTML-encodes it before display.
		/// </summary>
		public static string URLWithMsg(string msg) {
			return String.Format("{0}?msg={1}", URL(), msg);
		}

		public string MsgToDisplay() {
			// Request.Params matches keys case-insensitively, so "Msg" here finds the "msg"
			// written by URLWithMsg.
			return Request.Params["Msg"];
		}

		public bool InAddMode() {
			// Add mode means only that no id parameter is present, so a request with "?id=" and an
			// empty value counts as edit mode.
			return Request.Params["id"] == null;
		}

		private void Page_Load(object sender, System.EventArgs e) {
			// Must run first: it creates gbh for the DataBind below and for the later event
			// handlers, and it sets the thread culture.
			SetPageText();

			// Required to allow hitting 'Enter' in a text field to submit the page.
			// Follows the pattern used by ASP.net's built-in Login control.
			// Note, __EVENTTARGET will usually be rendered by ASP.net when it uses Postbacks instead of Hyperlinks,
			// which seems to be the case for ImageButton.
			// But just haven't seen it work for ImageButton yet on this page.
			Page.RegisterHiddenField("__EVENTTARGET",submitButton.ClientID);
			
			// The cast requires the request's principal to be a CustomPrincipal, and its Actions
			// feed the three permission checks below.
			CustomPrincipal thePrincipal = (CustomPrincipal)Thread.CurrentPrincipal;
			if (!Security.Project.CanVisitPage(thePrincipal.Actions)) {
				// Response.Redirect with a single argument ends the response, so nothing below
				// runs for a user without visit rights.
				Response.Redirect((Forbidden.URL()));
			}
			if (!Security.Project.CanSavePage(thePrincipal.Actions)) {
				// A user who may view but not save still sees the form, with the save button
				// disabled.
				submitButton.Enabled=false;
			}
			// Creating a project needs this extra permission on top of the visit check above.
			if (InAddMode() && !Security.Project.CanAddNewProject(thePrincipal.Actions)) {
				Response.Redirect((Forbidden.URL()));
			}

			if (!InAddMode()) {
				// Save-and-add applies only to a new project, so in edit mode the button is hidden
				// and its spacer image is collapsed to zero width.
				this.saveAddButton.Visible=false; 
				this.saveAddButtonSpacer.Width=0;
				this.saveAddButtonSpacer.Visible=false; 
			}
			
			if (MsgToDisplay() != null) {
				// Encoded because the text comes straight from the request.
				this.MessageArea1.Text = Server.HtmlEncode(MsgToDisplay());
				this.MessageArea1.Content = MessageArea.MessageType.Information;
			}

			string projectId = Request.Params["id"];

			// Fields and repeaters are filled only on the first request. On postbacks their
			// contents come from ViewState and posted form data, which the merge methods read
			// back.
			if (!IsPostBack) {
/*D37173:Attempting to create a new project after Logout attempts to access link though browser history.*/

				Uri urlReferrer = this.Page.Request.UrlReferrer;

				// Cancel goes to the referring page unless that page has the same path as this
				// one, compared case-insensitively and ignoring the query string.
				if((urlReferrer != null) && !(Page.Request.Url.AbsolutePath.ToLower().Equals(urlReferrer.AbsolutePath.ToLower())))
				{
					// Kept in the button's DataItem for cancelButton_Click.
					cancelButton.DataItem = urlReferrer.AbsoluteUri;
				}

/*D37173:Attempting to create a new project after Logout attempts to access link though browser history.*/
				Project project =  Project.LoadInstance(new  DomainIdentity(projectId));	
				// The project is loaded in add mode too, and its assignment lists feed the
				// repeaters. Only an existing id copies the project's fields onto the form.
				if (projectId != null) 
				{
					SetPageVariablesFromProject(project);				
				}
				assignedResources.DataSource = project.GetAssignments();
				assignedPlaceholders.DataSource = project.GetPlaceholders();	
				// The page-wide DataBind fires the ItemDataBound handlers of both repeaters.
				DataBind();
			} 
		}
		
		/// <summary>
		/// Takes a project and uses it to set the values of all applicable presentation-tier variables.
		/// </summary>
		private void SetPageVariablesFromProject(Project project) {
			lblProjectId.Text = project.Identity.ToString();	
			txtProjectName.Text = project.Name;
			// ApplyChangesFromPage reads these same SelectedDate properties back when the form is
			// saved.
			calProjectStartDate.calendar.SelectedDate = project.StartTime;
			calProjectEndDate.calendar.SelectedDate = project.EndTime;
			this.chkbxEnabled.Checked = project.Enabled;
		}

		/// <summary>
		/// Fills every static caption by resource key through gbh. The thread culture is set at the
		/// end, so later text conversion on this request uses the user's culture, including
		/// Convert.ToInt32 of the percentage boxes in MergeAssignedResourcesFromPage.
		/// </summary>
		private void SetPageText(){
			gbh = new GlobalizationHelper(this);

			litPageTitle.Text = gbh.GetString(InAddMode() ? "NewProject" : "EditProject");
			lblLoggedInUser.Text = gbh.GetString("LoggedInAs") + " " + Thread.CurrentPrincipal.Identity.Name;
			
			TopCap1.Title = gbh.GetString("ProjectTopCap1");
			litProjectName.Text = gbh.GetString("ProjectName");
			litProjectDuration.Text = gbh.GetString("ProjectDuration");
			calProjectStartDate.calendar.Culture = gbh.Culture;
			calProjectEndDate.calendar.Culture = gbh.Culture;
			
			litTo.Text = gbh.GetString("To");

			TopCap2.Title = gbh.GetString("ProjectTopCap2");
			litEnabled.Text = gbh.GetString("Enabled");
			litResourceName.Text = gbh.GetString("ResourceName");
			litResourceDuration.Text = gbh.GetString("Duration");
			litResourceAllocationPercent.Text = gbh.GetString("AllocationPercent");
			litResourceDelete.Text = gbh.GetString("Delete");

			Topcap3.Title = gbh.GetString("ProjectTopCap3");
			litPlaceholder.Text = gbh.GetString("PlaceholderName");
			litPlaceholderName.Text = gbh.GetString("PlaceholderName");
			litPlaceholderDuration.Text = gbh.GetString("Duration");
			litPlaceholderDelete.Text = gbh.GetString("Delete");
			
			FinePrint.ApplicationName = gbh.GetString("ResourceManagement");
			FinePrint.CompanyName = gbh.GetString("Copyright");
        
			Thread.CurrentThread.CurrentCulture = gbh.Culture;
		}

		#region Web Form Designer generated code
		/// <summary>
		/// Handlers must be attached here, before the Load and postback event stages. The
		/// resourceFinder Click handler is attached outside InitializeComponent.
		/// </summary>
		override protected void OnInit(EventArgs e) {
			InitializeComponent();
			this.resourceFinder.Click += new ResourceFinder.ClickEventHandler(this.ResourceFinder_Click);
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() 
		{    
			this.assignedResources.ItemDataBound += new System.Web.UI.WebControls.RepeaterItemEventHandler(this.assignedResources_ItemDataBound);
			this.assignedResources.ItemCommand += new System.Web.UI.WebControls.RepeaterCommandEventHandler(this.assignedResources_ItemCommand);
			this.btnAssignPlaceholder.Click += new System.Web.UI.ImageClickEventHandler(this.addPlaceholder_Click);
			this.assignedPlaceholders.ItemDataBound += new System.Web.UI.WebControls.RepeaterItemEventHandler(this.assignedPlaceholders_ItemDataBound);
			this.assignedPlaceholders.ItemCommand += new System.Web.UI.WebControls.RepeaterCommandEventHandler(this.assignedPlaceholders_ItemCommand);
			this.submitButton.Click += new System.Web.UI.ImageClickEventHandler(this.submitButton_Click);
			this.saveAddButton.Click += new System.Web.UI.ImageClickEventHandler(this.saveAddButton_Click);
			this.cancelButton.Click += new System.Web.UI.ImageClickEventHandler(this.cancelButton_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		/// <summary>
		/// Saves the project and returns to the list. On a validation failure CreateProjectObject
		/// has already filled MessageArea1, and the page simply renders again with the user's
		/// edits.
		/// </summary>
		private void submitButton_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			Project project;
			if (CreateProjectObject(true, out project)) {
				Response.Redirect(ProjectListPage.URL());
			}
		}

		private void saveAddButton_Click(object sender, System.Web.UI.ImageClickEventArgs e) {
			Project project;
			if (CreateProjectObject(true, out project)) {
				// The redirect URL has a message but no id, so the form reopens empty in add mode
				// with a confirmation. The space is pre-escaped because URLWithMsg inserts the
				// text as given.
				Response.Redirect(URLWithMsg(("Project%20saved.")));
			}
		}

		/// <summary>
		/// Contract: Evaluates presentation-tier variables.
		/// Side-effects: If the charts are valid, alters a project in the persistence layer.
		/// And, upon success, it assigns @project to point to the newly created project.
		/// Interactions: Page Object indirectly interacts with the persistence layer.
		/// Error-handling: If the charts are not valid, it sets the error message label,
		/// does nothing else, and returns false.
		/// </summary>
		private bool CreateProjectObject(bool persistToDB, out Project project)
		{

			// Reloads the stored project instead of relying on page state, then layers the form's
			// values and row edits on top of it.
			string projectId = Request.Params["id"];
			project = Project.LoadInstance(new  DomainIdentity(projectId));

			ApplyChangesFromPage(project);
			
			ValidationResult result = project.Validate();
			if (result.IsNotValid)
			{
				// Messages are joined with <br> markup, so they are not HTML-encoded here.
				MessageArea1.Text = result.AllMessagesAsString("<br>");
				MessageArea1.Content = MessageArea.MessageType.Error;
				return false;
			}
			// Both callers shown pass true. With false, the project is merged and validated but
			// not stored.
			if (persistToDB) 
			{
				BaseRepository.Save(project);
			}
			
			return true;

		}

		/// <summary>
		/// Copies the scalar fields and then merges both repeaters into the given instance, which
		/// is also returned.
		/// </summary>
		private Project ApplyChangesFromPage(Project project)
		{
			project.Name = this.txtProjectName.Text;
			project.StartTime = calProjectStartDate.calendar.SelectedDate;
			project.EndTime = calProjectEndDate.calendar.SelectedDate;
			project.Enabled = this.chkbxEnabled.Checked;

			MergeAssignedResourcesFromPage(project);
			MergeAssignedPlaceholdersFromPage(project);

			return project;
		}

		/// <summary>
		/// Nothing is saved here: unsaved edits and queued deletions are discarded with the page.
		/// </summary>
		private void cancelButton_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			// Go back to the url we came from.
			if(cancelButton.DataItem != null)
			{	
				Response.Redirect(cancelButton.DataItem);
			}
			else
			{
				Response.Redirect(ProjectListPage.URL());
			}
		}
  
		/// <summary>
		/// Fills one row per ResourceAssignment. It writes the hidden ids that the merge reads
		/// back: lblAssignmentId identifies the assignment, and lblResourceId supplies the resource
		/// when a row must be rebuilt. Header and separator items fall through. The footer shows a
		/// note only when no data rows were created, because Items holds only item and alternating
		/// rows and all of them exist by the time the footer binds.
		/// </summary>
		private void assignedResources_ItemDataBound(object sender, System.Web.UI.WebControls.RepeaterItemEventArgs e)
		{
			if ((e.Item.ItemType == ListItemType.Item) || 
				(e.Item.ItemType == ListItemType.AlternatingItem))
			{
				ResourceAssignment assignment = (ResourceAssignment) e.Item.DataItem;
				Label lblresource = (Label) e.Item.FindControl("lblAssignmentId"); 
				lblresource.Text = assignment.Identity.ToString();
                
                Label lblResourceName = (Label)e.Item.FindControl("lblResourceName");
                // Encoded for display only; the merge never reads the resource name back.
                lblResourceName.Text = Server.HtmlEncode(assignment.Resource.FullName);

				Label lblResId = (Label) e.Item.FindControl("lblResourceId");
				lblResId.Text = assignment.Resource.Identity.ToString();

				CalendarPopUp calAssignStart = (CalendarPopUp) e.Item.FindControl("calAssignResourceStart");
				CalendarPopUp calAssignEnd = (CalendarPopUp) e.Item.FindControl("calAssignResourceEnd");
				// Needs gbh from SetPageText.
				calAssignStart.calendar.Culture = gbh.Culture;
				calAssignEnd.calendar.Culture = gbh.Culture;

				TextBox txtResourcePercent = (TextBox) e.Item.FindControl("txtResourcePercent");
				txtResourcePercent.Text = assignment.PercentAllocated.ToString();

				DataImageButton btnDeleteResource = (DataImageButton) e.Item.FindControl("btnDeleteResource");
				// assignedResources_ItemCommand reads this id back when the row's delete button is
				// pressed.
				btnDeleteResource.DataItem = assignment.Identity.ToString();

				// Adding the following two lines to ensure that date field is populated.
				calAssignStart.calendar.SelectedDate = assignment.StartTime;
				calAssignStart.calendar.VisibleDate = assignment.StartTime;
				calAssignEnd.calendar.SelectedDate = assignment.EndTime;
				calAssignEnd.calendar.VisibleDate = assignment.EndTime;
			}
				// Display a message when there are no results in the list
			else if( e.Item.ItemType == ListItemType.Footer &&
				assignedResources.Items.Count == 0 )
			{
				Label footerLabel = (Label) e.Item.FindControl("footerLabel");
				footerLabel.Visible = true;
				// The markup is wrapped around localized text, and the Label renders it without
				// encoding.
				footerLabel.Text = "<i>" + gbh.GetString("EmptyListResourceAssignments") + "</i>";
			}
		}

		/// <summary>
		/// Same shape as the resource rows. The placeholder name is stored HTML-encoded in its
		/// label, because MergeAssignedPlaceholdersFromPage rebuilds unsaved placeholders from that
		/// label text.
		/// </summary>
		private void assignedPlaceholders_ItemDataBound(object sender, System.Web.UI.WebControls.RepeaterItemEventArgs e)
		{
			if ((e.Item.ItemType == ListItemType.Item) || 
				(e.Item.ItemType == ListItemType.AlternatingItem))
			{
				ResourcePlaceholder assignment = (ResourcePlaceholder) e.Item.DataItem;
				Label lblPlacehold = (Label) e.Item.FindControl("lblPlaceholderId"); 
				lblPlacehold.Text = assignment.Identity.ToString();
                
				Label lblPlacholderName = (Label) e.Item.FindControl("lblPlaceholderName");
				lblPlacholderName.Text = Server.HtmlEncode(assignment.Name);

				DataImageButton btnDeletePlaceholder = (DataImageButton) e.Item.FindControl("btnDeletePlaceholder");
				btnDeletePlaceholder.DataItem = assignment.Identity.ToString();

				CalendarPopUp calAssignStart = (CalendarPopUp) e.Item.FindControl("calAssignPlaceholderStart");
				CalendarPopUp calAssignEnd = (CalendarPopUp) e.Item.FindControl("calAssignPlaceholderEnd");
				calAssignStart.calendar.Culture = gbh.Culture;
				calAssignEnd.calendar.Culture = gbh.Culture;
				calAssignStart.calendar.SelectedDate = assignment.StartTime;
				calAssignEnd.calendar.SelectedDate = assignment.EndTime;
			}
				// Display a message when there are no results in the list
			else if( e.Item.ItemType == ListItemType.Footer &&
				assignedPlaceholders.Items.Count == 0 )
			{
				Label footerLabel = (Label) e.Item.FindControl("footerLabel");
				footerLabel.Visible = true;
				footerLabel.Text = "<i>" + gbh.GetString("EmptyListPlaceholders") + "</i>";
			}
		}

        /// <summary>
        /// Only the delete button is handled; its DataItem holds the assignment id written during
        /// binding.
        /// </summary>
        private void assignedResources_ItemCommand(object source, RepeaterCommandEventArgs e)
		{
			Control c = (Control) e.CommandSource;
			if (c.ID.Equals("btnDeleteResource"))
			{
				DataImageButton lb = (DataImageButton) e.CommandSource;
				string assignedResourceId = lb.DataItem;
				RemoveAssignment(assignedResourceId);
			}
		}

		private void assignedPlaceholders_ItemCommand(object source, RepeaterCommandEventArgs e)
		{
			Control c = (Control) e.CommandSource;
			if (c.ID.Equals("btnDeletePlaceholder"))
			{
				DataImageButton lb = (DataImageButton) e.CommandSource;
				string assignedResourceId = lb.DataItem;
				RemovePlaceholder(assignedResourceId);
			}
		}
         
		/// <summary>
		/// An empty name stops with a message and leaves the list unchanged. Otherwise the new
		/// placeholder takes the project dates currently chosen on the form, is added before the
		/// merge, and the repeater is bound again so the row appears. Nothing is stored until a
		/// save button is pressed.
		/// </summary>
		private void addPlaceholder_Click (object sender, System.Web.UI.ImageClickEventArgs e) 
		{
			// we always need to load the existing project to assure we do not overwrite things
			string projectId = Request.Params["id"];
			Project project =  Project.LoadInstance(new  DomainIdentity(projectId));
			

			if (this.txtPlaceholderName.Text.Length == 0) {
				MessageArea1.Text = "Cannot add a placeholder without a name.";
				return;
			}
			// Added before the merge, so the merge recognises this placeholder as belonging to the
			// project and does not rebuild it from a row.
			project.AssignPlaceholder(new ResourcePlaceholder(project, this.txtPlaceholderName.Text, calProjectStartDate.calendar.SelectedDate, calProjectEndDate.calendar.SelectedDate));

			MergeAssignedPlaceholdersFromPage(project);

			this.assignedPlaceholders.DataSource = project.GetPlaceholders();
			this.assignedPlaceholders.DataBind();
		}

		/// <summary>
		/// Queues the id instead of deleting it at once. The merge then unassigns every queued id
		/// from the freshly loaded project, and binding again drops the row. The queue stays in
		/// ViewState across postbacks, so every later merge repeats the removal until the page is
		/// left.
		/// </summary>
		private void RemoveAssignment(string assignmentId) {
			// we always need to load the existing project to assure we do not overwrite things
			string projectId = Request.Params["id"];
			Project project =  Project.LoadInstance(new  DomainIdentity(projectId));
			DomainIdentity assignmentDomainId = new DomainIdentity(assignmentId);
			ArrayList result = GetAssignmentsToBeDeleted();
			result.Add(new DomainIdentity(assignmentDomainId));
			// Writing the list back matters when GetAssignmentsToBeDeleted returned a new list.
			// Everything in ViewState must be serializable, which includes each DomainIdentity
			// placed in the list.
			this.ViewState["assignmentsToDelete"] = result;

			// merge page data first
			MergeAssignedResourcesFromPage(project);
			this.assignedResources.DataSource = project.GetAssignments();
			this.assignedResources.DataBind();
		}

		private void RemovePlaceholder(string placeholderId) {
			// we always need to load the existing project to assure we do not overwrite things
			string projectId = Request.Params["id"];
			Project project =  Project.LoadInstance(new  DomainIdentity(projectId));
			DomainIdentity placeholderDomainId = new DomainIdentity(placeholderId);
			ArrayList result = GetPlaceholdersToBeDeleted();
			result.Add(new DomainIdentity(placeholderDomainId));
			// Same storing rule as the assignment queue in RemoveAssignment.
			this.ViewState["placeholdersToDelete"] = result;

			// merge page data first
			MergeAssignedPlaceholdersFromPage(project);
			this.assignedPlaceholders.DataSource = project.GetPlaceholders();
			this.assignedPlaceholders.DataBind();
		}


		/// <summary>
		/// Walks the rows from the last render, which ASP.NET rebuilt from ViewState with the
		/// posted values applied. A row whose id the project already holds updates that assignment.
		/// Any other row was added earlier in this editing session, so a ResourceAssignment is
		/// rebuilt with the row's id and the resource named by lblResourceId. Queued deletions run
		/// after all rows, so a queued id is removed even if its row is still present.
		/// </summary>
		private void MergeAssignedResourcesFromPage(Project project) {
			foreach (RepeaterItem i in this.assignedResources.Items) {
				Label assignmentId = (Label) i.FindControl("lblAssignmentId");
				Label resourceId = (Label) i.FindControl("lblResourceId");

				// if the assignment already in the repeater is new set values and create assignment
				DomainIdentity repeaterAssignmentId = new DomainIdentity(assignmentId.Text);
				ResourceAssignment assignment = null;
				if (project.HasAssignment(repeaterAssignmentId)) {
					assignment = project.GetAssignment(repeaterAssignmentId);
				}
				else {
					assignment = new ResourceAssignment(new DomainIdentity(assignmentId.Text));
					assignment.Resource = ResourceRepository.FindById(resourceId.Text);
					assignment.Project = project;
				}
				
				CalendarPopUp calAssignStart = (CalendarPopUp) i.FindControl("calAssignResourceStart");
				CalendarPopUp calAssignEnd = (CalendarPopUp) i.FindControl("calAssignResourceEnd");
				assignment.StartTime = calAssignStart.calendar.SelectedDate;
				assignment.EndTime = calAssignEnd.calendar.SelectedDate;
				

				TextBox txtPercent = (TextBox) i.FindControl("txtResourcePercent");
				// An empty box means 0. Other text goes through Convert.ToInt32 with the culture
				// set in SetPageText, so non-numeric text throws FormatException and values
				// outside the Int32 range throw OverflowException.
				if (txtPercent.Text == "" ){
					assignment.PercentAllocated = 0;
				} else {
					assignment.PercentAllocated = Convert.ToInt32(txtPercent.Text);
				}

				// Attached only after its dates and percentage are set, and only when the project
				// did not already hold this id.
				if (!project.HasAssignment(repeaterAssignmentId)) {
					assignment.AssignSelf();
				}
			}

			// now delete assignments that need to be removed
			foreach (DomainIdentity assignmentIdToBeDeleted in GetAssignmentsToBeDeleted()) {
				ResourceAssignment assignment = project.GetAssignment(assignmentIdToBeDeleted);
				// A queued id that the project no longer holds is skipped.
				if (assignment != null) {
					project.UnassignResource(assignment);
				}
			}
		}

		/// <summary>
		/// Mirrors MergeAssignedResourcesFromPage for placeholders. Unlike that method, a rebuilt
		/// placeholder is attached to the project before its dates are copied from the row, and
		/// queued deletions again run last.
		/// </summary>
		private void MergeAssignedPlaceholdersFromPage(Project project) {
			foreach (RepeaterItem i in this.assignedPlaceholders.Items) {
				Label assignmentId = (Label) i.FindControl("lblPlaceholderId");
				CalendarPopUp calAssignStart = (CalendarPopUp) i.FindControl("calAssignPlaceholderStart");
				CalendarPopUp calAssignEnd = (CalendarPopUp) i.FindControl("calAssignPlaceholderEnd");


				// if the assignment already in the repeater is new set values and create assignment
				DomainIdentity repeaterAssignmentId = new DomainIdentity(assignmentId.Text);
				ResourcePlaceholder assignment = null;
				if (project.HasPlaceholderAssignment(repeaterAssignmentId)) {
					assignment = project.GetPlaceholder(repeaterAssignmentId);
				}
				else {
					assignment = new ResourcePlaceholder(repeaterAssignmentId, project);
					Label placeholderName = (Label) i.FindControl("lblPlaceHolderName");
					// The label was HTML-encoded during binding, so decoding it recovers the name
					// the user typed.
					assignment.Name = Server.HtmlDecode(placeholderName.Text);
					project.AssignPlaceholder(assignment);
				}
				
				assignment.StartTime = calAssignStart.calendar.SelectedDate;
				assignment.EndTime = calAssignEnd.calendar.SelectedDate;
			}

			// now delete assignments that need to be removed
			foreach (DomainIdentity assignmentIdToBeDeleted in GetPlaceholdersToBeDeleted()) {
				ResourcePlaceholder assignment = project.GetPlaceholder(assignmentIdToBeDeleted);
				if (assignment != null) {
					project.UnassignPlaceholder(assignment);
				}
			}
		}

		/// <summary>
		/// Returns the list object held in ViewState when there is one, so adding to it changes
		/// that stored list directly. When no list exists it returns a new empty list, which the
		/// caller must store.
		/// </summary>
		private ArrayList GetAssignmentsToBeDeleted() {
			ArrayList result = (ArrayList) this.ViewState["assignmentsToDelete"];
			if (result == null) {
				result = new ArrayList();
			}
			return result;
		}

		/// <summary>
		/// Same contract as GetAssignmentsToBeDeleted, for placeholder ids.
		/// </summary>
		private ArrayList GetPlaceholdersToBeDeleted() {
			ArrayList result = (ArrayList) this.ViewState["placeholdersToDelete"];
			if (result == null) {
				result = new ArrayList();
			}
			return result;
		}
		
		/// <summary>
		/// Assigns each resource chosen in the finder over the project dates currently on the form.
		/// It then merges the existing rows so their unsaved edits survive, and binds the repeater
		/// again. The new assignments exist only in page state until a save button is pressed.
		/// </summary>
		public void ResourceFinder_Click(object sender, ResourceFinder.ResourceFinderClickEventArgs e) {
			string projectId = Request.Params["id"];
			Project project =  Project.LoadInstance(new  DomainIdentity(projectId));

			foreach (string id in e.ResourceIdArray) {
				Resource resource = ResourceRepository.FindById(id);
				project.AssignResource(resource, calProjectStartDate.calendar.SelectedDate, calProjectEndDate.calendar.SelectedDate, 100);
			}
			MergeAssignedResourcesFromPage(project);

			this.assignedResources.DataSource = project.GetAssignments();
			this.assignedResources.DataBind();
		}
	}
}
