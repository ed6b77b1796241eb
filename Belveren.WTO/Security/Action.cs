#region using directives

using System;
using System.Collections;
using Belveren.WTO.Util;

#endregion

namespace Belveren.WTO.Security
{
	/// <summary>
	/// A permission: one item (Constants.ActionItemId) of one function (Constants.ActionId).
	/// Type-safe enumeration: the only instances are the ones returned by AllActions(), and two
	/// actions are equal when their ActionId and ItemId are.
	/// A PermissionType stores its actions as a '|'-separated string of action names; Name is
	/// "ActionId.ItemId" (e.g. "Login.View") and MapActionString maps such a name back.
	/// </summary>
	public sealed class Action
	{
		#region Instance Variables
		private readonly Constants.ActionId actionId;
		private readonly Constants.ActionItemId itemId;
		private readonly Constants.ActionType actionType;
		private readonly string name;
		private readonly string description;
		#endregion

		#region All actions

		/// <summary>
		/// Holds every action in definition order; AllActions hands out copies so callers cannot
		/// reorder or replace entries.
		/// </summary>
		private static readonly Action[] allActions;
		/// <summary>
		/// Name ("ActionId.ItemId") to action, used when reading stored permission strings.
		/// </summary>
		private static readonly Hashtable actionsByName = new Hashtable();
		/// <summary>
		/// MakeKey of the function and item to action, used by GetAction and for the duplicate
		/// check.
		/// </summary>
		private static readonly Hashtable actionsByKey = new Hashtable();
		/// <summary>
		/// The Name of an including action to the actions it brings; only the names given to
		/// Include have an entry.
		/// </summary>
		private static readonly Hashtable includedActions = new Hashtable();

		/// <summary>
		/// Lists every action, grouped by ActionType and then by ActionId
		/// (the permission type page shows them in this order).
		/// </summary>
		static Action()
		{
			// The order of the Define calls is the display order, so a new item must go into its
			// function's call to stay grouped with it.
			ArrayList list = new ArrayList();

			// General
			Define(list, Constants.ActionType.General, Constants.ActionId.Login, "Log in",
				Constants.ActionItemId.View);
			Define(list, Constants.ActionType.General, Constants.ActionId.Calendar, "Calendar",
				Constants.ActionItemId.View);
			Define(list, Constants.ActionType.General, Constants.ActionId.ViewCalendar, "View calendar",
				Constants.ActionItemId.View);
			Define(list, Constants.ActionType.General, Constants.ActionId.NavigateViewCalendar, "Calendar menu",
				Constants.ActionItemId.NotSpecified, Constants.ActionItemId.EnterTORRequest);
			Define(list, Constants.ActionType.General, Constants.ActionId.ViewCalendarForTimeOff, "Time off calendar",
				Constants.ActionItemId.NotSpecified, Constants.ActionItemId.EnterTORRequest);
			Define(list, Constants.ActionType.General, Constants.ActionId.Holidays, "Holidays",
				Constants.ActionItemId.ViewHolidayCalendars);
			Define(list, Constants.ActionType.General, Constants.ActionId.UserProfile, "User profile",
				Constants.ActionItemId.View);
			Define(list, Constants.ActionType.General, Constants.ActionId.NavigatePersonalPreferences, "Personal preferences menu",
				Constants.ActionItemId.NotSpecified);
			Define(list, Constants.ActionType.General, Constants.ActionId.AddEditUserPreferences, "My preferences",
				Constants.ActionItemId.View, Constants.ActionItemId.Edit);
			Define(list, Constants.ActionType.General, Constants.ActionId.AddEditChangePassword, "Change my password",
				Constants.ActionItemId.Edit);
			Define(list, Constants.ActionType.General, Constants.ActionId.ChangePassword, "Change password page",
				Constants.ActionItemId.ChangPasswordActionItemAccess);

			// Administration
			Define(list, Constants.ActionType.Administration, Constants.ActionId.NavigateAdministration, "Administration menu",
				Constants.ActionItemId.NotSpecified);
			Define(list, Constants.ActionType.Administration, Constants.ActionId.AddEditListEmployees, "Employees",
				Constants.ActionItemId.View, Constants.ActionItemId.Add, Constants.ActionItemId.Edit, Constants.ActionItemId.Delete);
			Define(list, Constants.ActionType.Administration, Constants.ActionId.EmployeeSecurity, "Employee list",
				Constants.ActionItemId.View, Constants.ActionItemId.Add, Constants.ActionItemId.Edit, Constants.ActionItemId.Delete);
			Define(list, Constants.ActionType.Administration, Constants.ActionId.Employee, "Employee details",
				Constants.ActionItemId.NONE, Constants.ActionItemId.CREATE_EMPLOYEE, Constants.ActionItemId.EDIT_EMPLOYEE);
			Define(list, Constants.ActionType.Administration, Constants.ActionId.NavigateEditEmployees, "Edit employees",
				Constants.ActionItemId.ChangePassword);
			Define(list, Constants.ActionType.Administration, Constants.ActionId.AddEditListEmployeeTypes, "Employee types",
				Constants.ActionItemId.View, Constants.ActionItemId.Add, Constants.ActionItemId.Edit, Constants.ActionItemId.Delete);
			Define(list, Constants.ActionType.Administration, Constants.ActionId.EmployeeType, "Employee type list",
				Constants.ActionItemId.View, Constants.ActionItemId.Add, Constants.ActionItemId.Edit, Constants.ActionItemId.Delete);
			Define(list, Constants.ActionType.Administration, Constants.ActionId.EMPLOYEE_TYPES, "Employee type details",
				Constants.ActionItemId.NONE, Constants.ActionItemId.VIEW, Constants.ActionItemId.MANAGE);
			Define(list, Constants.ActionType.Administration, Constants.ActionId.AddEditListCategories, "Categories",
				Constants.ActionItemId.View, Constants.ActionItemId.Add, Constants.ActionItemId.Edit, Constants.ActionItemId.Delete);
			Define(list, Constants.ActionType.Administration, Constants.ActionId.GroupList, "Category list",
				Constants.ActionItemId.View, Constants.ActionItemId.Add, Constants.ActionItemId.Edit, Constants.ActionItemId.Delete);
			Define(list, Constants.ActionType.Administration, Constants.ActionId.GroupSet, "Category details",
				Constants.ActionItemId.ProjectManager, Constants.ActionItemId.FinancialManager);
			Define(list, Constants.ActionType.Administration, Constants.ActionId.Groups, "Groups",
				Constants.ActionItemId.View, Constants.ActionItemId.Add, Constants.ActionItemId.Edit, Constants.ActionItemId.Delete);
			Define(list, Constants.ActionType.Administration, Constants.ActionId.Add, "Add",
				Constants.ActionItemId.Categories);
			Define(list, Constants.ActionType.Administration, Constants.ActionId.AdministrationData, "Data import",
				Constants.ActionItemId.AdministrationDataActionItemAccess);
			Define(list, Constants.ActionType.Administration, Constants.ActionId.ManageUserDataExport, "Employee data",
				Constants.ActionItemId.ExportItem, Constants.ActionItemId.ImportItem);
			Define(list, Constants.ActionType.Administration, Constants.ActionId.ManageProjectDataExport, "Category data",
				Constants.ActionItemId.ExportItem);
			Define(list, Constants.ActionType.Administration, Constants.ActionId.ManageCalendarDataExport, "Holiday calendar data",
				Constants.ActionItemId.ExportItem);
			Define(list, Constants.ActionType.Administration, Constants.ActionId.AddEditListHolidayCalendars, "Holiday calendars",
				Constants.ActionItemId.View, Constants.ActionItemId.Add, Constants.ActionItemId.Edit, Constants.ActionItemId.Delete);
			Define(list, Constants.ActionType.Administration, Constants.ActionId.HolidayCalendar, "Holiday calendar details",
				Constants.ActionItemId.View, Constants.ActionItemId.Add, Constants.ActionItemId.Change, Constants.ActionItemId.Remove);
			Define(list, Constants.ActionType.Administration, Constants.ActionId.ImportHolidayCalendar, "Holiday calendar import",
				Constants.ActionItemId.ImportHolidayCalendar);
			Define(list, Constants.ActionType.Administration, Constants.ActionId.NavigateEditTimeOffTypes, "Time off types menu",
				Constants.ActionItemId.NotSpecified);
			Define(list, Constants.ActionType.Administration, Constants.ActionId.AddEditTimeOffTypes, "Time off types",
				Constants.ActionItemId.View, Constants.ActionItemId.Add, Constants.ActionItemId.Edit, Constants.ActionItemId.Delete);
			Define(list, Constants.ActionType.Administration, Constants.ActionId.DefineTimeOffTypes, "Time off type list",
				Constants.ActionItemId.View, Constants.ActionItemId.Add, Constants.ActionItemId.Edit, Constants.ActionItemId.Delete);
			Define(list, Constants.ActionType.Administration, Constants.ActionId.ExceptionType, "Time off type details",
				Constants.ActionItemId.View, Constants.ActionItemId.Edit, Constants.ActionItemId.Save);
			Define(list, Constants.ActionType.Administration, Constants.ActionId.AdminTimeOffAddRules, "Time off rules of employees",
				Constants.ActionItemId.View);
			Define(list, Constants.ActionType.Administration, Constants.ActionId.AddEditPermissionTypes, "Permission types",
				Constants.ActionItemId.View, Constants.ActionItemId.Add, Constants.ActionItemId.Edit, Constants.ActionItemId.Delete);
			Define(list, Constants.ActionType.Administration, Constants.ActionId.ControlPages, "Permission type list",
				Constants.ActionItemId.Read, Constants.ActionItemId.Create, Constants.ActionItemId.Update, Constants.ActionItemId.Delete);
			Define(list, Constants.ActionType.Administration, Constants.ActionId.AdminPermTypes, "Permission type details",
				Constants.ActionItemId.View, Constants.ActionItemId.Add, Constants.ActionItemId.Edit);
			Define(list, Constants.ActionType.Administration, Constants.ActionId.AddEditListEmailNotifications, "E-mail notifications",
				Constants.ActionItemId.View, Constants.ActionItemId.Edit);
			Define(list, Constants.ActionType.Administration, Constants.ActionId.EmailNotification, "E-mail notification templates",
				Constants.ActionItemId.View, Constants.ActionItemId.Edit);
			Define(list, Constants.ActionType.Administration, Constants.ActionId.AdminTemplates, "Administration templates",
				Constants.ActionItemId.View);
			Define(list, Constants.ActionType.Administration, Constants.ActionId.AddEditListHistoricalTimeOffRequest, "Historical time off requests",
				Constants.ActionItemId.View, Constants.ActionItemId.Add, Constants.ActionItemId.Edit, Constants.ActionItemId.Delete);
			Define(list, Constants.ActionType.Administration, Constants.ActionId.Team_ExceptionsAndTimeOffs, "Historical time off request list",
				Constants.ActionItemId.Team_ExceptionsAndTimeOffs_HistoricalTimeOff_window,
				Constants.ActionItemId.Team_ExceptionsAndTimeOffs_HistoricalTimeOff_SubmitTimeOffRequestsRecords,
				Constants.ActionItemId.Team_ExceptionsAndTimeOffs_HistoricalTimeOff_ReopenTimeOffRequestsRecords,
				Constants.ActionItemId.Team_ExceptionsAndTimeOffs_HistoricalTimeOff_ApprovedTimeOffRequestsRecords,
				Constants.ActionItemId.Team_ExceptionsAndTimeOffs_HistoricalTimeOff_RejectTimeOffRequestsRecords,
				Constants.ActionItemId.Team_ExceptionsAndTimeOffs_HistoricalTimeOff_DeleteTimeOffRequestsRecords);
			Define(list, Constants.ActionType.Administration, Constants.ActionId.ViewCost, "View cost data",
				Constants.ActionItemId.AllItems, Constants.ActionItemId.ViewCostSummary);
			Define(list, Constants.ActionType.Administration, Constants.ActionId.EditCost, "Edit cost data",
				Constants.ActionItemId.AllItems, Constants.ActionItemId.ViewCostSummary);

			// Time off
			Define(list, Constants.ActionType.Timeoff, Constants.ActionId.NavigateEnterTimeOff, "Enter time off menu",
				Constants.ActionItemId.NotSpecified);
			Define(list, Constants.ActionType.Timeoff, Constants.ActionId.RequestTimeOff, "Request time off",
				Constants.ActionItemId.Page);
			Define(list, Constants.ActionType.Timeoff, Constants.ActionId.RequestTOTAssignedByOthers, "Request time off of types assigned by others",
				Constants.ActionItemId.NotSpecified);
			Define(list, Constants.ActionType.Timeoff, Constants.ActionId.AddEditMyTimeOffRequest, "My time off requests",
				Constants.ActionItemId.View, Constants.ActionItemId.Add, Constants.ActionItemId.Edit, Constants.ActionItemId.Delete);
			Define(list, Constants.ActionType.Timeoff, Constants.ActionId.NavigateViewMyTimeOffRequests, "My time off requests menu",
				Constants.ActionItemId.NotSpecified);
			Define(list, Constants.ActionType.Timeoff, Constants.ActionId.ViewMyTimeOffRequests, "View my time off requests",
				Constants.ActionItemId.NotSpecified);
			Define(list, Constants.ActionType.Timeoff, Constants.ActionId.NavigateViewTimeOffRequests, "Time off requests menu",
				Constants.ActionItemId.NotSpecified, Constants.ActionItemId.ViewOrEditDirectAndIndirect);
			Define(list, Constants.ActionType.Timeoff, Constants.ActionId.RiWTOTimeOffModify, "Modify time off requests",
				Constants.ActionItemId.UserSettingPageLink);
			Define(list, Constants.ActionType.Timeoff, Constants.ActionId.TimeOffHistory, "Time off request history",
				Constants.ActionItemId.ViewWriteAccess, Constants.ActionItemId.Edit, Constants.ActionItemId.Approve, Constants.ActionItemId.Reject);
			Define(list, Constants.ActionType.Timeoff, Constants.ActionId.NavigateMyAccruals, "My accruals menu",
				Constants.ActionItemId.NotSpecified);
			Define(list, Constants.ActionType.Timeoff, Constants.ActionId.ViewMyTimeOffBalance, "My time off balance",
				Constants.ActionItemId.DefaultItem);

			// Approvals (organizational responsibility)
			Define(list, Constants.ActionType.Approvals, Constants.ActionId.TimeOffApproveReject, "Approve or reject time off",
				Constants.ActionItemId.Supervisor, Constants.ActionItemId.AllEmployee);
			Define(list, Constants.ActionType.Approvals, Constants.ActionId.ViewMyApprovals, "My approvals menu",
				Constants.ActionItemId.NotSpecified);
			Define(list, Constants.ActionType.Approvals, Constants.ActionId.ListApproveDenyTimeOffRequest, "Pending approvals",
				Constants.ActionItemId.View, Constants.ActionItemId.Approve, Constants.ActionItemId.Reject);
			Define(list, Constants.ActionType.Approvals, Constants.ActionId.AddPending, "Pending approvals page",
				Constants.ActionItemId.NoAccess);
			Define(list, Constants.ActionType.Approvals, Constants.ActionId.ApproveTimeOff, "Approve time off",
				Constants.ActionItemId.Page);
			Define(list, Constants.ActionType.Approvals, Constants.ActionId.ApproveAssignedTimeOffEntriesByOthers, "Approve time off entered by others",
				Constants.ActionItemId.NotSpecified, Constants.ActionItemId.LookInScope_AllEmployees);
			Define(list, Constants.ActionType.Approvals, Constants.ActionId.RiWTOTimeOffApprove, "Approve time off requests",
				Constants.ActionItemId.UserSettingPageLink);
			Define(list, Constants.ActionType.Approvals, Constants.ActionId.TimeOffAgainstSubordinates, "Time off of subordinates",
				Constants.ActionItemId.ViewWriteAccess, Constants.ActionItemId.Withdraw);
			Define(list, Constants.ActionType.Approvals, Constants.ActionId.OvertimeAgainstSubordinates, "Overtime of subordinates",
				Constants.ActionItemId.ViewWriteAccess, Constants.ActionItemId.Withdraw);
			Define(list, Constants.ActionType.Approvals, Constants.ActionId.Supervisor, "Supervisor",
				Constants.ActionItemId.Employee, Constants.ActionItemId.User);
			Define(list, Constants.ActionType.Approvals, Constants.ActionId.Approval, "Approval",
				Constants.ActionItemId.APPROVE_TIME_SHEET);
			Define(list, Constants.ActionType.Approvals, Constants.ActionId.NavigateHierarchies, "Hierarchies menu",
				Constants.ActionItemId.NotSpecified);
			Define(list, Constants.ActionType.Approvals, Constants.ActionId.SelectEmployee, "Select employees",
				Constants.ActionItemId.Read);
			Define(list, Constants.ActionType.Approvals, Constants.ActionId.AllEmployees_Id, "All employees",
				Constants.ActionItemId.AllEmployees_AddAll_Id);

			// Reports
			Define(list, Constants.ActionType.Reports, Constants.ActionId.NavigateReports, "Reports menu",
				Constants.ActionItemId.NotSpecified);
			Define(list, Constants.ActionType.Reports, Constants.ActionId.Reports, "Reports",
				Constants.ActionItemId.SelectAllEmployees);
			Define(list, Constants.ActionType.Reports, Constants.ActionId.Report, "Time off balance report",
				Constants.ActionItemId.ViewReports, Constants.ActionItemId.ViewLiability);
			Define(list, Constants.ActionType.Reports, Constants.ActionId.TimeOffReports, "Time off balance as of report",
				Constants.ActionItemId.ViewReports, Constants.ActionItemId.TimeOffLiability);
			Define(list, Constants.ActionType.Reports, Constants.ActionId.BaseID, "Time off status report",
				Constants.ActionItemId.TimeOffStatusReport);
			Define(list, Constants.ActionType.Reports, Constants.ActionId.MANAGE_USERS_AND_GROUP, "Employee details report",
				Constants.ActionItemId.NONE);
			Define(list, Constants.ActionType.Reports, Constants.ActionId.ViewEmployeeDetailsReport, "View employee details report",
				Constants.ActionItemId.View);
			Define(list, Constants.ActionType.Reports, Constants.ActionId.ViewTimeOffBalanceAsOfReport, "View time off balance as of report",
				Constants.ActionItemId.View);
			Define(list, Constants.ActionType.Reports, Constants.ActionId.ViewTimeOffDetailsReport, "View time off details report",
				Constants.ActionItemId.View);
			Define(list, Constants.ActionType.Reports, Constants.ActionId.ViewTimeOffBalanceReport, "View time off balance report",
				Constants.ActionItemId.View);
			Define(list, Constants.ActionType.Reports, Constants.ActionId.ReportsTemplate, "Report templates",
				Constants.ActionItemId.View);
			Define(list, Constants.ActionType.Reports, Constants.ActionId.ExtendedReport, "Extended reports",
				Constants.ActionItemId.View);

			// Configuration
			Define(list, Constants.ActionType.Config, Constants.ActionId.AddEditSystemPreferences, "System preferences",
				Constants.ActionItemId.View, Constants.ActionItemId.Edit);
			Define(list, Constants.ActionType.Config, Constants.ActionId.SYSTEM_PREFERENCE, "System preference details",
				Constants.ActionItemId.SYSTEM_PREFERENCE_EDIT);
			Define(list, Constants.ActionType.Config, Constants.ActionId.AddEditSystemLicensingPreferences, "Licensing",
				Constants.ActionItemId.View, Constants.ActionItemId.Edit);

			// allActions must be set before Include runs, because GetActionsById scans it.
			allActions = (Action[])list.ToArray(typeof(Action));
			foreach (Action action in allActions)
			{
				// A function and item pair listed twice throws here, inside the static
				// constructor, so every later use of Action fails with a
				// TypeInitializationException.
				if (actionsByKey.ContainsKey(action.Key))
				{
					throw new InvalidOperationException("Action defined twice: " + action.Name);
				}
				actionsByKey.Add(action.Key, action);
				// Both tables must be filled before the Include calls below, because
				// MapActionString reads actionsByName.
				actionsByName.Add(action.Name, action);
			}

			// The menu actions that the permission types of the sample data hold include the actions that the pages
			// of those menus check ("Id" all items of that function, "Id.Item" one item).
			Include("NavigateViewCalendar.NotSpecified", "Calendar", "ViewCalendar");
			// Each including name may appear only once: Hashtable.Add throws on a repeat, which
			// again breaks the type. The including name is not checked, so a misspelt one never
			// matches any action.
			Include("NavigateViewCalendar.EnterTORRequest", "RequestTimeOff");
			Include("NavigateEnterTimeOff.NotSpecified", "AddEditMyTimeOffRequest", "RequestTOTAssignedByOthers", "TimeOffAgainstSubordinates");
			Include("NavigateViewMyTimeOffRequests.NotSpecified", "RiWTOTimeOffModify");
			Include("NavigateMyAccruals.NotSpecified", "ViewMyTimeOffBalance");
			Include("NavigatePersonalPreferences.NotSpecified", "UserProfile", "AddEditUserPreferences", "AddEditChangePassword", "ChangePassword");
			Include("NavigateReports.NotSpecified", "Report", "TimeOffReports", "BaseID", "MANAGE_USERS_AND_GROUP",
				"ViewEmployeeDetailsReport", "ViewTimeOffBalanceAsOfReport", "ViewTimeOffDetailsReport", "ViewTimeOffBalanceReport");
			Include("NavigateViewTimeOffRequests.ViewOrEditDirectAndIndirect", "ListApproveDenyTimeOffRequest", "AddPending", "ApproveTimeOff",
				"RiWTOTimeOffApprove", "TimeOffApproveReject.Supervisor", "ApproveAssignedTimeOffEntriesByOthers.NotSpecified");
		}

		private static void Include(string name, params string[] included)
		{
			ArrayList list = new ArrayList();
			foreach (string item in included)
			{
				// A bare function name takes every defined item of it and must be an ActionId
				// member, or Enum.Parse throws. An "Id.Item" name that is not defined becomes a
				// null entry, which Actions.Add skips.
				list.AddRange(item.IndexOf('.') < 0 ? GetActionsById((Constants.ActionId)Enum.Parse(typeof(Constants.ActionId), item)) : new Action[] { MapActionString(item) });
			}
			// Only one level is stored. An included action that includes others in turn is
			// expanded later by Actions.Add.
			includedActions.Add(name, list.ToArray(typeof(Action)));
		}

		private static void Define(ArrayList list, Constants.ActionType actionType, Constants.ActionId actionId,
			string description, params Constants.ActionItemId[] itemIds)
		{
			foreach (Constants.ActionItemId itemId in itemIds)
			{
				// One action is made per item, described as "<description> - <item text>", e.g.
				// "Employees - View" or "Calendar menu - Access".
				list.Add(new Action(actionId, itemId, actionType, description + " - " + ItemText(itemId)));
			}
		}

		#endregion

		#region Constructors

		private Action(Constants.ActionId actionId, Constants.ActionItemId itemId, Constants.ActionType actionType, string description)
		{
			this.actionId = actionId;
			this.itemId = itemId;
			this.actionType = actionType;
			// The name comes from the enum member names, so renaming a member makes stored
			// permission strings with the old name map to null.
			this.name = actionId.ToString() + "." + itemId.ToString();
			this.description = description;
		}

		#endregion

		#region Properties

		public Constants.ActionId ActionId
		{
			get { return actionId; }
		}

		public Constants.ActionItemId ItemId
		{
			get { return itemId; }
		}

		public Constants.ActionType ActionType
		{
			get { return actionType; }
		}

		/// <summary>
		/// Stable, unique name ("ActionId.ItemId") under which the action is stored.
		/// </summary>
		public string Name
		{
			get { return name; }
		}

		/// <summary>
		/// The actions that holding this action includes.
		/// </summary>
		public Action[] IncludedActions
		{
			// Actions without an entry give an empty array, never null.
			get { return (Action[])includedActions[name] ?? new Action[0]; }
		}

		public string Description
		{
			get { return description; }
		}

		private long Key
		{
			get { return MakeKey(actionId, itemId); }
		}

		#endregion

		#region Static Methods

		/// <summary>
		/// Returns the action for the given function and item, or null if there is none.
		/// </summary>
		public static Action GetAction(Constants.ActionId actionId, Constants.ActionItemId itemId)
		{
			// A pair that no Define call lists gives null.
			return (Action)actionsByKey[MakeKey(actionId, itemId)];
		}

		/// <summary>
		/// Returns all actions (items) of the given function.
		/// </summary>
		public static Action[] GetActionsById(Constants.ActionId actionId)
		{
			ArrayList list = new ArrayList();
			// This is a linear scan, so the result keeps definition order. A function with no
			// defined items gives an empty array.
			foreach (Action action in allActions)
			{
				if (action.actionId == actionId)
				{
					list.Add(action);
				}
			}
			return (Action[])list.ToArray(typeof(Action));
		}

		/// <summary>
		/// Returns all actions, grouped by ActionType and ActionId.
		/// </summary>
		public static Action[] AllActions()
		{
			// The copy is shallow: the array is new, but the Action instances are shared. Their
			// fields are readonly and have no setters.
			return (Action[])allActions.Clone();
		}

		/// <summary>
		/// Returns the action with the given Name, or null if there is none.
		/// </summary>
		public static Action MapActionString(string actionString)
		{
			if (actionString == null)
			{
				return null;
			}
			// The name is trimmed so entries with spaces around them in a '|'-separated string
			// still match. The lookup is case-sensitive.
			return (Action)actionsByName[actionString.Trim()];
		}

		private static long MakeKey(Constants.ActionId actionId, Constants.ActionItemId itemId)
		{
			// The function goes in the high 32 bits and the item in the low 32 bits, e.g. function
			// 3 and item 5 give 3 * 2^32 + 5 = 12884901893. The uint cast keeps a negative item
			// from sign-extending: -1 stays 4294967295 instead of setting every bit and wiping the
			// function.
			return ((long)(int)actionId << 32) | (uint)(int)itemId;
		}

		/// <summary>
		/// Readable text of an item: "ViewOrEditDirectAndIndirect" becomes "View or edit direct and indirect".
		/// </summary>
		private static string ItemText(Constants.ActionItemId itemId)
		{
			// These items get a fixed text and skip the name splitting below.
			switch (itemId)
			{
				case Constants.ActionItemId.NONE:
				case Constants.ActionItemId.NoAccess:
				case Constants.ActionItemId.NotSpecified:
				case Constants.ActionItemId.DefaultItem:
				case Constants.ActionItemId.Page:
				case Constants.ActionItemId.AdministrationDataActionItemAccess:
				case Constants.ActionItemId.ChangPasswordActionItemAccess:
					return "Access";
				case Constants.ActionItemId.UserSettingPageLink:
					return "Open";
				case Constants.ActionItemId.AllEmployees_AddAll_Id:
					return "Select all employees";
			}
			// The shared prefix is dropped, so
			// "Team_ExceptionsAndTimeOffs_HistoricalTimeOff_SubmitTimeOffRequestsRecords" reads
			// "Submit time off requests records".
			string text = itemId.ToString().Replace("Team_ExceptionsAndTimeOffs_HistoricalTimeOff_", string.Empty);
			ArrayList words = new ArrayList();
			foreach (string part in text.Split('_'))
			{
				// An all-capital part is taken as one lowercase word, so "APPROVE_TIME_SHEET"
				// gives "approve time sheet".
				if (part.ToUpper() == part)
				{
					words.Add(part.ToLower());			// e.g. APPROVE_TIME_SHEET
					continue;
				}
				int wordStart = 0;
				// i runs up to part.Length so the last word is flushed. In "EnterTORRequest" the
				// cuts fall at 5 and 8, giving "Enter", "TOR" and "Request".
				for (int i = 1; i <= part.Length; i++)
				{
					// a word ends before "aB" and before the last capital of "ABc" (e.g. "EnterTORRequest")
					if (i == part.Length
						|| (char.IsUpper(part[i]) && char.IsLower(part[i - 1]))
						|| (char.IsUpper(part[i]) && char.IsUpper(part[i - 1]) && i + 1 < part.Length && char.IsLower(part[i + 1])))
					{
						string word = part.Substring(wordStart, i - wordStart);
						// An abbreviation of two or more capitals keeps its case and every other
						// word is lowercased, so the example reads "enter TOR request".
						words.Add(word.Length > 1 && word.ToUpper() == word ? word : word.ToLower());
						wordStart = i;
					}
				}
			}
			string result = string.Join(" ", (string[])words.ToArray(typeof(string)));
			// Only the first letter is raised: "enter TOR request" becomes "Enter TOR request".
			return char.ToUpper(result[0]) + result.Substring(1);
		}

		#endregion

		#region Overrides

		public override bool Equals(object obj)
		{
			Action other = obj as Action;
			// Equality ignores the type and description. It matches GetHashCode, which uses the
			// same pair through Key.
			return other != null && other.actionId == actionId && other.itemId == itemId;
		}

		public override int GetHashCode()
		{
			return Key.GetHashCode();
		}

		#endregion
	}
}
