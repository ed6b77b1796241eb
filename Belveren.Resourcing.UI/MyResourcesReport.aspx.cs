/*
 * Lists every resource with its email, user name and skills, stamped with today's date and the
 * name of the user running it. Page_Load redirects users whose actions do not permit the report to
 * the forbidden page, sets the localized text, and binds all resources to the repeater on the
 * first request. rptResources_ItemDataBound fills the header captions and each row, using the
 * helper created in SetPageText, so SetPageText must run before DataBind.
 */
namespace Belveren.Resourcing.UI
{
	using System;
	using System.Data;
	using System.Web;
	using System.Threading;
	using System.Web.UI.WebControls;
	using System.Web.UI;

	using Belveren.Resourcing.Util;
	using Belveren.Resourcing.Model;
	using Belveren.Resourcing.UI.Security;
	using Belveren.Resourcing.UI.Help;
	using Belveren.Resourcing.UI.UserControls;
	using Belveren.Resourcing.Persistence;
	using Belveren.Resourcing.UI.Helper;

	using eWorld.UI;

	/// <summary>
	/// My Resource Report lists all resources and their skills
	/// </summary>
	public class MyResourcesReport : System.Web.UI.Page, IPage
	{
		protected System.Web.UI.WebControls.Literal lblPageTitle;
		protected System.Web.UI.WebControls.Label lblLoggedInUser;
		protected System.Web.UI.WebControls.Literal litReportDate;
		protected System.Web.UI.WebControls.Repeater rptResources;
        
		protected Belveren.Resourcing.UI.UserControls.MessageArea Message1;
        
		protected Belveren.Resourcing.UI.UserControls.TopCap TopCap1;
        
		protected Belveren.Resourcing.UI.UserControls.FinePrint FinePrint;

		protected System.Web.UI.WebControls.Literal litReportRunByUser;

		private GlobalizationHelper gbh;
        
		#region IPage Members
		public Belveren.Resourcing.UI.Help.HelpContext.Id HelpContext()
		{
			return Belveren.Resourcing.UI.Help.HelpContext.Id.ConflictReport;
		}
		#endregion
        
		public static string URL()
		{
			return("MyResourcesReport.aspx");
		}

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Check authorization and redirect accordingly
			CustomPrincipal user = (CustomPrincipal)Thread.CurrentPrincipal;
            // Response.Redirect ends the response, so nothing after it runs for users without
            // permission.
            if (!Belveren.Resourcing.UI.Security.MyResourcesReport. CanVisitPage(user.Actions))
			{
				Response.Redirect(Forbidden.URL());
			}

			// Must precede DataBind because the item handler reads gbh.
			SetPageText();
			
			// Load resource data
			if(!this.IsPostBack) 
			{
				// find user
				Resource resource = ResourceRepository.FindById(user.ResourceId);

				// Formatted with the long date pattern of the current thread culture.
				litReportDate.Text=System.DateTime.Now.ToLongDateString();
				litReportRunByUser.Text=HttpUtility.HtmlEncode(resource.FullName);
				Resource[] resources=ResourceRepository.FindAll();
				rptResources.DataSource=resources;
				// Page-level DataBind binds the repeater as well, raising ItemDataBound once for
				// the header and once for each resource.
				this.DataBind();
			}
		}
        
        private void SetPageText()
        {
            gbh = new GlobalizationHelper(this);
			lblPageTitle.Text = gbh.GetString("MyResourcesReportPageTitle");
			lblLoggedInUser.Text = gbh.GetString("LoggedInAs") + " " + Thread.CurrentPrincipal.Identity.Name;
			TopCap1.Title = gbh.GetString("MyResourcesReportTopCap1");
	        	
			FinePrint.ApplicationName = gbh.GetString("ResourceManagement");
			FinePrint.CompanyName = gbh.GetString("Copyright");	
		}

		protected override void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{
			this.rptResources.ItemDataBound += new System.Web.UI.WebControls.RepeaterItemEventHandler(this.rptResources_ItemDataBound);
			this.Load += new System.EventHandler(this.Page_Load);
		}
        
		private void rptResources_ItemDataBound(object sender, System.Web.UI.WebControls.RepeaterItemEventArgs e)
		{
			if (e.Item.ItemType==ListItemType.Header) 
			{
				Literal resourceHeading = (Literal) e.Item.FindControl("lblResource");
				Literal emailHeading = (Literal) e.Item.FindControl("lblEmail");
				Literal userNameHeading = (Literal) e.Item.FindControl("lblUserName");
				Literal skillsHeading = (Literal) e.Item.FindControl("lblSkills");
						
				resourceHeading.Text = gbh.GetString("Resource");
				emailHeading.Text = gbh.GetString("Email");
				userNameHeading.Text = gbh.GetString("UserName");
				skillsHeading.Text = gbh.GetString("Skills");
			}
			else if (e.Item.ItemType==ListItemType.Item||e.Item.ItemType==ListItemType.AlternatingItem) 
			{
				Resource resource = (Resource) e.Item.DataItem;
				Literal resourceName =(Literal) e.Item.FindControl("resourceName");
				HyperLink resourceEmail =(HyperLink) e.Item.FindControl("resourceEmail");
				Literal resourceUserName =(Literal) e.Item.FindControl("resourceUserName");
				Literal resourceSkills =(Literal) e.Item.FindControl("resourceSkills");

				resourceName.Text=HttpUtility.HtmlEncode(resource.FullName);
				// The raw address goes into the mailto link, while the displayed text is
				// HTML-encoded.
				resourceEmail.NavigateUrl = string.Format("mailto:{0}", resource.Email);
				resourceEmail.Text=HttpUtility.HtmlEncode(resource.Email);
				resourceUserName.Text=HttpUtility.HtmlEncode(resource.UserName);

				string skills = "";
				Capability[] capabilities = resource.Capabilities;
				// Each capability adds "Skill (Level)<br>", so Java at Expert and SQL at Novice
				// give "Java (Expert)<br>SQL (Novice)<br>"; no capabilities gives "none".
				if (capabilities.Length > 0) 
				{
					foreach (Capability c in resource.Capabilities) 
					{
						skills += HttpUtility.HtmlEncode(c.Skill.Name) + " (" + HttpUtility.HtmlEncode(c.SkillLevel.Name) + ")" + "<br>";
					}
				}
				else 
				{
					skills = "none";
				}
							
				// The Literal outputs the string as-is, so the break tags render as markup while
				// the names stay encoded.
				resourceSkills.Text = skills;
			}    
		}
	}
}
