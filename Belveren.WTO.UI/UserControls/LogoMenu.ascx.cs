using System;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using ComponentArt.Web.UI;
using Belveren.WTO.Security;
using Belveren.WTO.UI.Helper;
using Belveren.WTO.Util;
using System.Web.Configuration; 
using Menu = ComponentArt.Web.UI.Menu;
using MenuItem = ComponentArt.Web.UI.MenuItem;
using Action = Belveren.WTO.Security.Action;
using ActionId = Belveren.WTO.Util.Constants.ActionId;
using ActionItemId = Belveren.WTO.Util.Constants.ActionItemId;

namespace Belveren.WTO.UI.UserControls
{
	/// <summary>
	/// Summary description for LogoMenu.
	/// </summary>
	public class LogoMenu : UserControl
	{	
		#region Global Variables and Members
		/// <summary>
		/// Actions used by the user.
		/// </summary>
		protected Actions allUserActions = null;	     		
		private const bool  securityDisabled = false;
		protected ComponentArt.Web.UI.Menu itemsMenu;		
		protected ComponentArt.Web.UI.Menu menu;		
		protected ComponentArt.Web.UI.Menu HelpAndLogOutMenu;

		#endregion
		#region Event Handlers

		/// <summary>
		/// Handles the Page Load event
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			//Get all the privileges (action) assigned to the user.
			allUserActions = this.GetActions();
			itemsMenu = (Menu) FindControl("itemsMenu");				
			HelpAndLogOutMenu = (Menu)FindControl("HelpAndLogOutMenu");

			// Page_Load runs on every request. Emptying both menus first stops a rebuild from
			// adding a second copy of each item.
			while (itemsMenu.Items.Count > 0)
			{					
				itemsMenu.Items.RemoveAt(0);
			}
			while (HelpAndLogOutMenu.Items.Count > 0)
			{					
				HelpAndLogOutMenu.Items.RemoveAt(0);
			}
			MenuItem rootMenu = new MenuItem();
			rootMenu.LookId = "LogoLook";
			rootMenu.Text = "";		
			rootMenu.Look.ImageUrl = "nav_logo.gif";		
			rootMenu.ClientSideCommand = "OpenWebTimeOffWindow();";
			rootMenu.Width = Unit.Pixel(50);
			itemsMenu.Items.Add(rootMenu);

			string userName = Util.WTOUtility.GetUserNameWithoutDomain( Page.User.Identity.Name );
			if ( CalendarMenuRequired() ) 
				CreateCalendarMenu	  ();	
			
			if ( AdminMenuRequired  () ) 
				CreateAdminMenu	(); 
			// The account named "root" never gets the time-off or approvals tabs, whatever its
			// permissions. The name check is case-sensitive.
			if(!userName.Equals("root") && TimeoffMenuRequired() ) 
			CreateTimeOffMenu	  ();
			if(!userName.Equals("root") && ApprovalMenuRequired()) 
				CreateApprovalsMenu ();
			if ( ReportMenuRequired () ) 
				CreateReportsMenu ();
			if ( ConfigMenuRequired () ) 
				CreateConfigMenu  ();

			CreateHomeMenu	();
			// This must run after every tab is built, since it searches the finished item tree.
			SelectRespectiveTab();
		}

        private AuthenticationMode ReturnAuthenticationMode()
        {
            UserAuthentication  objUserAuth = new UserAuthentication();
            AuthenticationMode authMode = objUserAuth.GetAuthenticationMode();
				return authMode;
        }
		private void SelectRespectiveTab()
		{
			// Get current page, remove path and extension, retain the filename without extension
			string containingPage = Request.Path.Substring(Request.ApplicationPath.Length);
			// Leaves the application-relative file name. For example, "/App/ListTimeOff.aspx" with
			// application path "/App" becomes "ListTimeOff.aspx".
			containingPage = containingPage.TrimStart(new char[]{'/','\\'});
			bool found = false;
			string adminMenuTabName = "mnuAdmin";
            Constants.TimeOffRequestedFrom timeOffRequestedFrom=  Constants.TimeOffRequestedFrom.TimeOffList;
			// Time off opened from the pending approvals list highlights the Approvals tab instead
			// of Administration.
			if( containingPage.Equals(AddTimeOff.URL()) && Request.QueryString["requestedFrom"]!=null)
			{
				// A requestedFrom value that is not numeric makes Convert.ToInt32 throw.
				timeOffRequestedFrom = (Constants.TimeOffRequestedFrom)Convert.ToInt32 (Request.QueryString["requestedFrom"].ToString());
				adminMenuTabName="mnuApprovals";

			}
            // For these pages the tab is found by ID and the search stops there. If the user has
            // no such tab, the leaf search below runs instead.
            if (timeOffRequestedFrom == Constants.TimeOffRequestedFrom.PendingApprovals ||
				containingPage.Equals(AddGroup.URL())|| 
				containingPage.Equals(HolidayCalendarPage.URL())|| 
				containingPage.Equals(UserPage.URL())|| 
				containingPage.Equals(ExceptionTypePage.URL())|| 
				containingPage.Equals(EmployeeTypePage.URL())|| 
				containingPage.Equals(PermissionTypePage.URL())|| 
				containingPage.Equals(EmailNotification.URL())) 
			{
				foreach (MenuItem item in itemsMenu.Items)
				{
					if (item.ID.Equals(adminMenuTabName))
					{
						item.Look.ImageUrl = item.Look.ActiveImageUrl;
						return;
					}
				}
			}
			// The first tab with a matching leaf wins, and later tabs are not checked.
			foreach (MenuItem item in itemsMenu.Items)
			{
				if (found)
					break;					
				found = this.IsAnySubMenuSelected(containingPage, item, found);
				if (found)
					item.Look.ImageUrl = item.Look.ActiveImageUrl;
			}	

			// This is a substring match, so any path containing the import page marks
			// Administration. It may be highlighted alongside a tab found above.
			if (containingPage.IndexOf(DataImport.URL()) >= 0)
			{
				foreach (MenuItem menu in itemsMenu.Items)
				{
					if (menu.ID.Equals("mnuAdmin"))
					{
						menu.Look.ImageUrl = menu.Look.ActiveImageUrl;
						break;
					}
				}
			}
		}

		/// <summary>
		/// Searches depth first. Only leaves are compared, and a parent item counts as selected
		/// when any descendant matches.
		/// </summary>
		private bool IsAnySubMenuSelected(string containingPage, MenuItem item, bool found)
		{
			if (!found)
			{
				if (item.Items.Count > 0)
				{	// Item has childs, look at all childs
					foreach (MenuItem subMenu in item.Items)
					{
						if (!found)
							found = IsAnySubMenuSelected(containingPage, subMenu, found);
						else
							return found;
					}
				}
				else // Leaf item
				{
					// URL should not be empty
					string navigateUrl = item.NavigateUrl;

					// Clean up /default.aspx?blahblah
					if (navigateUrl != String.Empty && navigateUrl.Trim() != "" && navigateUrl.IndexOf("?") > -1 )		
						navigateUrl = navigateUrl.Substring (0, navigateUrl.IndexOf("?"));

					// The comparison is exact and case-sensitive once the query is gone, so
					// "Page.aspx?x=1" matches the page "Page.aspx".
					return containingPage.Equals(navigateUrl);
				}
			}
			return found;
		}
		#endregion
		#region Menu Methods
		/// <summary>
		/// Returns the help context code.
		/// </summary>
		/// <returns>HelpContextCode</returns>
		private int GetHelpContextCode()
		{
			int ctxtCode = (int) ((BasePage)this.Page).HelpContext();
			return ctxtCode;
		}

		/// <summary>
		/// Calculates whether the calendar menu is to be rendered or not.
		/// </summary>
		/// <returns>Returns true is any of the function is to be allowed to the user.</returns>
		private bool CalendarMenuRequired()
		{
			if (IsFunctionAssigned(ActionId.ViewCalendar))
				return true;

			return false;
		}

		/// <summary>
		/// Returns whether the Admin Menu is to be rendered to a user or not.
		/// </summary>
		/// <returns>true is any of the fuctions is to be allowed to a user.</returns>
		private bool AdminMenuRequired()
		{
			if
				(
				IsFunctionAssigned(ActionId.AddEditListEmployees) 
				||  IsFunctionAssigned(ActionId.AddEditListCategories) 
				||	IsFunctionAssigned(ActionId.AddEditTimeOffTypes)
				||  IsFunctionAssigned(ActionId.AddEditPermissionTypes)  
				||  IsFunctionAssigned(ActionId.AddEditListHolidayCalendars)    
				||  IsFunctionAssigned(ActionId.AddEditListHistoricalTimeOffRequest) 
				||  IsFunctionAssigned(ActionId.AddEditListEmailNotifications)  
				||  IsFunctionAssigned(ActionId.AddEditSystemPreferences)  
				||	IsFunctionAssigned(ActionId.AddEditListEmployeeTypes)  
				)
				return true;

			return false;
		}

		private bool TimeoffMenuRequired()
		{
			if(IsFunctionAssigned(ActionId.AddEditMyTimeOffRequest) || IsFunctionAssigned(ActionId.ListApproveDenyTimeOffRequest))
				return true;
			else
				return false;
		}

		/// <summary>
		/// Returns whether the Configuration Menu is to be rendered to a user or not.
		/// </summary>
		/// <returns>true is any of the fuctions is to be allowed to a user.</returns>
		private bool ConfigMenuRequired()
		{
            AuthenticationMode authMode = ReturnAuthenticationMode();
            
            // Under Windows authentication, the change-password permission alone does not show the
            // tab. CreateConfigMenu applies the same test.
            if(IsFunctionAssigned(ActionId.AddEditUserPreferences) || (IsFunctionAssigned(ActionId.AddEditChangePassword) && authMode !=AuthenticationMode.Windows))
				return true;
			else
				return false;
		}

		/// <summary>
		/// Returns whether the Approval Menu is to be rendered to a user or not.
		/// </summary>
		/// <returns>true is any of the fuctions is to be allowed to a user.</returns>
		private bool ApprovalMenuRequired()
		{
			if(IsFunctionAssigned(ActionId.ListApproveDenyTimeOffRequest) )
				return true;
			else
				return false;
		}

		/// <summary>
		/// Returns whether the Reports Menu is to be rendered to a user or not.
		/// </summary>
		/// <returns>true is any of the fuctions is to be allowed to a user.</returns>
		private bool ReportMenuRequired()
		{
			if
				(
				IsFunctionAssigned(ActionId.ViewEmployeeDetailsReport)
				||  IsFunctionAssigned(ActionId.ViewTimeOffBalanceAsOfReport)
				||  IsFunctionAssigned(ActionId.ViewTimeOffDetailsReport)
				||	IsFunctionAssigned(ActionId.ViewTimeOffBalanceReport)
				)
				return true;

			return false;
		}

		/// <summary>
		/// Creates the Admin Menu and its submenus if the user is permitted to access all/some of them.
		/// </summary>
		private void CreateAdminMenu()
		{			
			MenuItem mnuAdministration = createTopMenuItem(itemsMenu, "nav_administration_off.gif", "nav_administration_over.gif", "nav_administration_on.gif", "TopItemLook");			
			// SelectRespectiveTab finds this tab by the ID "mnuAdmin". Renaming it stops the tab
			// from being highlighted.
			mnuAdministration.ID = "mnuAdmin";            
			if(IsFunctionAssigned(ActionId.AddEditListEmployees)) addSubMenuItem( mnuAdministration, "Employees",              "UserList.aspx",              "icon_resource.gif");			
			if(IsFunctionAssigned(ActionId.AddEditListEmployeeTypes)) addSubMenuItem( mnuAdministration, "Employee Types",              "EmployeeTypeList.aspx" , "icon_resource.gif");			
			if(IsFunctionAssigned(ActionId.AddEditListCategories)) {addSubMenuItem(mnuAdministration, "Categories", "GroupSetList.aspx", "icon_resourcegroups.gif");addBreakItem(mnuAdministration);}
			if(IsFunctionAssigned(ActionId.AddEditListHistoricalTimeOffRequest)) addSubMenuItem(mnuAdministration, "Historical Time Off Requests", HistoricalTimeOffs.URL(), "icon_listtimeoff.gif");
			if(IsFunctionAssigned(ActionId.AddEditTimeOffTypes)) addSubMenuItem(mnuAdministration, "Time Off Types","ExceptionTypeList.aspx", "icon_timeoff.gif");
			if(IsFunctionAssigned(ActionId.AddEditPermissionTypes)) addSubMenuItem(mnuAdministration, "Permission Types","PermissionTypeList.aspx", "icon_permissions.gif");  
			if(IsFunctionAssigned(ActionId.AddEditListHolidayCalendars)) addSubMenuItem(mnuAdministration, "Holiday Calendars","HolidayCalendarList.aspx", "icon_calendar.gif");    
			if(IsFunctionAssigned(ActionId.AddEditListEmailNotifications)) {addSubMenuItem(mnuAdministration, "E-mail Notifications", EmailNotificationList.URL(), "icon_mailtemplates.gif");addBreakItem(mnuAdministration);}
			if(IsFunctionAssigned(ActionId.AddEditSystemPreferences)) addSubMenuItem(mnuAdministration, "System Preferences", "SystemPreferences.aspx", "icon_globe.gif");
			// AdminMenuRequired does not test licensing, so this entry appears only when another
			// admin permission already shows the tab.
			if(IsFunctionAssigned(ActionId.AddEditSystemLicensingPreferences)) addSubMenuItem(mnuAdministration, "Licensing", LicenseKeyPage.URL(), "icon_scroll.gif");
			// About is added whenever the tab exists, with no permission check.
			addSubMenuItem(mnuAdministration, "About","About.aspx", "icon_about.gif");
		}		
		
		/// <summary>
		/// Creates the CreateCalendarMenu and its submenus if the user is permitted to access all/some of them.
		/// </summary>
		private void CreateCalendarMenu()
		{			
			MenuItem mnuCalendar = createTopMenuItem(itemsMenu, "nav_calendar_off.gif", "nav_calendar_over.gif", "nav_calendar_on.gif", "TopItemLook");
		    if(IsFunctionAssigned(ActionId.ViewCalendar)) addSubMenuItem(mnuCalendar, "Month View",Calendar.URL("0"),"icon_calendar.gif"); 
			if(IsFunctionAssigned(ActionId.ViewCalendar)) addSubMenuItem(mnuCalendar, "Week View",Calendar.URL("1"),"icon_calendarweek.gif"); 
			if(IsFunctionAssigned(ActionId.ViewCalendar)) addSubMenuItem(mnuCalendar, "Day View",Calendar.URL("2"),"icon_calendarday.gif");		
			if(IsFunctionAssigned(ActionId.ViewCalendar))
			{
				addBreakItem(mnuCalendar);
				// This entry has no URL. It runs the client-side OpenWindow() instead, so it never
				// matches a page in SelectRespectiveTab.
				addSubMenuItem(mnuCalendar, "Holidays","","icon_calendar.gif",  "OpenWindow()");		
			}
		}		

		/// <summary>
		/// Creates the ApprovalsMenu and its submenus if the user is permitted to access all/some of them.
		/// </summary>
		private void CreateApprovalsMenu()
		{						
			MenuItem mnuApprovals = createTopMenuItem(itemsMenu, "nav_approvals_off.gif", "nav_approvals_over.gif", "nav_approvals_on.gif", "TopItemLook");
			// This ID is the name SelectRespectiveTab uses when the time-off page is opened from
			// approvals.
			mnuApprovals.ID = "mnuApprovals";            
			if(IsFunctionAssigned(ActionId.ListApproveDenyTimeOffRequest)) addSubMenuItem(mnuApprovals, "Pending Approvals","PendingApprovals.aspx","icon_check.gif");			
		}

		/// <summary>
		/// Creates the ReportsMenu and its submenus if the user is permitted to access all/some of them.
		/// </summary>
		private void CreateReportsMenu()
		{						
			MenuItem mnuReports = createTopMenuItem(itemsMenu, "nav_reports_off.gif", "nav_reports_over.gif", "nav_reports_on.gif", "TopItemLook");
			if(IsEditViewAndDeleteEnabled(ActionId.ViewEmployeeDetailsReport))
				addSubMenuItem(mnuReports, "Employee Details", "EmployeeDetailsReport.aspx", "icon_report.gif");
			if(IsEditViewAndDeleteEnabled(ActionId.ViewTimeOffBalanceAsOfReport))
				addSubMenuItem(mnuReports, "Time Off Balance", "TimeOffBalanceReportAsOf.aspx", "icon_report.gif");
			if(IsEditViewAndDeleteEnabled(ActionId.ViewTimeOffDetailsReport))
				addSubMenuItem(mnuReports, "Time Off Request Status", "TimeOffStatusReport.aspx", "icon_report.gif");
			if(IsEditViewAndDeleteEnabled(ActionId.ViewTimeOffBalanceReport))
				addSubMenuItem(mnuReports, "Time Off Summary", "TimeOffBalanceReport.aspx", "icon_report.gif");
		}

		/// <summary>
		/// Creates the HomeMenu and its submenus if the user is permitted to access all/some of them.
		/// </summary>
		private void CreateHomeMenu()
		{						
			MenuItem mnuHelp = new MenuItem();
			mnuHelp.Look.ImageUrl = "nav_help_off.gif";
			mnuHelp.Look.HoverImageUrl = "nav_help_over.gif";
			mnuHelp.LookId = "TopItemLook";
			// HelpAndLogOutMenu_ItemSelected recognises the help item by this ID.
			mnuHelp.ID = "help";
			mnuHelp.ToolTip = "Click here for context sensitive help";
			mnuHelp.Style.Add("cursor", "hand");

            HelpAndLogOutMenu.Items.Add(mnuHelp);
            AuthenticationMode authmode = ReturnAuthenticationMode();               
            // Logout is offered only when the authentication mode is not Windows.
            if(authmode !=AuthenticationMode.Windows)
            {
			MenuItem mnuLogout = new MenuItem();
			mnuLogout.Look.ImageUrl = "nav_logout_off.gif";
			mnuLogout.Look.HoverImageUrl = "nav_logout_over.gif";
			mnuLogout.LookId = "LogoutLook";
			mnuLogout.ToolTip = "Click here to logout from the application";
			mnuLogout.Style.Add("cursor", "hand");
			// Produces the login URL followed by "?logout=1".
			mnuLogout.NavigateUrl = Login.URL() + "?logout=" + 1;
			HelpAndLogOutMenu.Items.Add(mnuLogout);
            }
		}

		/// <summary>
		/// Creates the TimeOffMenu and its submenus if the user is permitted to access all/some of them.
		/// </summary>
		private void CreateTimeOffMenu()
		{					
			MenuItem mnuTimeOff = createTopMenuItem(itemsMenu, "nav_timeoff_off.gif", "nav_timeoff_over.gif", "nav_timeoff_on.gif", "TopItemLook");
            if (IsEditViewAndDeleteEnabled(ActionId.AddEditMyTimeOffRequest) || IsEditViewAndDeleteEnabled(ActionId.ListApproveDenyTimeOffRequest))          
                addSubMenuItem(mnuTimeOff, "List Time Off Requests","ListTimeOff.aspx","icon_listtimeoff.gif");
            if (IsEditViewAndDeleteEnabled(ActionId.AddEditMyTimeOffRequest))          
                addSubMenuItem(mnuTimeOff, "My Time Off Status","MyTimeOffBalance.aspx","icon_listtimeoff.gif");									
		}

		/// <summary>
		/// Creates the ConfigMenu and its submenus if the user is permitted to access all/some of them.
		/// </summary>
		private void CreateConfigMenu()
		{						
			MenuItem mnuConfig = createTopMenuItem(itemsMenu, "nav_config_off.gif", "nav_config_over.gif", "nav_config_on.gif", "TopItemLook");
            AuthenticationMode authmode = ReturnAuthenticationMode();               
            if(IsEditViewAndDeleteEnabled(ActionId.AddEditUserPreferences)) addSubMenuItem(mnuConfig, "My Preferences", "UserPreferences.aspx", "icon_globe.gif");
			if(IsEditViewAndDeleteEnabled(ActionId.AddEditChangePassword) && authmode !=AuthenticationMode.Windows) addSubMenuItem(mnuConfig, "Change My Password","ChangePassword.aspx", "icon_permissions.gif");			
		}

		/// <summary>
		/// Creates the EmployeeMenu and its submenus if the user is permitted to access all/some of them.
		/// </summary>
		private void CreateEmployeeMenu()
		{									
			MenuItem mnuEmployee = createTopMenuItem(itemsMenu, "nav_employee_off.gif", "nav_employee_over.gif", "nav_employee_on.gif", "TopItemLook");
			if(IsAddEnabled(ActionId.AddEditListEmployees)) addSubMenuItem(mnuEmployee, "Add Employee",      "User.aspx",			"icon_addresource.gif"	);
			if(IsEditViewAndDeleteEnabled(ActionId.AddEditListEmployees)) addSubMenuItem(mnuEmployee, "List Employees",     "UserList.aspx",		"icon_listresource.gif");
		}

		/// <summary>
		/// Creates the GroupSetsMenu and its submenus if the user is permitted to access all/some of them.
		/// </summary>
		private void CreateGroupSetsMenu()
		{						
			MenuItem mnuGroups = createTopMenuItem(itemsMenu, "nav_groups_off.gif", "nav_groups_over.gif", "nav_groups_on.gif", "TopItemLook");
			if(IsAddEnabled(ActionId.AddEditListCategories)) addSubMenuItem(mnuGroups, "Add Group Set",      "",                  "icon_adddepartment.gif" );
			if(IsEditViewAndDeleteEnabled(ActionId.AddEditListCategories)) addSubMenuItem(mnuGroups, "List Group Sets",     "GroupSetList.aspx",   "icon_listdepartment.gif");
		}

		#region Utility functions for creating the actual menus
		/// <summary>
		/// Adds a top level item to the menubar
		/// </summary>
		private static MenuItem createTopMenuItem(Menu menu, string imageUrl, string hoverImageUrl, string activeImageUrl, string lookId)
		{
			MenuItem menuItem = new MenuItem();
			menuItem.Look.ImageUrl = imageUrl;
			menuItem.Look.HoverImageUrl = hoverImageUrl;
			menuItem.Look.ActiveImageUrl = activeImageUrl;
			menuItem.LookId = lookId;
			menu.Items.Add(menuItem);

			if (menuItem.IsSelected)
			{
				menuItem.Look.ImageUrl = menuItem.Look.ActiveImageUrl;
			}

			return menuItem;
		}

		/// <summary>
		/// Adds a regular leaf node to the specified parent.
		/// </summary>
		private void addSubMenuItem(MenuItem parent, string text, string navigateUrl, string leftIconUrl)
		{						
			MenuItem menuItem = new MenuItem();
			menuItem.Text = text;
			menuItem.NavigateUrl = navigateUrl;
			menuItem.LookId = "DefaultItemLook";
			menuItem.Look.LeftIconUrl = leftIconUrl;	
			parent.Items.Add(menuItem);
		}

		/// <summary>
		/// Adds a regular leaf node to the specified parent.
		/// </summary>
		private void addSubMenuItem(MenuItem parent, string text, string navigateUrl, string leftIconUrl, string urlForHelp)
		{											
			MenuItem menuItem = new MenuItem();
			menuItem.Text = text;
			menuItem.NavigateUrl = navigateUrl;
			menuItem.LookId = "DefaultItemLook";
			menuItem.ClientSideCommand = urlForHelp;
			menuItem.Look.LeftIconUrl = leftIconUrl;	
			parent.Items.Add(menuItem);
		}

		private MenuItem AddParentMenu(MenuItem parent, string text, string leftIconUrl)
		{						
			MenuItem menuItem = new MenuItem();
			menuItem.Text = text;
			menuItem.LookId = "DefaultItemLook";
			menuItem.Look.LeftIconUrl = leftIconUrl;		
			menuItem.Look.RightIconUrl = "right_arrow.gif";
			parent.Items.Add(menuItem);				
			return menuItem;
		}

		private void addBreakItem(MenuItem parent)
		{						
			MenuItem menuItem = new MenuItem();
			menuItem.LookId = "BreakItem";
			parent.Items.Add(menuItem);				
		}
		#endregion
		#endregion

		#region Event Handlers
		/// <summary>
		/// Handles the OnInit event
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.HelpAndLogOutMenu.ItemSelected += new ComponentArt.Web.UI.Menu.ItemSelectedEventHandler(this.HelpAndLogOutMenu_ItemSelected);
            // 
            // LogoMenu
            // 
            this.ID = "LogoMenu";
            this.Load += new System.EventHandler(this.Page_Load);

		}		
		#endregion

		#region Utility functions
		/// <summary>
		/// The result depends on whether any action mapped to this ID is among the user's actions
		/// loaded in Page_Load.
		/// </summary>
		private bool IsFunctionAssigned(ActionId actionID)
		{
			Actions action = new Actions(Action.GetActionsById(actionID));			
			if(action.IsInAnyOfTheseRoles(this.allUserActions))
				return true;
						
			return false;
		}

		/// <summary>
		/// This needs an assigned action whose item is Edit, View, Delete or one of the posting
		/// items. Holding only Add returns false.
		/// </summary>
		private bool IsEditViewAndDeleteEnabled(ActionId actionID)
		{
			Actions accordingActions = null;
			Actions userAction = new Actions(Action.GetActionsById(actionID));			
			if(userAction.IsInAnyOfTheseRoles(this.allUserActions))
			{
				accordingActions = this.AllowedActions (userAction, allUserActions);
				foreach (Action currentAction in accordingActions)
				{

					if (  currentAction.ItemId == ActionItemId.Edit 
						|| currentAction.ItemId == ActionItemId.View
						|| currentAction.ItemId == ActionItemId.Delete
						|| currentAction.ItemId == ActionItemId.PostBillingToClient
						|| currentAction.ItemId == ActionItemId.PostBillingToHistory)
						return true;
				}
				return false;
			}

			return false;
		}

		/// <summary>
		/// Only an assigned action whose item is Add counts here.
		/// </summary>
		private bool IsAddEnabled(ActionId actionID)
		{
			Actions accordingActions = null;
			Actions userAction = new Actions(Action.GetActionsById(actionID));
			if(userAction.IsInAnyOfTheseRoles(this.allUserActions))
			{
				accordingActions = this.AllowedActions (userAction, allUserActions);
				foreach (Action currentAction in accordingActions)
				{
					if (currentAction.ItemId == ActionItemId.Add)
						return true;
				}
				return false;
			}
			return false;
		}

		#endregion
		#region Event handlers
		/// <summary>
		/// Handles every ItemSelect event of the HelpAndLogOutMenu
		/// </summary>		
		private void HelpAndLogOutMenu_ItemSelected(object sender, ComponentArt.Web.UI.MenuItemEventArgs e)
		{
			MenuItem item = e.Item;

			if (item.ID.Equals("help"))
			{
				// The key "loadHelp" means at most one help script is registered per page.
				this.Page.RegisterStartupScript("loadHelp", "<script language='javascript'>CallHelp(" + this.GetHelpContextCode() + ");</script>");
			}
		}
		#endregion

		#region Security-Related Functions

		/// <summary>
		/// Returns the allowed set of actions for the user, on the page which
		/// is going to request for the permissions.
		/// </summary>
		/// <remarks>
		/// A single instance of the Actions class to be populated with the correct set of actions, on every 
		/// call that is to be made from outside this class.
		/// </remarks>
		/// <returns>
		/// An instance of the Actions class with all the distinct set of actions allowed for the user.
		/// </returns>
		protected Actions GetActions()
		{
			Actions actions = null;

			// Session["Permissions"] must already be set to a '|'-separated list. Without it,
			// ToString throws. "a|b" yields two entries.
			string userActions = Session["Permissions"].ToString();
			ArrayList actionStrings= new ArrayList(userActions.Split('|'));
			ArrayList listOfActions = new ArrayList();
			foreach (string action in actionStrings)
			{
				listOfActions.Add(Action.MapActionString(action));
			}
			actions= new Actions((Action[])listOfActions.ToArray(typeof(Action)));
			return actions;
		}
		/// <summary>
		/// Returns the Actions Class Object according to page/user restrictions
		/// </summary>
		/// <param name="pageActions">Actions for a particular page</param>
		/// <param name="allUserActions">Actions allowed for a user based on his roles
		///						and exceptions</param>
		/// <returns>Actions Class Object according to page and user</returns>
		public Actions  AllowedActions(Actions pageActions, Actions allUserActions)
		{
			// Keeps the page actions the user also holds, in page order.
			Actions allowedActions = new Actions();
			foreach ( Action user in pageActions)
			{			
				if (allUserActions.Contains(user))
				{
					allowedActions.Add(user);
				}
			}
			return allowedActions;
		}
		
				
		#endregion
	}
}
