/*
 * Defines the fixed set of actions as static instances of a class whose constructor is private,
 * plus a set type that answers whether a user holds an action. Each instance adds itself to a
 * static list when the static fields are initialized. AllActions and MapActionString search that
 * list. Equality and hashing go by name, so a serialized copy matches its static instance.
 */
using System;
using System.Collections;

namespace Belveren.Resourcing.Security
{
	/// <summary>
	/// Something a user may be allowed to do. The actions are a fixed set; a permission type holds the names
	/// of its actions, which are the ids of the check boxes that the permission type page shows.
	/// </summary>
	[Serializable]
	public sealed class Action
	{
		/// <summary>
		/// Must stay above the action fields: static fields initialize in textual order and each
		/// constructor adds to this list, which would still be null if declared below them.
		/// </summary>
		private static readonly ArrayList all = new ArrayList();

		/// <summary>
		/// These names are what PermissionType stores in its '|'-joined column, so renaming one
		/// makes stored permission types lose that action.
		/// </summary>
		public static readonly Action Login = new Action("LOGIN");
		public static readonly Action AllResourceCalendar = new Action("ALL_RESOURCE_CALENDAR");
		public static readonly Action MyCalendar = new Action("MY_CALENDAR");
		public static readonly Action ProjectCalendar = new Action("PROJECT_CALENDAR");
		public static readonly Action ViewResource = new Action("VIEW_RESOURCE");
		public static readonly Action EditResource = new Action("EDIT_RESOURCE");
		public static readonly Action AddResource = new Action("ADD_RESOURCE");
		public static readonly Action DeleteResource = new Action("DELETE_RESOURCE");
		public static readonly Action ViewProject = new Action("VIEW_PROJECT");
		public static readonly Action EditProject = new Action("EDIT_PROJECT");
		public static readonly Action AddProject = new Action("ADD_PROJECT");
		public static readonly Action DeleteProject = new Action("DELETE_PROJECT");
		public static readonly Action ViewSkill = new Action("VIEW_SKILL");
		public static readonly Action EditSkill = new Action("EDIT_SKILL");
		public static readonly Action AddSkill = new Action("ADD_SKILL");
		public static readonly Action DeleteSkill = new Action("DELETE_SKILL");
		public static readonly Action ViewTimeOffCategory = new Action("VIEW_TIME_OFF_CATEGORY");
		public static readonly Action EditTimeOffCategory = new Action("EDIT_TIME_OFF_CATEGORY");
		public static readonly Action AddTimeOffCategory = new Action("ADD_TIME_OFF_CATEGORY");
		public static readonly Action DeleteTimeOffCategory = new Action("DELETE_TIME_OFF_CATEGORY");
		public static readonly Action ViewMyTimeOffBookings = new Action("VIEW_MY_TIME_OFF_BOOKINGS");
		public static readonly Action EditMyTimeOffBookings = new Action("EDIT_MY_TIME_OFF_BOOKINGS");
		public static readonly Action AddMyTimeOffBookings = new Action("ADD_MY_TIME_OFF_BOOKINGS");
		public static readonly Action DeleteMyTimeOffBookings = new Action("DELETE_MY_TIME_OFF_BOOKINGS");
		public static readonly Action ViewAllTimeOffBookings = new Action("VIEW_ALL_TIME_OFF_BOOKINGS");
		public static readonly Action EditAllTimeOffBookings = new Action("EDIT_ALL_TIME_OFF_BOOKINGS");
		public static readonly Action AddAllTimeOffBookings = new Action("ADD_ALL_TIME_OFF_BOOKINGS");
		public static readonly Action DeleteAllTimeOffBookings = new Action("DELETE_ALL_TIME_OFF_BOOKINGS");
		public static readonly Action ViewPermissionTypes = new Action("VIEW_PERMISSION_TYPES");
		public static readonly Action EditPermissionTypes = new Action("EDIT_PERMISSION_TYPES");
		public static readonly Action AddPermissionTypes = new Action("ADD_PERMISSION_TYPES");
		public static readonly Action DeletePermissionTypes = new Action("DELETE_PERMISSION_TYPES");
		public static readonly Action ChangeSystemPreference = new Action("CHANGE_SYSTEM_PREFERENCE");
		public static readonly Action ReplaceLicense = new Action("REPLACE_LICENSE");
		public static readonly Action ViewConflictReport = new Action("VIEW_CONFLICT_REPORT");
		public static readonly Action ViewProjectBreakdownReport = new Action("VIEW_PROJECTBREAKDOWN_REPORT");
		public static readonly Action ViewMyResourcesReport = new Action("VIEW_MYRESOURCES_REPORT");
		public static readonly Action ViewResourceAllocationReport = new Action("VIEW_RESOURCE_ALLOCATION_REPORT");

		private readonly string name;

		private Action(string name)
		{
			this.name = name;
			// Registration follows the field order, which is the order AllActions returns.
			all.Add(this);
		}

		public string Name
		{
			get { return name; }
		}

		public static Action[] AllActions()
		{
			// Returns a new array each call, so callers may change it without touching the list.
			return (Action[])all.ToArray(typeof(Action));
		}

		/// <summary>The action of the given name, or null.</summary>
		public static Action MapActionString(string actionName)
		{
			// Linear search by exact, case-sensitive name; an unknown, empty or null name gives
			// null.
			foreach (Action action in all)
				if (action.name == actionName)
					return action;
			return null;
		}

		public override bool Equals(object obj)
		{
			Action other = obj as Action;
			return other != null && other.name == name;
		}

		public override int GetHashCode()
		{
			return name.GetHashCode();
		}

		public override string ToString()
		{
			return name;
		}
	}

	/// <summary>A set of actions: those a user may do.</summary>
	[Serializable]
	public class Actions
	{
		private readonly ArrayList actions = new ArrayList();

		public Actions(Action[] actions)
		{
			// Nulls and repeats are dropped, so a user whose two permission types share an action
			// holds it once.
			foreach (Action action in actions)
				if (action != null && !this.actions.Contains(action))
					this.actions.Add(action);
		}

		public bool IsInRole(Action action)
		{
			// Contains uses Action.Equals, so the match is by name.
			return actions.Contains(action);
		}
	}
}
