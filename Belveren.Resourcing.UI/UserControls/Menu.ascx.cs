/*
 * Builds the navigation menu for the current user on each load. Page_Load clears the menu's
 * default items, adds a logo item, then adds one top-level item per section, filled by a Get…Items
 * method. Each of those methods checks a page's permission rule against the principal's actions
 * and collects the allowed entries through MenuBuilder, which also places group separators. A
 * section whose builder yields no entries is left out. Help and logout items come last, with
 * logout added only when the authentication preference is not "Windows". Page_Load expects
 * Thread.CurrentPrincipal to be a CustomPrincipal.
 */
#region using System
using System;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Threading;
#endregion

using Belveren.Resourcing.UI.Security;
using Belveren.Resourcing.Util;
using ComponentArt.Web.UI;

namespace Belveren.Resourcing.UI.UserControls {
public class Menu : System.Web.UI.UserControl {
	/// <summary>
	/// Breaks are added lazily: NewBreakItem only raises a flag, and the separator is inserted just
	/// before the next real item, so item, break, break, item yields one separator and a trailing
	/// break yields none.
	/// </summary>
	public class MenuBuilder {
		private ArrayList items = new ArrayList();
		/// <summary>
		/// Set while a separator is pending and cleared once it has been inserted.
		/// </summary>
		private bool needBreak = false;

		public void NewMenuItem(string text, string navigateUrl, string leftIconUrl) {
			// if we need a break, insert one
			if(needBreak) {
				MenuItem breakItem;
				breakItem = new MenuItem();
				breakItem.LookId = "BreakItem";
				items.Add(breakItem);
				needBreak = false;
			}

			// add the actual menu item
			MenuItem item;
			item = new MenuItem();
			item.Text = text;
			item.NavigateUrl = navigateUrl;
			item.Look.LeftIconUrl = leftIconUrl;
			items.Add(item);
		}

		public void NewBreakItem() {
			// we only need a break if we've added real items
			if(items.Count != 0)
				needBreak = true;
		}

		public MenuItem[] GetMenuItems() {
			// Returns the items in insertion order, or an empty array when every permission check
			// failed, which AddTopLevelMenu treats as "omit this section".
			return (MenuItem[])items.ToArray(typeof(MenuItem));
		}
	}

	private const bool securityDisabled = false;
	CustomPrincipal customPrincipal;
	ComponentArt.Web.UI.Menu menu;
	protected System.Web.UI.WebControls.Label Label1;
	private bool userIsResource;

	void Page_Load(object sender, System.EventArgs e) {
		// The cast throws InvalidCastException if the principal is not a CustomPrincipal; the
		// Get…Items methods read this field and userIsResource, so both must be set first.
		customPrincipal = (CustomPrincipal) Thread.CurrentPrincipal;
		userIsResource = customPrincipal.IsBookable;
		// FindControl returns null when no child has this ID, and the clearing loop below would
		// then throw.
		menu = (ComponentArt.Web.UI.Menu) FindControl("menu");

		// remove all the default items from the menu, and add the first one which shows
		// the logo
		while (menu.Items.Count > 0)
			menu.Items.RemoveAt(0);
		// The logo is added right after clearing, so it is the leftmost item.
		MenuItem logoItem;
		logoItem = new MenuItem();
		logoItem.LookId = "LogoLook";
		logoItem.Look.ImageUrl = "nav_logo.gif";
		logoItem.ClientSideCommand = "window.open('http://www.vendor.example');";
		menu.Items.Add(logoItem);

		// add all the top-level menus
		AddTopLevelMenu(menu, "nav_calendar_off.gif", "nav_calendar_over.gif", "nav_calendar_on.gif", GetCalendarItems());
		// Top-level items appear left to right in the order of these calls.
		AddTopLevelMenu(menu, "nav_administration_off.gif", "nav_administration_over.gif", "nav_administration_on.gif", GetAdministrationItems());
		AddTopLevelMenu(menu, "nav_resources_off.gif", "nav_resources_over.gif", "nav_resources_on.gif", GetResourceItems());
		AddTopLevelMenu(menu, "nav_projects_off.gif", "nav_projects_over.gif", "nav_projects_on.gif", GetProjectItems());
		AddTopLevelMenu(menu, "nav_skills_off.gif", "nav_skills_over.gif", "nav_skills_on.gif", GetSkillItems());
		AddTopLevelMenu(menu, "nav_timeoff_off.gif", "nav_timeoff_over.gif", "nav_timeoff_on.gif", GetTimeOffItems());
		AddTopLevelMenu(menu, "nav_reports_off.gif", "nav_reports_over.gif", "nav_reports_on.gif", GetReportItems());

		// Add Help and Logout
		if("Windows" == Belveren.Resourcing.Model.SystemPreference.AuthenticationMethod.Value) {
			// Under Windows authentication there is no logout, so help takes the rightmost look.
			AddHelp(true);
		} else {
			AddHelp(false);
			AddLogout(true);
		}
	}

	/// <summary>
	/// "My Calendar" also requires the user to be bookable, not just the permission.
	/// </summary>
	MenuItem[] GetCalendarItems() {
		MenuBuilder builder = new MenuBuilder();
		//only allow a resource to view his/her calendar if they have Bookable permission
		if (userIsResource && Security.CalendarView.CanVisitPage(Security.CalendarView.Mode.MyCalendarView, customPrincipal.Actions))
			builder.NewMenuItem("My Calendar", "CalendarView.aspx?id=loggedInUser", "icon_calendar.gif");
		if (Security.CalendarView.CanVisitPage(Security.CalendarView.Mode.AllResourceCalendarView, customPrincipal.Actions))
			builder.NewMenuItem("Resource Calendar", "CalendarView.aspx", "icon_calendar.gif");
		if (Security.CalendarProjectView.CanVisitPage(customPrincipal.Actions))
			builder.NewMenuItem("Project Calendar", "CalendarProjectView.aspx", "icon_calendar.gif");
		return builder.GetMenuItems();
	}
	/// <summary>
	/// Two break requests split this section into up to three groups; a group whose checks all fail
	/// adds no separator.
	/// </summary>
	MenuItem[] GetAdministrationItems() {
		MenuBuilder builder = new MenuBuilder();
		if (PermissionType.CanAddNewPermissionType(customPrincipal.Actions))
			builder.NewMenuItem("Add permission type", "PermissionType.aspx", "icon_addpermission.gif");
		if (PermissionTypeList.CanVisitPage(customPrincipal.Actions))
			builder.NewMenuItem("List permission types", "PermissionTypeList.aspx", "icon_listpermissions.gif");
		//UserPermissionType -- not in menu
		builder.NewBreakItem();
		if (Security.SystemPreferencePage.CanVisitPage(customPrincipal.Actions))
			builder.NewMenuItem("System Preferences", "SystemPreference.aspx", "icon_globe.gif");
		builder.NewBreakItem();
		if (LicenseKey.CanSavePage(customPrincipal.Actions))
			builder.NewMenuItem("Licensing", "LicenseKey.aspx", "icon_scroll.gif");
		// About is gated by the same LicenseKey check as Licensing, so both appear or neither
		// does.
		if (LicenseKey.CanSavePage(customPrincipal.Actions))
			builder.NewMenuItem("About", "About.aspx", "icon_about.gif");
		return builder.GetMenuItems();
	}
	MenuItem[] GetResourceItems() {
		MenuBuilder builder = new MenuBuilder();
		if (User.CanAddNewResource(customPrincipal.Actions))
			builder.NewMenuItem("Add resource", "User.aspx", "icon_addresource.gif");
		if (UserList.CanVisitPage(customPrincipal.Actions))
			builder.NewMenuItem("List resources", "UserList.aspx", "icon_listresource.gif");
		return builder.GetMenuItems();
	}
	MenuItem[] GetProjectItems() {
		MenuBuilder builder = new MenuBuilder();
		if (Project.CanAddNewProject(customPrincipal.Actions))
			builder.NewMenuItem("Add project", "Project.aspx", "icon_addproject.gif");
		if (ProjectList.CanVisitPage(customPrincipal.Actions))
			builder.NewMenuItem("List projects", "ProjectList.aspx", "icon_listprojects.gif");
		return builder.GetMenuItems();
	}
	MenuItem[] GetSkillItems() {
		MenuBuilder builder = new MenuBuilder();
		if (SkillLevel.CanAddNewSkillLevel(customPrincipal.Actions))
			builder.NewMenuItem("Add skill level", "SkillLevel.aspx", "icon_addlevel.gif");
		if (SkillLevelList.CanVisitPage(customPrincipal.Actions))
			builder.NewMenuItem("List skill levels", "SkillLevelList.aspx", "icon_listlevels.gif");
		builder.NewBreakItem();
		if (Skill.CanAddNewSkill(customPrincipal.Actions))
			builder.NewMenuItem("Add skill", "Skill.aspx", "icon_addskill.gif");
		if (SkillList.CanVisitPage(customPrincipal.Actions))
			builder.NewMenuItem("List skills", "SkillList.aspx", "icon_listskills.gif");
		return builder.GetMenuItems();
	}
	MenuItem[] GetTimeOffItems() {
		MenuBuilder builder = new MenuBuilder();
		if (TimeOff.CanAddNewTimeOffCategory(customPrincipal.Actions))
			builder.NewMenuItem("Add time off type", "TimeOff.aspx", "icon_addtimeoff.gif");
		if (TimeOffList.CanVisitPage(customPrincipal.Actions))
			builder.NewMenuItem("List time off types", "TimeOffList.aspx", "icon_listtimeoff.gif");
		builder.NewBreakItem();
		// The "my" entries here need userIsResource as well as the permission, while the admin
		// entries do not.
		if (userIsResource && Security.BookTimeOff.CanAddNewBooking(customPrincipal.Actions))
			builder.NewMenuItem("Book my time off", "BookTimeOff.aspx", "icon_timeoff.gif");
		if (BookTimeOffAdmin.CanAddNewBooking(customPrincipal.Actions))
			builder.NewMenuItem("Book user time off", "BookTimeOffAdmin.aspx", "icon_timeoff.gif");
		builder.NewBreakItem();
		if (userIsResource && Security.TimeOffBookings.CanVisitPage(customPrincipal.Actions))
			builder.NewMenuItem("View my time off", "TimeOffBookings.aspx", "icon_timeoff.gif");
		if (BookTimeOffAdminList.CanVisitPage(customPrincipal.Actions))
			builder.NewMenuItem("View user time off", "BookTimeOffAdminList.aspx", "icon_timeoff.gif");

		return builder.GetMenuItems();
	}
	MenuItem[] GetReportItems() {
		MenuBuilder builder = new MenuBuilder();
		if (ConflictReport.CanVisitPage(customPrincipal.Actions))
			builder.NewMenuItem("Conflict", Belveren.Resourcing.Report.ConflictReport.URL(), "icon_report.gif");
		if (ProjectBreakdownReport.CanVisitPage(customPrincipal.Actions))
			builder.NewMenuItem("Project Breakdown", "ProjectBreakdownReport.aspx", "icon_report.gif");
		if (Security.MyResourcesReport.CanVisitPage(customPrincipal.Actions))
			builder.NewMenuItem("Resources", "MyResourcesReport.aspx", "icon_report.gif");
		if (ResourceAllocationReport.CanVisitPage(customPrincipal.Actions))
			builder.NewMenuItem("Resource Allocation", Belveren.Resourcing.UI.ResourceAllocationReportPage.URL(), "icon_report.gif");
		return builder.GetMenuItems();
	}

	private void AddHelp(bool rightMost) {
		// The over image doubles as the active image, and no navigate URL is set because help
		// opens through client script.
		MenuItem helpItem = CreateAbsolutePositionItem(menu, "nav_help_off.gif", "nav_help_over.gif", "nav_help_over.gif", null, rightMost);
		// The context code is inserted into the script, and 0 is used when the page cannot supply
		// one.
		helpItem.ClientSideCommand = "RH_ShowHelp(0, \"Help/ResourceManagement.htm>NewWindow\", HH_HELP_CONTEXT, " + GetHelpContextCode() + ")";
	}
	private void AddLogout(bool rightMost) {
		// No active image is passed, so the look keeps its default; clicking navigates to
		// Logout.aspx.
		CreateAbsolutePositionItem(menu, "nav_logout_off.gif", "nav_logout_over.gif", null, "Logout.aspx", rightMost);
	}

	/// <summary>
	/// Pages that do not implement IPage fail the cast; the exception is logged at Info level and 0
	/// is returned instead of failing the menu.
	/// </summary>
	private int GetHelpContextCode() {
		try {
			// since we don't have a control on these pages for
			// help context we need to work around this
            return (int)((IPage)this.Page).HelpContext();
		} catch (Exception e) {
			Belveren.Platform.Util.BelverenLogger.Info(this, "Error while attempting to set help context code", e);
			return 0;
		}
	}

	/// <summary>
	/// Appends a top-level item and, if an entry's URL matches the current page, gives the section
	/// its active image.
	/// </summary>
	void AddTopLevelMenu(ComponentArt.Web.UI.Menu menu, string imageUrl, string hoverImageUrl, string activeImageUrl, MenuItem[] items) {
		// if there are no sub items, don't create a menu at all
		if (items.Length == 0)
			return;

		// create the top level item

		MenuItem m = new MenuItem();
		m.Look.ImageUrl = imageUrl;
		m.Look.HoverImageUrl = hoverImageUrl;
		m.Look.ActiveImageUrl = activeImageUrl;
		m.LookId = "TopItemLook";
		menu.Items.Add(m);

		
		// add the sub items

		foreach (MenuItem mi in items) {
			
			// Gives the path relative to the application root without leading slashes, e.g.
			// "/app/ProjectList.aspx" under "/app" gives "ProjectList.aspx".
			string currentPath = Request.Path.Substring(Request.ApplicationPath.Length);
			currentPath = currentPath.TrimStart(new char[] {'/', '\\'});
			
			// Request.Path excludes the query string, so an entry such as
			// "CalendarView.aspx?id=loggedInUser" never matches.
			if (currentPath.Equals(mi.NavigateUrl))
				m.Look.ImageUrl = m.Look.ActiveImageUrl;
			
			m.Items.Add(mi);
		}
	}

	/// <summary>
	/// Static helper for the trailing help and logout items; it adds the item to the menu and
	/// returns it so a caller can attach a client command.
	/// </summary>
	static MenuItem CreateAbsolutePositionItem(ComponentArt.Web.UI.Menu menu, string imageUrl, string hoverImageUrl, string activeImageUrl, string navigateUrl, bool rightMost) {
		MenuItem m = new MenuItem();
		// These are marked as "don't split" which means the text is on a single line instead of being
		// split into two lines.  Naming them LeftMost & RightMost is more confusing than helpful.
		m.LookId = rightMost ? "Absolute30ItemLook" : "Absolute120ItemLook";
		m.Look.ImageUrl = imageUrl;
		m.Look.HoverImageUrl = hoverImageUrl;
		if (activeImageUrl != null)
			m.Look.ActiveImageUrl = activeImageUrl;
		if (navigateUrl != null)
			m.NavigateUrl = navigateUrl;
		menu.Items.Add(m);
		return m;
	}

#region Web Form Designer generated code
	/// <summary>
	/// InitializeComponent wires Page_Load before the base init runs.
	/// </summary>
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
		this.Load += new System.EventHandler(Page_Load);
	}
#endregion
}
}
