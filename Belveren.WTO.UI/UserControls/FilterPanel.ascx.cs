using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using ComponentArt.Web.UI;
using Belveren.WTO.UI;
using Belveren.WTO.Globalization;
using Belveren.WTO.Model;
using Belveren.WTO.Persistence;
using Belveren.WTO.Security;
using Belveren.WTO.Util;
using Belveren.Web.UI.WebControls;
using Belveren.Platform.Web.Controls;


namespace Belveren.WTO.UI.UserControls
{
	/// <summary>
	///		Summary description for FilterPanel.
	/// </summary>
	public class FilterPanel : System.Web.UI.UserControl
	{

		#region "Members"

		/// <summary>
		/// Page load event of the FilterPanelForm
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Page_Load(object sender, System.EventArgs e)
		{
		}


		#region Constants

		/// <summary>
		/// Constant that contains the name of the prefix of the state varibvales stored in the session.
		/// </summary>
		private string statePrefix = "STATE_";

		/// <summary>
		/// Constant used to identify whether there are no employees 
		/// </summary>
		private const string CONST_NOEMPLOYEE = "NOEMPLOYEE";

		#endregion

		#region Variables

		/// <summary>
		/// Error display area of the parent form. This variable is initialized in the 
		/// method called FilterPanel_InitializeUserControl.This is parent-errordisplay is 
		/// linked to the current user-control
		/// </summary>
		private MessageArea parentErrorDisplay;

		/// <summary>
		/// Indicates the employeeId of the currently logged in employee.
		/// </summary>
		private string currentEmployeeId;

		/// <summary>
		/// Indicates the userId of the currently logged in user.
		/// </summary>
		private string currentUserId;

		/// <summary>
		/// Indicates the current page type. The static pages use their URL GUIDs as page type IDs.
		/// </summary>
		private string pageTypeId;

		/// <summary>
		/// Holds the display date used for calculating start and end dates.
		/// </summary>
		private string calendarDate = string.Empty;

		/// <summary>
		/// Holds the calendar mode used for calculating dates.
		/// </summary>
		private string calendarMode = string.Empty;

		#endregion

		#region Controls

		/// <summary>
		/// Fields bound by ID to server controls in the markup. A renamed field must match its
		/// control ID there.
		/// </summary>
		protected Belveren.Platform.Web.Controls.RiButton BtnApply;
		protected Belveren.Platform.Web.Controls.RiButton BtnCSV;
		protected Belveren.Platform.Web.Controls.RiButton BtnPrint;
		protected Belveren.Platform.Web.Controls.RiButton BtnSubmit;
		protected Belveren.Platform.Web.Controls.RiButton BtnUsers;
		protected DatePicker CalBalDate;
		protected DatePicker CalEndDate;
		protected DatePicker CalStartDate;
		protected DatePicker CalSummaryEndDate;
		protected DatePicker CalSummaryStartDate;
		protected Belveren.Web.UI.WebControls.WTOCheckBoxList ChkEmployees;
		protected System.Web.UI.HtmlControls.HtmlGenericControl DivEmployeeSection;
		protected System.Web.UI.HtmlControls.HtmlGenericControl DivEmployees;
		protected System.Web.UI.HtmlControls.HtmlGenericControl DivFilterPanel;
		protected System.Web.UI.HtmlControls.HtmlGenericControl DivListEmployee;
		protected System.Web.UI.HtmlControls.HtmlGenericControl DivLogin;
		protected System.Web.UI.HtmlControls.HtmlGenericControl DivReportingTo;
		protected System.Web.UI.HtmlControls.HtmlGenericControl DivTimeOff;
		protected System.Web.UI.HtmlControls.HtmlGenericControl DivTimeOffBalance;
		protected System.Web.UI.HtmlControls.HtmlGenericControl DivTimeOffSummary;
		protected System.Web.UI.HtmlControls.HtmlGenericControl spnGroupSets;
		protected System.Web.UI.HtmlControls.HtmlGenericControl spnGroups;
		protected System.Web.UI.HtmlControls.HtmlImage imgSupPanel;
		protected System.Web.UI.HtmlControls.HtmlInputHidden HdFocusControl;
		protected System.Web.UI.HtmlControls.HtmlInputHidden HdSettingsName;
		protected System.Web.UI.HtmlControls.HtmlInputHidden HdWindowState;
		protected System.Web.UI.WebControls.CheckBoxList CheckBoxList1;
		protected System.Web.UI.WebControls.DropDownList DdlApprovalStatus;
		protected System.Web.UI.WebControls.DropDownList DdlBalTimeOff;
		protected System.Web.UI.WebControls.DropDownList DdlListEmployeeLogin;
		protected System.Web.UI.WebControls.DropDownList DdlLoginStatus;
		protected System.Web.UI.WebControls.DropDownList DdlPermissionType;
		protected System.Web.UI.WebControls.DropDownList DdlSummaryTimeOff;
		protected System.Web.UI.WebControls.DropDownList DdlTimeOffType;
		protected System.Web.UI.WebControls.Label LblApplySpace;
		protected System.Web.UI.WebControls.Label LblApprovalStatus;
		protected System.Web.UI.WebControls.Label LblBalDate;
		protected System.Web.UI.WebControls.Label LblBalTimeOffType;
		protected System.Web.UI.WebControls.Label LblEmployeeSeperator;
		protected System.Web.UI.WebControls.Label LblEmployees;
		protected System.Web.UI.WebControls.Label LblEnableLogin;
		protected System.Web.UI.WebControls.Label LblEndDate;
		protected System.Web.UI.WebControls.Label LblGroupSets;
		protected System.Web.UI.WebControls.Label LblListEmployeeLogin;
		protected System.Web.UI.WebControls.Label LblPermissionType;
		protected System.Web.UI.WebControls.Label LblReportingType;
		protected System.Web.UI.WebControls.Label LblStartDate;
		protected System.Web.UI.WebControls.Label LblSummaryEndDate;
		protected System.Web.UI.WebControls.Label LblSummaryStartDate;
		protected System.Web.UI.WebControls.Label LblSummaryTimeOffType;
		protected System.Web.UI.WebControls.Label LblSupTitle;
		protected System.Web.UI.WebControls.Label LblTimeOffType;
		protected System.Web.UI.WebControls.LinkButton LnkEmployeeDeSelectAll;
		protected System.Web.UI.WebControls.LinkButton LnkEmployeeSelectAll;
		protected System.Web.UI.WebControls.RadioButtonList RbdnReportingType;
		protected System.Web.UI.HtmlControls.HtmlTableCell ReportingToColumn;
		protected System.Web.UI.HtmlControls.HtmlTableCell GroupsColumn;
		protected System.Web.UI.HtmlControls.HtmlTableCell BtnUsersColumn;
		protected System.Web.UI.HtmlControls.HtmlTableCell EmployeesColumn;
		protected System.Web.UI.HtmlControls.HtmlInputHidden HdSaveState;
		protected System.Web.UI.WebControls.Repeater RptGroupSet;
		protected System.Web.UI.WebControls.Label LblBalReportType;
		protected System.Web.UI.WebControls.DropDownList DdlBalReportType;
		protected System.Web.UI.WebControls.Label LblStatusReportingType;
		protected System.Web.UI.WebControls.DropDownList DdlStatusReportingType;
		protected System.Web.UI.HtmlControls.HtmlGenericControl DivReportingType;
		protected System.Web.UI.WebControls.Label LblSummaryReportingType;
		protected System.Web.UI.WebControls.DropDownList DdlSummaryReportingType;
		protected System.Web.UI.HtmlControls.HtmlTableRow BreakFilterRow;
		protected System.Web.UI.HtmlControls.HtmlTableRow ButtonRow;

		#endregion
		#endregion

		/// <summary>
		/// Returns the text appended to the names of disabled entries.
		/// </summary>
		public string DisabledText
		{
			get
			{
				// Built per call from the request's languages. The leading space lets it be
				// appended straight after a name.
				GlobalizationHelper globalizationHelper = new GlobalizationHelper(Request.UserLanguages);
				string disabledText = " " + globalizationHelper.GetUIString("DisabledText");
				return disabledText;
			}
		}

		#region "Control Events"

		/// <summary>
		/// Common Control initialization method to be called for on init of the UserControl
		/// </summary>
		internal void ControlInit()
		{
			//Get the current UserId from the Auth ticket, and set it to a class variable
			currentUserId = this.GetIdFromUserName();
			// Both IDs come from session after the first lookup, so later requests skip the
			// repositories.
			currentEmployeeId = this.GetEmployeeIdFromUserName();
			((System.Web.UI.WebControls.Image)BtnUsers).ImageUrl = "images/button_rightarrows_off.gif";
			BtnUsers.ImageUrlDisabled = "images/button_rightarrows_off.gif";
			BtnUsers.ImageUrlOver = "images/button_rightarrows_over.gif";
			BtnUsers.ImageUrlPressed = "images/button_rightarrows_on.gif";

			// The Load handler sets the src attribute again on every request.
			BtnUsers.Load += new EventHandler(BtnUsers_Load);

			LnkEmployeeSelectAll.Attributes.Add("onClick", "return SelectDeselectcheckBox('S','" + ChkEmployees.ClientID + "')");
			LnkEmployeeDeSelectAll.Attributes.Add("onClick", "return SelectDeselectcheckBox('D','" + ChkEmployees.ClientID + "')");
			// Every optional section starts hidden. The page switches on what it needs through the
			// Display properties, whose setters also bind on the first request and save on
			// postbacks.
			DisplayTimeOffPanel = false;
			DisplayLoginStatus = false;
			DisplayListEmployee = false;
			DisplayTimeOffSummary = false;
			DisplayTimeOffBalancePanel = false;
			DisplayApply = false;
			DisplayReportButtons = false;
			DisplayStatusReportingType = false;
		}

		/// <summary>
		/// Gets the user Id of the logged in user from the logged-in user-name.
		/// </summary>
		/// <returns></returns>
		internal string GetIdFromUserName()
		{
			//Get the current UserId from the Auth ticket, and set it to a class variable

			if (Session["UserId"] == null)
			{
				// Figure the current login user, and then save to session.
				User user = UserRepository.FindByUserName(WTOUtility.GetUserNameWithoutDomain
					(Page.User.Identity.Name.ToString()));
				Session["UserId"] = user.Identity.ToString();
			}
			return Convert.ToString(Session["UserId"]);
		}


		/// <summary>
		/// Gets the employee Id of the logged in user from the logged in user-name.
		/// </summary>
		/// <returns></returns>
		internal string GetEmployeeIdFromUserName()
		{
			if (Session["EmployeeId"] == null)
			{
				// Figure the current login user, and then save to session.
				Employee loggedInEmployee = EmployeeRepository.FindByUserName(WTOUtility.GetUserNameWithoutDomain
					(this.Page.User.Identity.Name.ToString()));
				Session["EmployeeId"] = loggedInEmployee.Identity.ToString();
			}
			return Convert.ToString(Session["EmployeeId"]);
		}

		/// <summary>
		/// Adding events to expand and collapse the drop down.
		/// </summary>
		private void AddCollapseExpandEvents()
		{
			//Add client side events for collapse and expand of the panels
			string stateInfoCookieName = ReturnStateCookieName();

			// The cookie name carries the page type ID, so each page remembers its own open or
			// closed state, which is read back in SetOpenAndClosedStateOfPanel.
			imgSupPanel.Attributes.Add("onClick", "CollapseExpandPanel(this,'" + DivFilterPanel.ClientID + "','"
				+ HdWindowState.ClientID + "','" + stateInfoCookieName.ToString() + "');");

			// Enable collapse/expand of panel by clicking on panel title.
			LblSupTitle.Attributes.Add("onClick", "CollapseExpandPanel(" + imgSupPanel.ClientID + ",'" + DivFilterPanel.ClientID
				+ "','" + HdWindowState.ClientID + "','" + stateInfoCookieName.ToString() + "');");
		}

		#endregion

		#region "Functions"

		#region Setting

		/// <summary>
		/// Method to initialize the filter panel usercontrol object
		/// </summary>
		/// <param name="errorDisplay">The errordisplay object of the containing page</param>
		/// <param name="callingPage">The calling URL of the containing page</param>
		public void InitializeUserControl(MessageArea errorDisplay,
			string callingPage)
		{
			// Must be set first, because the session state key, the cookie name and
			// ShowDisabledEntries all depend on pageTypeId.
			pageTypeId = callingPage;
			parentErrorDisplay = errorDisplay;
			// Runs on postbacks too, so the panel keeps its open or closed state from the cookie.
			SetOpenAndClosedStateOfPanel();
			if (!IsPostBack)
			{
				// Stays N until a button's client click sets Y. CheckIfControlValuesTobeSaved
				// reads it to decide whether panel values go to session.
				HdSaveState.Value = "N";
				SetTextInPage();
				AddCollapseExpandEvents();
				// Order matters: the reporting type and group sets must exist before
				// PopulateControlsForPageLoad, which reads both to rebuild the employee list.
				InitReportingType();
				BindAvailableGroupSets();
				ShowAddEmployeesButton();
				PopulateControlsForPageLoad();
				// Apply, Generate and CSV flag a save on the client; Print does not.
				BtnApply.Attributes.Add("onClick", "SetSaveState('" + HdSaveState.ClientID + "','Y')");
				BtnSubmit.Attributes.Add("onClick", "SetSaveState('" + HdSaveState.ClientID + "','Y')");
				BtnCSV.Attributes.Add("onClick", "SetSaveState('" + HdSaveState.ClientID + "','Y')");
			}
		}

		#endregion

		#region Default state & Post back

		/// <summary>
		/// Populated controls with values in session.
		/// </summary>
		private void PopulateControlsForPageLoad()
		{
			// Restores groups and employees from the session state of this page type.
			PanelState filterPanelState = FilterPanelState;
			Hashtable groupSettings = filterPanelState.GroupSettings;

			// Union of groups selected across all the groupSets is retrieved from session

			ArrayList selectedUsers = filterPanelState.SelectedUsers;

			bool employeeSelected = false;
			HtmlInputHidden hdGroupSetId;
			CheckBoxList chkGroups;
			string allTheGroupsForASetFromState, groupSetId;
			
			foreach (RepeaterItem item in RptGroupSet.Items)
			{
				Label lblGroupSetName = (Label)item.FindControl("LblGroupSetName");
				hdGroupSetId = ((HtmlInputHidden)item.FindControl("HdGroupSetId"));
				chkGroups = ((CheckBoxList)item.FindControl("ChkGroups"));

				allTheGroupsForASetFromState = string.Empty;
				groupSetId = hdGroupSetId.Value;
			
				// Each group set's entry is the quoted list built by GetSelectedGroups, such as
				// ('g1','g2'), or an empty string.
				if (groupSettings.ContainsKey(groupSetId))
				{
					allTheGroupsForASetFromState = Convert.ToString(groupSettings[groupSetId]);
				}

				foreach (ListItem li in chkGroups.Items)
				{
					if (groupSettings.Count > 0
						&& allTheGroupsForASetFromState.IndexOf(li.Value) >= 0)
					{
						li.Selected = true;
					}
				}
			}

			//get correct employees based on groups selected and select them
			SetEmployees();
				
			// NOEMPLOYEE means the user saved an empty selection. It counts as a choice, so
			// select-all below is skipped.
			if (selectedUsers.Count > 0)
			{
				foreach (string employeeId in selectedUsers)
				{
					if (employeeId.Equals(CONST_NOEMPLOYEE))
					{
						employeeSelected = true;
					}
					else if (ChkEmployees.Items.FindByValue(employeeId) != null)
					{
						ChkEmployees.Items.FindByValue(employeeId).Selected = true;
						employeeSelected = true;
					}
				}
			}
			// No saved selection at all, as on a first visit, means every listed employee is
			// selected.
			if (!employeeSelected)
			{
                this.SetAllEmployeesSelected();
			}
		}

		/// <summary>
		/// Returns whether to show disabled group sets / employees / timeoff types.
		/// When requested from timeoff approval/requests, don't show disabled entries.
		/// </summary>
		/// <returns></returns>
		private bool ShowDisabledEntries()
		{
			// The three listed page types show only enabled entries. Every other page shows
			// disabled ones too.
			if (!pageTypeId.Equals("FA6D8DE7-9F8E-40aa-9D72-A5AA0B388BEE")
				&& !pageTypeId.Equals("2DC8B6FB-B04D-40ab-B4B8-7B452110F0E5")
				&& !pageTypeId.Equals("8D40225E-A688-4e10-8873-5A1147DC8B9C"))
			{
				return true;
			}
			return false;
		}
		#endregion

		#region Reporting Type

		/// <summary>
		/// Common Control initialization method to be called for on init of the UserControl
		/// </summary>
		private void InitReportingType()
		{
			GlobalizationHelper globalizationHelper = new GlobalizationHelper(Request.UserLanguages);

			bool addItem;
			
			//Set the reporting tyep DD list items
			foreach(int rptType in Enum.GetValues(typeof(Constants.ReportingType)))
			{
				addItem = true;
				// The AllEmployees option is offered only to users holding that permission.
				if(!HasAllEmployeesPermission && rptType == (int)Constants.ReportingType.AllEmployees)
				{
					addItem = false;
				}

				if(addItem)
				{
					RbdnReportingType.Items.Add(new ListItem(globalizationHelper.GetUIString(Enum.GetName(typeof(Constants.ReportingType), rptType)), rptType.ToString()));
				}
			}
			//Set default reporting type resetting it back to allemployees if Reporting directs are invalid in session.
			//By default 'Reporting Directs' rad button is selected. If the logged-in user doesn't have reporting-directs 
			//then set the default option to 'All employees'. If logged-in user doesn't has Reporting Directs nor is able 
			//to view all the employees then the radio button is removed from the display.
			if (RbdnReportingType.Items.FindByValue(FilterPanelState.ReportingType) != null)
			{
				// Restores the saved reporting type when it is still among the offered options.
				RbdnReportingType.Items.FindByValue(FilterPanelState.ReportingType).Selected = true;
			}
			else if (HasDirectReportingEmployee)
			{
				//If Reporting type is 'Reporting Directs & Indirects' set it to All employees
				//as logged-in user doesn't all reporting indirects
				PanelState state = FilterPanelState;
				// Otherwise falls back to Direct for users with direct reports and writes that
				// back to session. With neither, nothing is selected and SetEmployees skips the
				// employee lookup.
				state.ReportingType = ((int)Constants.ReportingType.Direct).ToString();
				FilterPanelState = state;
				
				if (RbdnReportingType.Items.FindByValue(FilterPanelState.ReportingType) != null)
				{
					RbdnReportingType.Items.FindByValue(FilterPanelState.ReportingType).Selected = true;
				}
			}

			//If logged-in user has no direct reporting employees then hid the reporting type panel
			if (!HasDirectReportingEmployee)
			{
				// Without direct reports the reporting-type choice is hidden.
				DivReportingTo.Visible = false;
				this.ReportingToColumn.Visible = false;
			}
		}

		/// <summary>
		/// Returns the reporting type to be used
		/// </summary>
		/// <returns></returns>
		private string GetReportingType()
		{
			// Empty when no option is selected. The value is also written into the session state
			// object.
			string selectedValue = RbdnReportingType.SelectedValue;
			PanelState filterState = FilterPanelState;
			filterState.ReportingType = selectedValue;
			return selectedValue;
		}

		#endregion

		#region Group Sets

		/// <summary>
		/// Returns the available group sets based on logged-in user
		/// </summary>
		public void BindAvailableGroupSets()
		{
			// Hidden unless at least one group set is available.
			spnGroups.Visible = false;
			this.GroupsColumn.Visible = false;
			//If logged-in user has no direct reporting employees then hide the Group Sets panel
			if (!HasDirectReportingEmployee && !HasAllEmployeesPermission)
			{
				return;
			}

			PanelGroupSetGroup[] groupSetsGroups = FilterPanelRepository.GetAvailableGroupSetsAndGroups(currentUserId, ShowDisabledEntries());
			// Cached in view state for CanAccessGroups.
			this.ViewState["hasGroupAccess"] = false;

			if (groupSetsGroups.Length > 0)
			{
				spnGroups.Visible = true;

				this.GroupsColumn.Visible = true;
				RptGroupSet.DataSource = groupSetsGroups;
				RptGroupSet.DataBind();
				this.ViewState["hasGroupAccess"] = true;
			}
		}

		/// <summary>
		/// Returns if there are Groupsets defined which can be accessed 
		/// by logged-in user
		/// </summary>
		private bool CanAccessGroups
		{
			get
			{
				bool canAccessGroup = false;
				if (this.ViewState["hasGroupAccess"] == null)
				{
					this.ViewState["hasGroupAccess"] = false;
					PanelGroupSetGroup[] groupSetsGroups = FilterPanelRepository.GetAvailableGroupSetsAndGroups(currentUserId, ShowDisabledEntries());
					if (groupSetsGroups.Length > 0)
					{
						this.ViewState["hasGroupAccess"] = true;
					}
				}
				else
				{
					canAccessGroup = (bool)this.ViewState["hasGroupAccess"];
				}
				return canAccessGroup;
			}
		}

		/// <summary>
		/// Method invoked when a row data is bound to the repeater in the list view
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void RptGroupSet_ItemDataBound(object sender, RepeaterItemEventArgs e)
		{
			GlobalizationHelper globalizationHelper = new GlobalizationHelper(Request.UserLanguages);

			Label lblGroupSetName = (Label)e.Item.FindControl("LblGroupSetName");
			HtmlInputHidden hdGroupId = (HtmlInputHidden)e.Item.FindControl("HdGroupSetId");

			HtmlGenericControl divGroups = (HtmlGenericControl)e.Item.FindControl("DivGroups");
			LinkButton lnkSelectAll = (LinkButton)e.Item.FindControl("LnkSelect");
			Label lblSeperator = (Label)e.Item.FindControl("LblSeperator");
			LinkButton lnkDeselect = (LinkButton)e.Item.FindControl("LnkDeSelect");
			WTOCheckBoxList chkGroups = (WTOCheckBoxList)e.Item.FindControl("ChkGroups");

			PanelGroupSetGroup inputGroupSetGroup = (PanelGroupSetGroup)e.Item.DataItem;
			PanelGroup[] availGroups = inputGroupSetGroup.AvailableGroups;

			// A group set without groups is hidden and left unbound, so its hidden ID stays empty.
			if (availGroups.Length <= 0)
			{
				e.Item.Visible = false;
				return;
			}

			lblGroupSetName.Text = inputGroupSetGroup.GroupSetName;
			hdGroupId.Value = inputGroupSetGroup.GroupSetId;
            
            //set select all link text and js method
			lnkSelectAll.Text = globalizationHelper.GetUIString("LblSelectAll");
			// Select and deselect act only on this set's check boxes.
			lnkSelectAll.Attributes.Add("onClick", "return SelectDeselectcheckBox('S','" + chkGroups.ClientID + "')");
			lblSeperator.Text = globalizationHelper.GetUIString("LblSeperator");
			lnkDeselect.Text = globalizationHelper.GetUIString("LblDeSelectAll");
			lnkDeselect.Attributes.Add("onClick", "return SelectDeselectcheckBox('D','" + chkGroups.ClientID + "')");
			
			//set the checkboxlist properties (groupName, displaytext etc)
			this.SetGroupCheckBoxText(chkGroups, availGroups);
		}

		/// <summary>
		/// Method to display the long group names as attribute (title) value instead of display text
		/// </summary>
		/// <param name="chkGroups">Instance that holds the check box list</param>
		/// <param name="groupsInGroupSet">A given group set which needs to be displayed</param>
		private void SetGroupCheckBoxText(WTOCheckBoxList chkGroups, PanelGroup[] groupsInGroupSet)
		{
			//create hashtable to store the attribute and value pair to be displayed.
			Hashtable attributes = new Hashtable();
			StringBuilder attribs;
			string groupName, groupId;
			bool enabled;
			
			ListItem listItemGroup;
			StringBuilder text;

			//loop all the groups and check if they have already been added, if not add them to the checkboxlist
			foreach (PanelGroup groupInGroupSet in groupsInGroupSet)
			{
				attribs = new StringBuilder();
				groupId = groupInGroupSet.GroupId;
				groupName = groupInGroupSet.GroupName;
				enabled = groupInGroupSet.GroupEnabled;

				// A group ID already in the list is skipped, so the first occurrence wins.
				if (chkGroups.Items.FindByValue(groupId) == null)
				{
					//shorten the long lenght text and then pass it as display text
					if (groupName.Length > 15)
					{
						// Display text is cut to 15 characters plus ..., so a 20-character name
						// shows as 18 characters. The full name stays in the title.
						groupName = groupName.Substring(0, 15) + "...";
					}

					listItemGroup = new ListItem(groupName, groupId);
					if (!enabled)
					{
						listItemGroup.Attributes.Add("class", "DisabledText");
						attribs.Append("class ='DisabledText'");
					}
					listItemGroup.Attributes.Add("title", groupInGroupSet.GroupName);
					chkGroups.Items.Add(listItemGroup);

					//preprocess groupname to make sure it is rendered exactly as the 'title' attribute
					text = new StringBuilder();
					text.Append(groupInGroupSet.GroupName);
					// Replaces <, > and ' before the name goes into the single-quoted title
					// attribute built below.
					text = text.Replace("<", "&lt");
					text = text.Replace(">", "&gt");
					text = text.Replace("'", "&quot");

					//build 'title' attribute value and append it to 'class' value (if alreay specified)
					attribs.Append(" title='");
					attribs.Append(text);
					attribs.Append("'");

					// Keyed by group ID. A disabled group's entry starts with the class text,
					// followed by the title.
					attributes.Add(groupId, attribs.ToString());
				}
			}

			//set the display attributes of the checkboxlist
			chkGroups.DisplayAttributes = attributes;
		}

		/// <summary>
		/// Returns the selected groups on the multiple group sets
		/// </summary>
		/// <returns></returns>
		private string GetSelectedGroups()
		{
			// Returns one parenthesized, quoted list per group set with checked groups, joined by
			// ;, e.g. ('a','b');('c'). Also stores each set's list in session and the names of
			// contributing sets in view state.
			StringBuilder selectedGroups = new StringBuilder();
			PanelState filterState = FilterPanelState;
			StringBuilder selectedGroupSetsBuilder = new StringBuilder();

			Hashtable groupSettings = filterState.GroupSettings;
			CheckBoxList chkGroups;
			HtmlInputHidden groupSetId;
			StringBuilder selectedGroupsBuilder;
			Label lblGroupSetName;
			string groupsKey;
			
			// Select all the checked groups from all the groupsets
			foreach (RepeaterItem item in RptGroupSet.Items)
			{
				//reset stringbuilder for next iteration
				chkGroups = ((CheckBoxList)item.FindControl("ChkGroups"));
				groupSetId = ((HtmlInputHidden)item.FindControl("HdGroupSetId"));
				selectedGroupsBuilder = new StringBuilder();

				//find group set control and get the selected group set name
				lblGroupSetName = (Label)item.FindControl("LblGroupSetName");

				if (chkGroups != null && groupSetId != null && lblGroupSetName != null)
				{
					// Get the selected groups for the current group
					groupsKey = groupSetId.Value;

                    foreach (ListItem li in chkGroups.Items)
					{
						if (li.Selected == true)
						{
							selectedGroupsBuilder.Append(li.Value);
							selectedGroupsBuilder.Append("','");
						}
					}

					// Example: checking a and b gives a','b',' and dropping the last two
					// characters and wrapping yields ('a','b').
					if (selectedGroupsBuilder.Length > 0)
					{
						// Remove the comma and quote that got appended in the last iteration.
						selectedGroupsBuilder.Remove(selectedGroupsBuilder.Length - 2, 2);
						selectedGroupsBuilder.Insert(0, "('");
						selectedGroupsBuilder.Append(")");
						// Combine the groups from all the groupsets into a string.
						selectedGroups.Append(selectedGroupsBuilder);
						selectedGroups.Append(";");

						// Append the groupset name to the group set name format
						selectedGroupSetsBuilder.Append(lblGroupSetName.Text);
						selectedGroupSetsBuilder.Append(", ");
					}

					//Add groups in a group set to session if assigned already
					if (groupSettings.ContainsKey(groupsKey))
					{
                        // A set with nothing checked stores an empty string, replacing any earlier
                        // selection.
                        groupSettings[groupsKey] = selectedGroupsBuilder.ToString();
                    }
					else
					{
						groupSettings.Add(groupsKey, selectedGroupsBuilder.ToString());
					}
				}
			}

			// Remove the last separator that got appended in the last iteration.
			if (selectedGroups.Length > 0)
			{
				// Drops the trailing ; after the last set.
				selectedGroups.Remove(selectedGroups.Length - 1, 1);
			}

			//append selected group sets to show them as a sum-up in returned employees
			ViewState["SelectedGroupSets"] = selectedGroupSetsBuilder;
			
			// Written back so the session keeps the updated group settings.
			filterState.GroupSettings = groupSettings;
			FilterPanelState = filterState;
			
			return selectedGroups.ToString();
		}

		/// <summary>
		/// returns selected group set to show them as a sum-up in returned employees
		/// </summary>
		public StringBuilder GetSelectedGroupSets
		{
			// Null until GetSelectedGroups has run. The set names end with a trailing comma and
			// space.
			get { return (StringBuilder)this.ViewState["SelectedGroupSets"]; }
		}
		#endregion

		/// <summary>
		/// Returns if logged-in user has direct reports or not
		/// </summary>
		public bool HasDirectReportingEmployee
		{
			get
			{
				// Looked up once and then kept in view state for later postbacks.
				if (this.ViewState["HasDirectReportingEmployee"] == null)
				{
					this.ViewState["HasDirectReportingEmployee"] = FilterPanelRepository.HasDirectReportingEmployees(currentEmployeeId);
				}
				
				return (bool)this.ViewState["HasDirectReportingEmployee"];
			}
		}
		/// <summary>
		/// This method will set the employees into the data grid based on the selected group from the
		/// group set drop down list.
		/// </summary>
		private void SetEmployees()
		{
			// Both calls write the current choices to session state before the employee lookup.
			string reportingType = GetReportingType();
            string selectedGroupets = GetSelectedGroups();
			// Becomes true only when the AllEmployees branch below runs.
			this.ViewState["AllEmployeesSelected"]=false;

			Employee[] employees = null;
			ArrayList employeeList = new ArrayList();
			
			GlobalizationHelper globalizationHelper = new GlobalizationHelper(Request.UserLanguages);

			// With no reporting type selected, the employee list is not rebuilt and keeps its
			// current items.
			if (reportingType.Length > 0)
			{				
				// Retrieve the employee based on the report type.
                Employee currentEmployee = ReportRepository.GetEmployeeDetails(currentEmployeeId);
				
				// Convert.ToInt32 throws on non-numeric text. A value outside these cases leaves
				// employees null, so only the logged-in employee is listed.
				switch (Convert.ToInt32(reportingType))
				{
					case ((int)Constants.ReportingType.AllEmployees):
						employees = FilterPanelRepository.ReturnAllEmployees(selectedGroupets, false, currentEmployeeId);
						this.ViewState["AllEmployeesSelected"] = true;
						break;
					case ((int)Constants.ReportingType.DirectIndirect):
						employees = FilterPanelRepository.ReturnDirectAndIndirectReportingEmployees(selectedGroupets, false, currentEmployeeId);
						break;
					case ((int)Constants.ReportingType.Direct):
						employees = FilterPanelRepository.ReturnDirectReportingEmployees(selectedGroupets, false, currentEmployeeId);
						break;
					case ((int)Constants.ReportingType.Indirect):
						employees = FilterPanelRepository.ReturnInDirectReportingEmployees(selectedGroupets, false, currentEmployeeId);
						break;
				}

				if (employees != null && employees.Length > 0)
				{
					employeeList.AddRange(employees);
				}

				// The logged-in employee is always added to the query results.
				employeeList.Add(currentEmployee);
				
				employees = (Employee[])employeeList.ToArray(typeof(Employee));
				// Sorted with EmployeeSorter, so the check boxes follow its order.
				Array.Sort(employees,new EmployeeSorter());

				//create a datatable from employee object for performance reasons
				DataTable empTable = this.CreateEmployeeDataTableFromObject(employees);
				
				//Bind employees to checkbox list
				ChkEmployees.Items.Clear();
				// Collects the attribute text per employee code for the list's DisplayAttributes.
				Hashtable attributesTable = new Hashtable();

				foreach (Employee indEmployee in employees)
				{
					this.BindEmployeesToCheckBox(empTable, indEmployee, ShowDisabledEntries(), attributesTable);
				}

				ChkEmployees.DisplayAttributes = attributesTable;
			}

			// Users with neither direct reports nor the all-employees permission do not see the
			// employee section.
			if (!HasDirectReportingEmployee && !HasAllEmployeesPermission)
			{
				DivEmployeeSection.Visible = false;
				this.EmployeesColumn.Visible = false;
			}
		}

		/// <summary>
		/// Method to create a datatable from employee object array.
		/// </summary>
		/// <param name="selectedEmployees">An employee object array of employees in a hierarchy</param>
		/// <returns>Returns a data table that holds employees in a hierarchy</returns>
		private DataTable CreateEmployeeDataTableFromObject(Employee[] selectedEmployees)
		{
			// Used only for same-name lookups in BindEmployeesToCheckBox.
			DataTable empTable = new DataTable();
			empTable.Columns.Add(new DataColumn("EmployeeCode"));
			empTable.Columns.Add(new DataColumn("EmployeeFullName"));
			empTable.Columns.Add(new DataColumn("Enabled"));

			//loop all the employees to add them to table
			DataRow empRow;
			foreach (Employee emp in selectedEmployees)
			{
				empRow = empTable.NewRow();
				empRow["EmployeeCode"] = emp.EmployeeCode;
				empRow["EmployeeFullName"] = emp.EmployeeFullName;
				empRow["Enabled"] = emp.Enabled;
				
				//add the row to table
				empTable.Rows.Add(empRow);
			}

			return empTable;
		}

		/// <summary>
		/// Method to add current employee if no records have been returned otherwise
		/// </summary>
		/// <param name="employeeList">An array to hold employee objects</param>
		private void CheckAndAddCurrentEmployee(ArrayList employeeList)
		{
			string selectedGroups = GetSelectedGroups();
			if (selectedGroups.Length <= 0)
			{
				Employee currentEmployee = ReportRepository.GetEmployeeDetails(currentEmployeeId);
				if (currentEmployee != null)
				{
					employeeList.Add(currentEmployee);
				}
			}
		}

        /// <summary>
        /// Method to bind employees to check boxlist with names and enabled flags
        /// </summary>
        /// <param name="employeeTable">A datatable containg employees</param>
        /// <param name="indEmployee">An employee object to bind</param>
        /// <param name="considerDisabled">indicates whether to consider disabled employees or not</param>
        /// <param name="attributesTable">A hashtable to hold enabled flag for employees</param>
        private void BindEmployeesToCheckBox(DataTable employeeTable, Employee indEmployee, bool considerDisabled, Hashtable attributesTable)
        {
            //check if employee is already added to the checkboxlist o
            if (ChkEmployees.Items.FindByValue(indEmployee.Identity.ToString()) != null)
            {
                return;
            }

            // With disabled entries hidden, disabled employees are not listed at all.
            if (!considerDisabled && !indEmployee.Enabled)
            {
                return;
            }

            //set filtering and sorting criteria on table.
            string sort = "EmployeeCode ASC";
            // Finds other employees with the same full name but a different code. The name's
            // apostrophes are doubled below, so O'Neil becomes 'O''Neil' in the filter.
            string filter = " EmployeeCode <> '{0}'\r\n                                 and EmployeeFullName = '{1}' {2}";
            string disabledParameter = string.Empty;

            StringBuilder empText = new StringBuilder(indEmployee.EmployeeFullName);
            string empCode = indEmployee.EmployeeCode;
            StringBuilder attrib = new StringBuilder();

            //add filtering according to enabled
            if (!considerDisabled)
            {
                // When disabled entries are hidden, only enabled namesakes count.
                disabledParameter = " and Enabled = true";
            }

            //trim filter and replace apostrophe with two apostrophes to make sure exceptions dont occur
            string selectedFilter = String.Format(filter, empCode,
                empText.ToString().Replace("'", "''"), disabledParameter);

            DataRow[] empRecords = employeeTable.Select(selectedFilter, sort);

            //check if more records are retrieved then add login name info to default text
            if (empRecords.Length > 0)
            {
                // When namesakes exist, the login name is appended to tell them apart, giving Name
                // (login) followed by a space.
                empText.Append(" (");
                empText.Append(indEmployee.UserName);
                empText.Append(") ");
            }

            //see if employee is disabled then append the text (inactive for employees)
            if (!indEmployee.Enabled)
            {
                // Disabled employees get the localized disabled suffix.
                empText.Append(DisabledText);
            }

            //add the item to checkbox list
            ChkEmployees.Items.Add(new ListItem(empText.ToString(), empCode));
            // The title holds the raw text. The escaped copy below goes into the attribute table.
            ChkEmployees.Items[ChkEmployees.Items.Count - 1].Attributes.Add("title", empText.ToString());

            //preprocess the empText to make sure it is rendered exactly as the 'title' attribute
            empText = empText.Replace("<", "&lt");
            empText = empText.Replace(">", "&gt");
            empText = empText.Replace("'", "&quot");

            //build 'title' attribute value and append it to 'class' value (if alreay specified)
            attrib.Append("title = '");
            // Same escaping as for group titles, for the single-quoted title attribute.
            attrib.Append(empText);
            attrib.Append("'");

            //add class attribute
            if (!indEmployee.Enabled)
            {
                ChkEmployees.Items[ChkEmployees.Items.Count - 1].Attributes.Add("class", "DisabledText");
                attrib.Append(" class ='DisabledText' ");
            }

            // Hashtable.Add throws ArgumentException when the same employee code is added twice.
            attributesTable.Add(empCode, attrib.ToString());
		}

		private void SetAllEmployeesSelected()
		{
            foreach (ListItem li in ChkEmployees.Items)
			{
                li.Selected = true;
			}		
		}

		/// <summary>
		/// Add Employee button click event
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void BtnUsers_Click(object sender, ImageClickEventArgs e)
		{
			//Get the list of employees for the selected groupsets and groups
			this.SetEmployees();
			//make all the employees in Multi-select box as selected.
			this.SetAllEmployeesSelected();
			
			// Raised after the list is rebuilt and fully checked, and only when a handler is
			// attached.
			if (SelectClickEvent != null)
			{
				SelectClickEvent();
			}
		}

		
		/// <summary>
		/// Builds and returns a string containing user names ready for report form
		/// </summary>
		/// <returns></returns>
		public StringBuilder GetSelectedUsersForReports()
		{
			// Each ID is followed by a quote, comma and quote, e.g. 12','15',' and callers add the
			// leading quote and trim the tail.
			StringBuilder userString = new StringBuilder();
			//while reporting dosent have permissions all users then atleast direct reporting employee should be supplied.
			if (!HasAllEmployeesPermission && !HasDirectReportingEmployee)
			{
				// Without either permission, only the user's own employee ID is returned, whatever
				// is checked.
				userString.Append(currentEmployeeId);
				userString.Append("','");
			}
			else
			{
				foreach (ListItem li in ChkEmployees.Items)
				{
					if (li.Selected == true)
					{
						userString.Append(li.Value);
						userString.Append("','");
					}
				}
			}

			return userString;
		}

		/// <summary>
		/// Builds and returns an arraylist containing user names
		/// </summary>
		/// <returns></returns>
		public ArrayList GetSelectedUsersForExport()
		{
			// Same rule as GetSelectedUsersForReports, but returns plain IDs.
			ArrayList user = new ArrayList();
			//while exporting doesnnt have permissions all users then atleast direct reporting employee
			if (!HasAllEmployeesPermission && !HasDirectReportingEmployee)
			{
				user.Add(currentEmployeeId);
			}
			else
			{
				foreach (ListItem li in ChkEmployees.Items)
				{
					if (li.Selected == true)
					{
						user.Add(li.Value);
					}
				}
			}

			return user;
		}


		/// <summary>
		/// Method to get the selected users
		/// </summary>
		/// <returns>Fetches the employees previsously selcted. This method is called to get the employees 
		/// and close the filter panel, when the user clicks the </returns>
		public Employee[] GetSelectedUsers()
		{
			ArrayList employees = new ArrayList();
			if (!HasAllEmployeesPermission && !HasDirectReportingEmployee)
			{
				//while exporting doesnnt have permissions all users then atleast the logged-in active employee
				Employee currentEmployee = EmployeeRepository.FindById(currentEmployeeId);
				employees.Add(currentEmployee);
			}
			else
			{
				StringBuilder emplStr = new StringBuilder();
				StringBuilder empString = this.GetSelectedUsersForReports();
				
				// Nothing checked gives an empty array.
				if (empString.Length > 0)
				{
					emplStr.Append("'");
					emplStr.Append(empString);
					// Example: 12','15',' becomes '12','15' after adding the leading quote and
					// dropping the last two characters.
					emplStr.Remove(emplStr.Length - 2, 2);
					
					employees.AddRange(EmployeeRepository.FindByIds(emplStr.ToString()));
				}
			}

			Employee[] emp = (Employee[])employees.ToArray(typeof(Employee));
			// Sorted the same way as the check box list.
			Array.Sort(emp,new EmployeeSorter());

			return emp;			
		}

		/// <summary>
		/// Return list of selected users
		/// </summary>
		public void SaveSelectedEmployees()
		{	
			PanelState fpState = FilterPanelState;
			// Cleared before refilling, so unchecked employees are dropped from the saved
			// selection.
			fpState.SelectedUsers.Clear();
            
            foreach (ListItem li in this.ChkEmployees.Items)
			{
				if (li.Selected)
				{
					fpState.SelectedUsers.Add(li.Value);
				}
			}

			//If non of the employees are selected then add a dummy empoyee detail
			//to indicate that control was loaded and wasn't just the case that 
			//session details weren't intialized
			if (fpState.SelectedUsers.Count == 0)
			{
				fpState.SelectedUsers.Add(CONST_NOEMPLOYEE);
			}
		}

		/// <summary>
		/// Set the text of the control from the current culture dll.
		/// </summary>
		private void SetTextInPage()
		{
			GlobalizationHelper globalizationHelper = new GlobalizationHelper(Request.UserLanguages);

			//Assign the text for Title Label
			LblSupTitle.Text = globalizationHelper.GetUIString("SupPanelTitle");

			// Add image alt attribute.
			imgSupPanel.Attributes.Add("title", globalizationHelper.GetUIString("LblImgSupPanel"));

			//Reporting Type -Panel 
			LblReportingType.Text = globalizationHelper.GetUIString("LblReportingType");
			
			//Employee Panel
			LblEmployees.Text = globalizationHelper.GetUIString("LblEmployees");
			LnkEmployeeSelectAll.Text = globalizationHelper.GetUIString("LblSelectAll");
			LnkEmployeeDeSelectAll.Text = globalizationHelper.GetUIString("LblDeSelectAll");
			LblEmployeeSeperator.Text = globalizationHelper.GetUIString("LblSeperator");
			//TimeOff Panel
			LblEndDate.Text = globalizationHelper.GetUIString("SubTitleEndDate");
			LblStartDate.Text = globalizationHelper.GetUIString("SubTitleStartDate");
			LblTimeOffType.Text = globalizationHelper.GetUIString("SubTitleExceptionType");
			LblApprovalStatus.Text = globalizationHelper.GetUIString("LblTimeOffApprovalStatus");
			LblEnableLogin.Text = globalizationHelper.GetUIString("LblEnableLogin");
			//Button Panel
			BtnSubmit.ToolTip = globalizationHelper.GetUIString("GenerateMessage");
			BtnCSV.ToolTip = globalizationHelper.GetUIString("CSVMessage");
			BtnPrint.ToolTip = globalizationHelper.GetUIString("PrintMessage");
			
			// Timeoff Summary panel.
			LblSummaryEndDate.Text = globalizationHelper.GetUIString("SubTitleEndDate");
			LblSummaryStartDate.Text = globalizationHelper.GetUIString("SubTitleStartDate");
			LblSummaryTimeOffType.Text = globalizationHelper.GetUIString("SubTitleExceptionType");

			// List employee panel.
			LblListEmployeeLogin.Text = globalizationHelper.GetUIString("LblEnableLogin");
			LblPermissionType.Text = globalizationHelper.GetUIString("LblPermissionType");

			// Timeoff balance panel.
			LblBalDate.Text = globalizationHelper.GetUIString("DateAsOf");
			LblBalTimeOffType.Text = globalizationHelper.GetUIString("SubTitleExceptionType");
			// Every date picker shows dates in the user's preferred format.
			CalBalDate.DateFormat = UserDateFormat;
			CalStartDate.DateFormat = UserDateFormat;
			CalEndDate.DateFormat = UserDateFormat;
			CalBalDate.DateFormat = UserDateFormat;
			CalSummaryStartDate.DateFormat = UserDateFormat;
			CalSummaryEndDate.DateFormat = UserDateFormat;

			LblBalReportType.Text = globalizationHelper.GetUIString("DisplayTimeOffIn");
			LblStatusReportingType.Text = globalizationHelper.GetUIString("DisplayTimeOffIn");
			LblSummaryReportingType.Text = globalizationHelper.GetUIString("DisplayTimeOffIn");
		}


		public string UserDateFormat
		{
			get
			{
				// Read from user preferences once and then kept in session.
				if (Session["UserDateFormat"] == null)
				{
					UserPreferences previences = UserPreferencesRepository.FindByEmployeeId(GetEmployeeIdFromUserName());
					Session["UserDateFormat"] = previences.ETTDateFormat;
				}

				return (string)Session["UserDateFormat"];
			}

			set
			{
				Session["UserDateFormat"] = value;
			}

		}

		/// <summary>
		/// Method to get the Actions collection based on permissions
		/// </summary>
		/// <returns></returns>
		private Actions GetActions()
		{
			// Requires Session["Permissions"] to be set; a missing entry makes ToString throw
			// NullReferenceException.
			Actions actions = null;

			// FIRST GET THE ACTION AND ACTION ITEM ID
			string actionsStr = Session["Permissions"].ToString();

			// Pipe-separated action strings: a|b yields two entries, and an empty string still
			// yields one empty entry.
			string[] actionsArr = actionsStr.Split('|');
			ArrayList list = new ArrayList(actionsArr);
			ArrayList actionsList = new ArrayList();

			foreach (string action in list)
			{
				actionsList.Add(Belveren.WTO.Security.Action.MapActionString(action));
			}
			actions = new Actions((Belveren.WTO.Security.Action[])actionsList.ToArray(typeof(Belveren.WTO.Security.Action)));

			return actions;
		}

		/// <summary>
		/// A bool function to test if the employee has All Employee Permisssion.
		/// </summary>
		/// <returns></returns>
		protected bool HasAllEmployeeAction()
		{
			Actions actions = GetActions();
			Belveren.WTO.Security.Action action = Belveren.WTO.Security.Action.GetAction(Constants.ActionId.AllEmployees_Id, Constants.ActionItemId.AllEmployees_AddAll_Id);

			return actions.IsInRole(action);
		}

		/// <summary>
		/// Identifies whether the logged in user has the ability to access all the employees.
		/// </summary>
		public bool HasAllEmployeesPermission
		{
			get
			{
				// Evaluated from session permissions on every read; nothing is cached.
				bool hasAllEmployeesPermission = HasAllEmployeeAction();

				return hasAllEmployeesPermission;
			}
		}

		/// <summary>
		/// A property that comes into effect only when the page loads or some postback event occurs
		/// ie When SetEmployees is called
		/// </summary>
		public bool IsAllEmployeesSelected
		{
			get
			{
				// False until SetEmployees has run with the AllEmployees reporting type.
				bool AllEmployeesSelected = false;
				if(this.ViewState["AllEmployeesSelected"]!=null)
					AllEmployeesSelected = (bool)this.ViewState["AllEmployeesSelected"];

				return AllEmployeesSelected;
			}
		}
		/// <summary>
		/// Return details about the time off type.
		/// First search in the collection or if not found search in DB.
		/// </summary>
		/// <param name="timeOffId"></param>
		/// <returns></returns>
		public TimeOffDetails GetTimeOffDetails(string timeOffId)
		{
			//Get values from session
			Hashtable timeOffNames = (Hashtable)this.ViewState["TimeOffNames"];
			// These tables are filled by InitTimeoffType. If any table is missing or lacks the ID,
			// all three values are read from the database instead.
			Hashtable timeOffEnabled = (Hashtable)this.ViewState["TimeOffEnabled"];
			Hashtable timeOffTrackingTypes = (Hashtable)this.ViewState["TimeOffTrackingTypes"];

			string name = string.Empty;
			bool enabled = false;
			bool ignoreGetValues = false;
			int trackingType = -5;
			TimeOffDetails timeOffDetails = null;

			//get name and enabled details from session or DB.
			if (timeOffNames!=null && timeOffEnabled!=null && timeOffTrackingTypes!=null)
			{
				//read name and enabled values from session
				if (timeOffNames[timeOffId] != null)
				{
					name = (string)timeOffNames[timeOffId];
				}
				else
				{
					ignoreGetValues = true;
				}

				//get enabled value only if session name wasn't stale
				if (!ignoreGetValues)
				{
					if (timeOffEnabled[timeOffId] != null)
					{
						enabled = (bool)timeOffEnabled[timeOffId];
					}
					else
					{
						ignoreGetValues = true;
					}
				}

				//get tracking type only if session name wasn't stale
				if (!ignoreGetValues)
				{
					if (timeOffTrackingTypes[timeOffId] != null)
					{
						trackingType = (int)timeOffTrackingTypes[timeOffId];
					}
					else
					{
						ignoreGetValues = true;
					}
				}

				//all fields look valid
				if (!ignoreGetValues)
				{
					timeOffDetails = new TimeOffDetails(name, enabled, trackingType);
				}
			}
			else
			{
                ignoreGetValues = true;
            }

			//get name and enabled from db if not found from session or key-values don't exist in session.
			if (ignoreGetValues)
			{
				//read from DB
				ExceptionType exceptionType = null;
				exceptionType = ExceptionTypeRepository.FindById(timeOffId);
				// If the database has no such type either, the result stays null.
				if (exceptionType != null)
				{
					timeOffDetails = new TimeOffDetails(exceptionType.Name, exceptionType.Enabled, exceptionType.TrackingType);
				}
			}

			return timeOffDetails;
		}


		/// <summary>
		/// Returns the name of the cookie holding the panel state.
		/// </summary>
		/// <returns></returns>
		private string ReturnStateCookieName()
		{
			// Example: STATE_ plus pageTypeId plus _Cookie. The same prefix keys the session
			// state.
			System.Text.StringBuilder cookieName = new System.Text.StringBuilder();
			cookieName.Append(statePrefix);
			cookieName.Append(pageTypeId);
			cookieName.Append("_Cookie");

			return cookieName.ToString();
		}

		/// <summary>
		/// Checks whether the control values are to be saved to the page state.
		/// </summary>
		private bool CheckIfControlValuesTobeSaved()
		{
			// The Y flag is consumed by the first caller, so only one Save method per postback
			// writes to session. The two listed page types keep Y so that several panels on them
			// all save.
			bool retVal = false;

			if (HdSaveState.Value.Equals("Y"))
			{
				retVal = true;
				HdSaveState.Value = "N";
				if (pageTypeId.Equals("DBDD286E-6735-41e9-B8C4-0665832D6381")||
					pageTypeId.Equals("29E1BF82-8E6E-45a5-A05F-FA67482AF5A0"))
				{
					HdSaveState.Value = "Y";
				}
			}
			return retVal;
		}

		/// <summary>
		/// Gets or sets the state of the filter panel stored in the session.
		/// </summary>
		private PanelState FilterPanelState
		{
			get
			{
				// Each page type gets its own state under STATE_ plus pageTypeId, created with
				// defaults on first access.
				if (((PanelState)(Session[statePrefix + pageTypeId])) == null)
				{
					PanelState filterState = new PanelState();

					filterState.ReportType = pageTypeId;
					// O is open and C is closed; one page type starts collapsed.
					filterState.PanelExpandCollapseStatus = "O";
					if (pageTypeId.Equals("2DC8B6FB-B04D-40ab-B4B8-7B452110F0E5"))
					{
						filterState.PanelExpandCollapseStatus = "C";
					}

					HdWindowState.Value = filterState.PanelExpandCollapseStatus;

					// Set the default reporting type to all employees or reporting directs based on
					// logged-in users permissions.
					if (HasAllEmployeesPermission)
					{
						// Default reporting type is AllEmployees with that permission, else Direct
						// with direct reports, else PanelState's own default.
						filterState.ReportingType = ((int)Constants.ReportingType.AllEmployees).ToString();
					}
					else if (HasDirectReportingEmployee)
					{
						filterState.ReportingType = ((int)Constants.ReportingType.Direct).ToString();
					}
					
					// Tracking type defaults to the application-wide setting.
					filterState.TimeOffTrackingType = TimeOffTrackingType.ToString();
					Session[statePrefix + pageTypeId] = filterState;
				}

				return (PanelState)Session[statePrefix + pageTypeId];
			}
			set
			{
				Session[statePrefix + pageTypeId] = value;
			}
		}

		/// <summary>
		/// Method to get the open and closed state of the panel
		/// </summary>
		private void SetOpenAndClosedStateOfPanel()
		{
			// A cookie from the client overrides the session's open or closed state. Only C
			// collapses; any other value shows the panel.
			PanelState filterState = FilterPanelState;
			string stateInfoCookieName = ReturnStateCookieName();
			HttpCookie stateCookie = Request.Cookies[stateInfoCookieName];
			if (stateCookie != null)
			{
				filterState.PanelExpandCollapseStatus = stateCookie.Value;
			}

			FilterPanelState = filterState;
			imgSupPanel.Src = "../images/minus_icon.gif";
			DivFilterPanel.Style.Add("display", "block");
			if (filterState.PanelExpandCollapseStatus.Equals("C"))
			{
				imgSupPanel.Src = "../images/plus_icon.gif";
				DivFilterPanel.Style.Add("display", "none");
			}
		}

		 
		#region Time Off

		/// <summary>
		/// Method to bind the available timeoff types to the specified dropdown list
		/// in filter control.
		/// </summary>
		/// <param name="DdlTimeOff">The dropdown list to be databound.</param>
		private void InitTimeoffType(DropDownList DdlTimeOff)
		{
			// Called for up to three dropdowns. Each call rebuilds the same view state tables used
			// by GetTimeOffDetails.
			ListItem li;

			// This hash table stores the timeoff name based on the timeoff id as the key.
			Hashtable timeOffNamesForSession = new Hashtable();
			// This hash table stores the timeoff enabled status based on the timeoff id as the key.
			Hashtable timeOffEnabledForSession = new Hashtable();
			// This hash table stores the timeoff tracking type based on the timeoff id as the key.
			Hashtable timeOffTrackingTypeForSession = new Hashtable();

			//get the list of exception types from ExceptionTypeRepository
			ExceptionType[] exceptionTypes = ExceptionTypeRepository.FindAll();

			//Set the 1st li item as default one
			li = new ListItem("All", "-1");
			// All with -1 comes first, and GetSelectedTimeOffType relies on that value.
			DdlTimeOff.Items.Add(li);

			//Sort them based on the same way as in the Time-off page(For consistency)
			Array.Sort(exceptionTypes,new ExceptionNameSorter());

			foreach(ExceptionType exceptionType in exceptionTypes)
			{
				StringBuilder exceptionText = new StringBuilder();

				exceptionText.Append(exceptionType.Name);
				
				if (!exceptionType.Enabled)
				{
					exceptionText.Append(DisabledText);
				}

				// Save the timeoffname, enabled status and tracking type for the timeoff type tobe shown to the user.
				timeOffNamesForSession.Add(exceptionType.Identity.ToString(), exceptionType.Name);
				// Hashtable.Add throws ArgumentException if two types share an identity.
				timeOffEnabledForSession.Add(exceptionType.Identity.ToString(), exceptionType.Enabled);
				timeOffTrackingTypeForSession.Add(exceptionType.Identity.ToString(), exceptionType.TrackingType);

				li = new ListItem(exceptionText.ToString(), exceptionType.Identity.ToString());
				DdlTimeOff.Items.Add(li);
			}

			// Save the timeoff names in view state
			this.ViewState["TimeOffNames"] = timeOffNamesForSession;
			
			// Save the enabled status in view state
			this.ViewState["TimeOffEnabled"] = timeOffEnabledForSession;

			// Save the tracking types in view state
			this.ViewState["TimeOffTrackingTypes"] = timeOffTrackingTypeForSession;


		}

		/// <summary>
		/// Returns a comma seperated string of the selected timeoff types in the specified dropdown.
		/// </summary>
		/// <param name="DdlTimeOff">The dropdown to use.</param>
		/// <returns>A comman seperated string of the selected timeoff types.</returns>
		public string GetSelectedTimeOffType(DropDownList DdlTimeOff)
		{
			// Returns quoted IDs joined by commas. With All selected every item is returned, -1
			// included, e.g. '-1','3','7'. The list must contain -1, or FindByValue returns null
			// and the call throws.
			StringBuilder timeOffStr = new StringBuilder();
			bool selectAll = false;

			// The < All > timeoff option must be the first one in the list.
			if (DdlTimeOff.Items.FindByValue("-1").Selected)
			{
				selectAll = true;
			}
			foreach (ListItem li in DdlTimeOff.Items)
			{
				if (selectAll)
				{
					timeOffStr.Append("'");
					timeOffStr.Append(li.Value);
					timeOffStr.Append("',");
				}
				else  if(li.Selected)
				{
					timeOffStr.Append("'");
					timeOffStr.Append(li.Value);
					timeOffStr.Append("',");
				}
			}
			if (timeOffStr.Length > 0)
			{
				// Removes the comma after the last ID.
				timeOffStr.Remove(timeOffStr.Length - 1, 1);
			}
			return timeOffStr.ToString();
		}


		/// <summary>
		/// Returns an array list of all the timeoff type for a combo box.
		/// </summary>
		/// <param name="DdlTimeOff"></param>
		/// <returns></returns>
		public ArrayList GetAllTimeOffType(DropDownList DdlTimeOff)
		{
			// Includes the -1 All entry.
			ArrayList retVal = new ArrayList();
			foreach (ListItem li in DdlTimeOff.Items)
			{
				retVal.Add(li.Value);
			}
			return retVal;
		}


		#endregion

		#region Login Status

		/// <summary>
		/// Method to bind the login status list to the specified dropdown.
		/// </summary>
		/// <param name="DdlList"></param>
		private void BindLoginStatus(DropDownList DdlList)
		{
			// Items are added once, and later postbacks keep them from view state. Value 1,
			// ActiveLogin, is preselected.
			if (!IsPostBack)
			{
				DdlList.Items.Add(new ListItem(Constants.LoginEnabled.NoLogonAccess.ToString(), 2.ToString()));
				DdlList.Items.Add(new ListItem(Constants.LoginEnabled.ActiveLogin.ToString(), 1.ToString()));
				DdlList.Items.Add(new ListItem(Constants.LoginEnabled.DisabledLogin.ToString(), 0.ToString()));
				DdlList.Items.FindByValue("1").Selected = true;
			}
		}

		/// <summary>
		/// Set this property to true if the login status should be shown.
		/// </summary>
		public bool DisplayLoginStatus
		{
			get
			{
				return DivLogin.Visible;
			}
			set
			{
				// On the first request the saved choice is restored; on a postback the current
				// choice is saved.
				DivLogin.Visible = value;
				if (value)
				{
					BindLoginStatus(DdlLoginStatus);
					if (!IsPostBack)
					{
						DisplaySavedLoginStatus();
					}
					else
					{
						SaveLoginStatus();
					}
				}
			}
		}

		/// <summary>
		/// Method to display the last saved login status into the ddl control.
		/// </summary>
		private void DisplaySavedLoginStatus()
		{
			PanelState filterState = FilterPanelState;
			if (filterState != null && DdlLoginStatus.Items.FindByValue(filterState.LoginStatus) != null)
			{
				// The current item is unselected first, because a DropDownList with two selected
				// items throws when rendered.
				DdlLoginStatus.SelectedItem.Selected = false;
				DdlLoginStatus.Items.FindByValue(filterState.LoginStatus).Selected = true;
			}
		}

		/// <summary>
		/// Method to save the login status to the page state
		/// </summary>
		private void SaveLoginStatus()
		{
			if (CheckIfControlValuesTobeSaved())
			{
				PanelState filterState = FilterPanelState;
				filterState.LoginStatus = LoginStatus;
				FilterPanelState = filterState;
			}
			// For this page type the save flag is reset after the login status has been handled.
			if (pageTypeId.Equals("DBDD286E-6735-41e9-B8C4-0665832D6381"))
			{
				HdSaveState.Value = "N";
			}
		}

		/// <summary>
		/// Returns the selected login status option
		/// </summary>
		public string LoginStatus
		{
			get
			{
				return DdlLoginStatus.SelectedItem.Value.ToString();
			}
		}


		#endregion

		#region Approval Status

		/// <summary>
		/// Method to bind the approval status options to the approval status dropdown.
		/// </summary>
		private void InitApprovalStatus()
		{
			// All with -1 comes first, then each display status with its localized name.
			ListItem li = new ListItem("All", "-1");
			DdlApprovalStatus.Items.Add(li);

			GlobalizationHelper globalizationHelper = new GlobalizationHelper(Request.UserLanguages);

			foreach (int status in Enum.GetValues(typeof(Constants.TimeOffStatusDisplay)))
			{
				DdlApprovalStatus.Items.Add(new ListItem(globalizationHelper.GetUIString(Enum.GetName(typeof(Constants.TimeOffStatusDisplay), status)), status.ToString()));
			}
		}

		/// <summary>
		/// Method to return the selected approval status.
		/// </summary>
		/// <param name="selectedValue"></param>
		/// <returns></returns>
		private string ReturnApprovalStatus(string selectedValue)
		{
			// Maps one display status to stored status codes, comma-separated. Pending covers
			// three codes, Retracted two, and anything else gives -1. Non-numeric input throws in
			// Convert.ToInt32.
			StringBuilder returnStr = new StringBuilder();
			int approvalStatus = Convert.ToInt32(selectedValue);
			//test which status option was selected
			if (approvalStatus == (int)Constants.TimeOffStatusDisplay.Approved)
			{
				returnStr.Append(((int)Constants.TimeOffStatus.Approved).ToString());
			}
			else if (approvalStatus == (int)Constants.TimeOffStatusDisplay.Rejected)
			{
				returnStr.Append(((int)Constants.TimeOffStatus.Rejected).ToString());
			}
			else if (approvalStatus == (int)Constants.TimeOffStatusDisplay.Pending)
			{
				returnStr.Append(((int)Constants.TimeOffStatus.Submitted).ToString());
				returnStr.Append(",");
				returnStr.Append(((int)Constants.TimeOffStatus.HasWorkFlow).ToString());
				returnStr.Append(",");
				returnStr.Append(((int)Constants.TimeOffStatus.Validated).ToString());
			}
			else if (approvalStatus == (int)Constants.TimeOffStatusDisplay.Retracted)
			{
				returnStr.Append(((int)Constants.TimeOffStatus.Retracted).ToString());
				returnStr.Append(",");
				returnStr.Append(((int)Constants.TimeOffStatus.Canceled).ToString());
			}
			else
			{
				returnStr.Append("-1");// eg. All is -1 we need not inlcude it in the query
			}


			return returnStr.ToString();
		}

		#endregion


		#region Time off Panel

		/// <summary>
		/// Set this property to true if the time off panel should be shown.
		/// </summary>
		public bool DisplayTimeOffPanel
		{
			get
			{
				return DivTimeOff.Visible;
			}
			set
			{
				// Made visible first. On the first request the lists are filled and saved choices
				// restored; on postbacks the current values are saved.
				DivTimeOff.Visible = value;
				if (value)
				{
					if (!IsPostBack)
					{
						InitTimeoffType(DdlTimeOffType);
						InitApprovalStatus();
						DisplaySavedTimeOffPanel();
					}
					else
					{
						SaveTimeOffPanel();
					}
				}
			}
		}

		/// <summary>
		/// Retruns the start date selected from the timeoff panel.
		/// </summary>
		public DateTime TimeOffStartDate
		{
			get
			{
				return CalStartDate.SelectedDate;
			}

		}

		/// <summary>
		/// Returns the end date selected from the timeoff panel.
		/// </summary>
		public DateTime TimeOffEndDate
		{
			get
			{
				return CalEndDate.SelectedDate;
			}

		}

		/// <summary>
		///  Returns the time off approval status selected from the timeoff panel in the 
		///  database format.
		/// </summary>
		public string TimeOffApproval
		{
			get
			{
				return ReturnApprovalStatus(DdlApprovalStatus.SelectedItem.Value);
			}

		}

		/// <summary>
		/// Returns the time off selected from the combo box in the database format.
		/// </summary>
		public string TimeOffType
		{
			get
			{
				return DdlTimeOffType.SelectedItem.Value;
			}
		}


		/// <summary>
		/// Method to save the datepicker and time off status control values into
		/// session.
		/// </summary>
		private void SaveTimeOffPanel()
		{
			if (CheckIfControlValuesTobeSaved())
			{
				PanelState filterState = FilterPanelState;
				// StartDate and EndDate are shared with the summary panel, and EndDate also serves
				// as the balance date.
				filterState.StartDate = TimeOffStartDate;
				filterState.EndDate = TimeOffEndDate;
				filterState.ApprovalStatus = DdlApprovalStatus.SelectedItem.Value;
				filterState.TimeOffType = TimeOffType;
				FilterPanelState = filterState;
			}
		}

		/// <summary>
		/// This method is used to display the previously saved status/approval type and 
		/// the from and to date selected from the session.
		/// </summary>
		private void DisplaySavedTimeOffPanel()
		{
			PanelState filterState = FilterPanelState;
			if (filterState != null)
			{
				// Dates come straight from state. Selections are restored only when their values
				// are still in the lists.
				CalStartDate.SelectedDate = filterState.StartDate;
				CalEndDate.SelectedDate = filterState.EndDate;
				
				if (DdlApprovalStatus.Items.FindByValue(filterState.ApprovalStatus) != null)
				{
					DdlApprovalStatus.SelectedItem.Selected = false;
					DdlApprovalStatus.Items.FindByValue(filterState.ApprovalStatus).Selected = true;
				}
				
				if (DdlTimeOffType.Items.FindByValue(filterState.TimeOffType) != null)
				{
					DdlTimeOffType.SelectedItem.Selected = false;
					DdlTimeOffType.Items.FindByValue(filterState.TimeOffType).Selected = true;
				}
			}
		}

		/// <summary>
		/// Returns a readable approval string in the user language.
		/// </summary>
		/// <returns></returns>
		public string ReturnApprovalForReportDisplay()
		{
			return DdlApprovalStatus.SelectedItem.Text;
		}

		/// <summary>
		/// Returns the time off type in the user language.
		/// </summary>
		public string TimeOffTypeFromTimeOffPanel
		{
			get
			{
				return DdlTimeOffType.SelectedItem.Text;
			}
		}

		#endregion

		#region List Employee

		/// <summary>
		/// Set this property to true to display the list employee panel.
		/// </summary>
		public bool DisplayListEmployee
		{
			get
			{
				return DivListEmployee.Visible;
			}
			set
			{
				// Visibility is set after binding or saving.
				if (value)
				{
					if (!IsPostBack)
					{
						BindLoginStatus(DdlListEmployeeLogin);
						BindPermissionType(DdlPermissionType);
						DisplaySavedListEmployee();
					}
					else
					{
						SaveListEmployee();
					}
				}
				DivListEmployee.Visible = value;
			}
		}

		/// <summary>
		/// Display saved list employee panel status and permission type.
		/// </summary>
		private void DisplaySavedListEmployee()
		{
			PanelState filterState = FilterPanelState;
			if (filterState != null)
			{
				if (DdlListEmployeeLogin.Items.FindByValue(filterState.LoginStatus) != null)
				{
					DdlListEmployeeLogin.SelectedItem.Selected = false;
					DdlListEmployeeLogin.Items.FindByValue(filterState.LoginStatus).Selected = true;
				}
				if (DdlPermissionType.Items.FindByValue(filterState.PermissionType) != null)
				{
					DdlPermissionType.SelectedItem.Selected = false;
					DdlPermissionType.Items.FindByValue(filterState.PermissionType).Selected = true;
				}
			}
		}

		/// <summary>
		/// Save the list employee panel status and permission type to page state.
		/// </summary>
		private void SaveListEmployee()
		{
			if (CheckIfControlValuesTobeSaved())
			{
				PanelState filterState = FilterPanelState;
				filterState.LoginStatus = ListEmployeeLoginStatus;
				filterState.PermissionType = PermissionType;
				FilterPanelState = filterState;
			}
		}

		/// <summary>
		/// Bind the permission type to specified drop down list.
		/// </summary>
		/// <param name="DdlList"></param>
		private void BindPermissionType(DropDownList DdlList)
		{
			ListItem li;

			//get permission types from PermissionTypeRepository
			PermissionType[] permissionTypes = PermissionTypeRepository.FindAll();

			//Set the 1st li item as default one
			li = new ListItem("All", "-1");
			DdlList.Items.Add(li);
			// All is the default selection.
			DdlList.SelectedIndex = DdlList.Items.IndexOf(li);//Default selection is all

			//Sort them based on the same way as in the Time-off page(For consistency)
			Array.Sort(permissionTypes, new PermissionTypeSorter());

			foreach (PermissionType permissionType in permissionTypes)
			{
				StringBuilder permissionText = new StringBuilder();

				permissionText.Append(permissionType.Name);

				if (!permissionType.Enabled)
				{
					permissionText.Append(DisabledText);
				}

				li = new ListItem(permissionText.ToString(), permissionType.Identity.ToString());
				DdlList.Items.Add(li);
			}
		}

		/// <summary>
		/// A property to return the selected list employee login status.
		/// </summary>
		public string ListEmployeeLoginStatus
		{
			get
			{
				return DdlListEmployeeLogin.SelectedItem.Value.ToString();
			}
		}

		/// <summary>
		/// A property to return the selected permission type.
		/// </summary>
		public string PermissionType
		{
			get
			{
				return DdlPermissionType.SelectedItem.Value.ToString();
			}
		}

		#endregion

		#region Tracking Type

		/// <summary>
		/// Set this property to true if the reporting status should be shown.
		/// </summary>
		public bool DisplayStatusReportingType
		{
			get
			{
				return DivReportingType.Visible;
			}
			set
			{
				if (value)
				{
					if (!IsPostBack)
					{
						InitializeTrackTimeOff(DdlStatusReportingType);
						DisplaySavedStatusReportingType();
					}
					else
					{
						SaveStatusReportingType();
					}
				}
				DivReportingType.Visible = value;
			}
		}

		/// <summary>
		/// Method to display the last saved reporting status type.
		/// </summary>
		private void DisplaySavedStatusReportingType()
		{
			PanelState filterState = FilterPanelState;
			if (filterState != null && DdlStatusReportingType.Items.FindByValue(filterState.TimeOffTrackingType) != null)
			{
				DdlStatusReportingType.SelectedItem.Selected = false;
				DdlStatusReportingType.Items.FindByValue(filterState.TimeOffTrackingType).Selected = true;
			}
		}

		/// <summary>
		/// Method to save the selected reporting status type to the page state
		/// </summary>
		private void SaveStatusReportingType()
		{
			if (CheckIfControlValuesTobeSaved())
			{
				PanelState filterState = FilterPanelState;
				// TimeOffTrackingType is shared with the summary and balance panels.
				filterState.TimeOffTrackingType = StatusReportingType;
				FilterPanelState = filterState;
			}
		}

		/// <summary>
		/// A property to return the selected status reporting type.
		/// </summary>
		public string StatusReportingType
		{
			get
			{
				return DdlStatusReportingType.SelectedItem.Value;
			}
		}

		#endregion

		#region Timeoff summary
		/// <summary>
		/// Set this property to true if the timeoff summary should be shown.
		/// </summary>
		public bool DisplayTimeOffSummary
		{
			get
			{
				return DivTimeOffSummary.Visible;
			}
			set
			{
				DivTimeOffSummary.Visible = value;
				if (value)
				{
					if (!IsPostBack)
					{
						// On the first request the dates get their upper bound, the lists are
						// filled, and the saved state is restored last.
						InitializeSummaryDates();
						InitTimeoffType(DdlSummaryTimeOff);
						InitializeTrackTimeOff(DdlSummaryReportingType);
						DisplaySavedTimeOffSummaryPanel();
					}
					else
					{
						SaveTimeOffSummaryPanel();
					}
				}

			}
		}

		/// <summary>
		/// Displays the time off summary panel state variables in the session.
		/// </summary>
		private void DisplaySavedTimeOffSummaryPanel()
		{
			PanelState filterState = FilterPanelState;
			if (filterState != null)
			{
				CalSummaryStartDate.SelectedDate = filterState.StartDate;
				CalSummaryEndDate.SelectedDate = filterState.EndDate;
				if (DdlSummaryTimeOff.Items.FindByValue(filterState.TimeOffType) != null)
				{
					DdlSummaryTimeOff.SelectedItem.Selected = false;
					DdlSummaryTimeOff.Items.FindByValue(filterState.TimeOffType).Selected = true;
				}
				if (DdlSummaryReportingType.Items.FindByValue(filterState.TimeOffTrackingType) != null)
				{
					DdlSummaryReportingType.SelectedItem.Selected = false;
					DdlSummaryReportingType.Items.FindByValue(filterState.TimeOffTrackingType).Selected = true;
				}
			}
		}

		/// <summary>
		/// Method to save the timeoffsummary panel values into the session.
		/// </summary>
		private void SaveTimeOffSummaryPanel()
		{
			if (CheckIfControlValuesTobeSaved())
			{
				PanelState filterState = FilterPanelState;
				filterState.StartDate = TimeOffSummaryStartDate;
				filterState.EndDate = TimeOffSummaryEndDate;
				filterState.TimeOffType = TimeOffTypeSummary;
				filterState.TimeOffTrackingType = SummaryReportingType;
				FilterPanelState = filterState;
			}
		}

		/// <summary>
		/// Returns the reporting type selected from the time off summary panel.
		/// </summary>
		public string SummaryReportingType
		{
			get
			{
				return DdlSummaryReportingType.SelectedItem.Value;
			}
		}

		/// <summary>
		/// Retruns the end date selected from the timeoff summary panel.
		/// </summary>
		public DateTime TimeOffSummaryEndDate
		{
			get
			{
				return CalSummaryEndDate.SelectedDate;
			}
		}

		/// <summary>
		/// Returns the start date selected from the timeoff panel.
		/// </summary>
		public DateTime TimeOffSummaryStartDate
		{
			get
			{
				return CalSummaryStartDate.SelectedDate;
			}

		}

		/// <summary>
		/// Returns the selected time off value in a database compatible format.
		/// </summary>
		public string TimeOffTypeSummary
		{
			get
			{
				return DdlSummaryTimeOff.SelectedValue;
			}

		}

		/// <summary>
		/// Returns all the time offs in a database compatible format.
		/// </summary>
		public ArrayList AllTimeOffTypeSummary
		{
			get
			{
				return GetAllTimeOffType(DdlSummaryTimeOff);
			}
		}

		/// <summary>
		/// Returns the selected timeoff in a database compatible format.
		/// </summary>
		public string GetSelectedTimeOffSummary
		{
			get
			{
				return GetSelectedTimeOffType(DdlSummaryTimeOff);
			}
		}

		/// <summary>
		/// Method to init the min and max dates.
		/// </summary>
		private void InitializeSummaryDates()
		{
			// Allows dates up to December 31 of the year fifty years from now.
			CalSummaryEndDate.MaximumYearPeriod = 50;
			
			CalSummaryStartDate.MaximumYearPeriod = 50;

		}

		/// <summary>
		/// Returns the time off type in a readable format in the culture of the user.
		/// </summary>
		public string TimeOffTypeFromTimeOffSummaryPanel
		{
			get
			{
				return DdlSummaryTimeOff.SelectedItem.Text;
			}
		}

		#endregion


		/// <summary>
		/// Returns the calendar mode to be used for calculating dates
		/// </summary>
		public string CalendarMode
		{
			get
			{
				// Defaults to "0" when nothing was stored.
				if (this.ViewState["calendarMode"] == null)
				{
					calendarMode = "0";
				}
				else
				{
					calendarMode = (string)this.ViewState["calendarMode"];
				}

				return calendarMode;
			}
			set
			{
				this.ViewState["calendarMode"] = value;
			}
		}


		/// <summary>
		/// Returns the display date to be used for calculating startdate and enddate
		/// </summary>
		public string CalendarDate
		{
			get
			{
				// Formatted with the current thread culture. Empty when the session has no
				// DisplayDate.
				if (Session["DisplayDate"] != null)
				{
					calendarDate = ((DateTime)Session["DisplayDate"]).ToShortDateString();
				}

				return calendarDate;
			}
		}
		#endregion

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			// ControlInit runs before the designer wiring and before base.OnInit raises Init, so
			// the session IDs and hidden defaults are ready first.
			this.ControlInit();
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{   
			this.RptGroupSet.ItemDataBound += new RepeaterItemEventHandler(RptGroupSet_ItemDataBound);
			this.BtnUsers.Click += new System.Web.UI.ImageClickEventHandler(this.BtnUsers_Click);
			this.BtnApply.Click += new System.Web.UI.ImageClickEventHandler(this.BtnApply_Click);
			this.BtnApply.Load += new System.EventHandler(this.BtnApply_Load);
			this.BtnSubmit.Click += new System.Web.UI.ImageClickEventHandler(this.BtnSubmit_Click);
			this.BtnSubmit.Load += new System.EventHandler(this.BtnSubmit_Load);
			this.BtnCSV.Click += new System.Web.UI.ImageClickEventHandler(this.BtnCSV_Click);
			this.BtnCSV.Load += new System.EventHandler(this.BtnCSV_Load);
			this.BtnPrint.Load += new System.EventHandler(this.BtnPrint_Load);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		#region Balance
		/// <summary>
		/// Set this property to true if the timeoff balance should be shown.
		/// </summary>
		public bool DisplayTimeOffBalancePanel
		{
			get
			{
				return DivTimeOffBalance.Visible;
			}
			set
			{
				DivTimeOffBalance.Visible = value;

				if (value)
				{
					if (!IsPostBack)
					{
						InitTimeoffType(DdlBalTimeOff);
						InitializeBalanceAsOfDate();
						InitializeTrackTimeOff(DdlBalReportType);
						DisplaySavedTimeOffBalancePanel();
					}
					else
					{
						SaveTimeOffBalancePanel();
					}
				}

			}
		}

		/// <summary>
		/// Displays the time off balance panel state variables in the session.
		/// </summary>
		private void DisplaySavedTimeOffBalancePanel()
		{
			PanelState filterState = FilterPanelState;
			if (filterState != null)
			{
				// The as-of date is restored from the shared EndDate.
				CalBalDate.SelectedDate = filterState.EndDate;
				if (DdlBalTimeOff.Items.FindByValue(filterState.TimeOffType) != null)
				{
					DdlBalTimeOff.SelectedItem.Selected = false;
					DdlBalTimeOff.Items.FindByValue(filterState.TimeOffType).Selected = true;
				}
				if (DdlBalReportType.Items.FindByValue(filterState.TimeOffTrackingType) != null)
				{
					DdlBalReportType.SelectedItem.Selected = false;
					DdlBalReportType.Items.FindByValue(filterState.TimeOffTrackingType).Selected = true;
				}
			}
		}

		/// <summary>
		/// Method to save the timeoffbalance panel values into the session.
		/// </summary>
		private void SaveTimeOffBalancePanel()
		{
			if (CheckIfControlValuesTobeSaved())
			{
				PanelState filterState = FilterPanelState;
				// Saved into EndDate, which is shared with the other panels.
				filterState.EndDate = BalanceAsOfDate;
				filterState.TimeOffType = TimeOffTypeBalance;
				filterState.TimeOffTrackingType = DdlBalReportType.SelectedItem.Value;
				FilterPanelState = filterState;
			}
		}

		/// <summary>
		/// Retruns the date as of for the balance, selected from the timeoff balance panel.
		/// </summary>
		public DateTime BalanceAsOfDate
		{
			get
			{
				return CalBalDate.SelectedDate;
			}

		}

		/// <summary>
		/// Returns the reporting type selected from the time off balance panel.
		/// </summary>
		public string BalanceReportingType
		{
			get
			{
				return DdlBalReportType.SelectedItem.Value;
			}
		}

		/// <summary>
		/// Returns the selected time off value in a database compatible format.
		/// </summary>
		public string TimeOffTypeBalance
		{
			get
			{
				return DdlBalTimeOff.SelectedValue;
			}

		}

		/// <summary>
		/// Returns all the time offs in a database compatible format.
		/// </summary>
		public ArrayList AllTimeOffTypeBalance
		{
			get
			{
				return GetAllTimeOffType(DdlBalTimeOff);
			}
		}

		/// <summary>
		/// Returns the selected timeoff in a database compatible format.
		/// </summary>
		public string GetSelectedTimeOffBalance
		{
			get
			{
				return GetSelectedTimeOffType(DdlBalTimeOff);
			}
		}

		/// <summary>
		/// Method to init the min and max dates.
		/// </summary>
		private void InitializeBalanceAsOfDate()
		{
			// Same fifty-year bound as the summary dates.
			CalBalDate.MaximumYearPeriod = 50;
		}

		/// <summary>
		/// Returns the time off type in a readable format in the culture of the user.
		/// </summary>
		public string TimeOffTypeFromTimeOffBalancePanel
		{
			get
			{
				return DdlBalTimeOff.SelectedItem.Text;
			}
		}
		#endregion

		/// <summary>
		/// Show add employee button and its column if logged-in users has direct reports
		/// or if there is atleast a group-set group which the user has access.
		/// </summary>
		private void ShowAddEmployeesButton()
		{
			// Hidden unless the user has direct reports or can access at least one group set.
			this.BtnUsers.Visible = false;
			this.BtnUsersColumn.Visible = false;
			if (HasDirectReportingEmployee)
			{
				this.BtnUsers.Visible = true;
				this.BtnUsersColumn.Visible = true;
			}
			else if(CanAccessGroups)
			{
				this.BtnUsers.Visible = true;
				this.BtnUsersColumn.Visible = true;
			}

		}

		/// <summary>
		/// Method to enable/disable CSV Button on basis of timesheet permissions
		/// </summary>
		public bool CSVEnabled
		{
			set { BtnCSV.Enabled = value; }
		}

		/// <summary>
		/// Method to enable/disable Print Button on basis of Report permissions
		/// </summary>
		public bool PrintEnabled
		{
			set { BtnPrint.Enabled = value; }
		}

		/// <summary>
		/// Method to define properties for Users Button
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void BtnUsers_Load(object sender, EventArgs e)
		{
			((Belveren.Platform.Web.Controls.RiButton)sender).Attributes.Add("src", "images/button_rightarrows_off.gif");
		}

		/// <summary>
		/// Method to define properties for Apply Button
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void BtnApply_Load(object sender, EventArgs e)
		{
			Belveren.Platform.Web.Controls.RiButton btnApply = ((Belveren.Platform.Web.Controls.RiButton)sender);
			btnApply.Attributes.Add("src", "images/button_apply_off.gif");
		}

		/// <summary>
		/// Method to define properties for Submit Button
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void BtnSubmit_Load(object sender, EventArgs e)
		{
			((Belveren.Platform.Web.Controls.RiButton)sender).Attributes.Add("src", "images/button_generate_off.GIF");
		}

		/// <summary>
		/// Method to define properties for Print BTN
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void BtnPrint_Load(object sender, EventArgs e)
		{
			((Belveren.Platform.Web.Controls.RiButton)sender).Attributes.Add("src", "images/button_print_off.GIF");
		}


		/// <summary>
		/// Method to define properties for Export BTN
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void BtnExport_Load(object sender, EventArgs e)
		{
			((Belveren.Platform.Web.Controls.RiButton)sender).Attributes.Add("src", "images/button_ok_off.GIF");
		}


		/// <summary>
		/// Method to define properties for CSV BTN
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void BtnCSV_Load(object sender, EventArgs e)
		{
			((Belveren.Platform.Web.Controls.RiButton)sender).Attributes.Add("src", "images/button_CSV_off.GIF");
		}

		public bool DisplayApply
		{
			set
			{
				BtnApply.Visible = value;
				LblApplySpace.Visible = value;
			}
		}

		public bool DisplayReportButtons
		{
			set
			{
				BtnSubmit.Visible = value;
				BtnPrint.Visible = value;
				BtnCSV.Visible = value;

				// Add the javascript open print window method for report buttons.
				BtnPrint.Attributes.Add("onClick", "return OpenPrintWindow()");
			}
		}

		public bool DisplayBreakFilterRow
		{ 
			set
			{
				BreakFilterRow.Visible = value;
				ButtonRow.Visible = value;
			}
		}

        #region Events
        // The call back delegate and event for apply button click.
        public event ApplyClickDelegate ApplyClickEvent;
        // The call back delegate and event for CSV button click.
        public event CSVClickDelegate CSVClickEvent;
        // The call back delegate and event for SELECT button click.
        public event SelectClickDelegate SelectClickEvent;
        // The call back delegate and event for GENERATE button click.
        public event GenerateClickDelegate GenerateClickEvent;
        // The call back delegate and event for OK button click.
        public event OKClickDelegate OKClickEvent;

		/// <summary>
		/// Apply Button - Click
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void BtnApply_Click(object sender, ImageClickEventArgs e)
		{
			// The selection is saved before the page's handler runs, so the handler sees it in
			// session.
			SaveSelectedEmployees();

			ApplyClickEvent();
		}

		/// <summary>
		/// Submit Button - Click
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void BtnSubmit_Click(object sender, ImageClickEventArgs e)
		{
			SaveSelectedEmployees();
			GenerateClickEvent();
		}


		/// <summary>
		/// Export Button - Click
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void BtnExport_Click(object sender, ImageClickEventArgs e)
		{
			SaveSelectedEmployees();

			OKClickEvent();
		}

		private void BtnCSV_Click(object sender, ImageClickEventArgs e)
		{
			SaveSelectedEmployees();

			CSVClickEvent();
		}

		/// <summary>
		/// Returns the default timeoff tracking type from the WTO application variable.
		/// </summary>
		public int TimeOffTrackingType
		{
			get
			{
				// Read once per application and then kept in Application state. Later preference
				// changes are not picked up while the entry exists.
				if (Application["TimeOffTrackingType"] == null)
				{
					SystemPreferences previences = SystemPreferencesRepository.GetCurrentPreferences();
					Application["TimeOffTrackingType"] =previences.TimeOffTrackingType;
				}
				return ((int)Application["TimeOffTrackingType"]);
			}
		}

		/// <summary>
		/// Method to InitializeTrackTimeOff listing all types of reporting types for display
		/// </summary>
		/// <param name="ddlReportingType"> A specified drop down where the reporting type must be bound</param>
		private void InitializeTrackTimeOff(System.Web.UI.WebControls.DropDownList ddlReportingType)
		{
			//Set the reporting tyep DD list items
			foreach (int rptType in Enum.GetValues(typeof(Constants.TrackingTimeOffType)))
			{
				// The item text is the enum name, not localized, and the value is its number.
				ddlReportingType.Items.Add(new ListItem(Enum.GetName(typeof(Constants.TrackingTimeOffType),
					rptType), rptType.ToString()));
			}

			//if hours and days is only allowed to view, to remove days option
			if (pageTypeId.Equals("A7A27D52-4AC9-4586-8466-74276D1D0A39"))
			{
				// For this page type the Days option is removed by its text.
				ddlReportingType.Items.Remove(
					ddlReportingType.Items.FindByText(Constants.TrackingTimeOffType.Days.ToString()));
			}


			//Select the default tracking type of the system.
			if (ddlReportingType.Items.FindByValue(TimeOffTrackingType.ToString()) != null)
			{
				// Preselects the system default when it is among the items.
				ddlReportingType.Items.FindByValue(TimeOffTrackingType.ToString()).Selected = true;
			}	
		}

		/// <summary>
		/// Cancel button click
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void BtnCancel_Click(object sender, ImageClickEventArgs e)
		{
			//go back to user default page previous detail has been saved to session
			this.Response.Redirect(UserListPage.URL());
		}

		#endregion
		
	}

}
