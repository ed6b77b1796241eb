using System;
using System.Collections;

namespace Belveren.WTO.Model
{
	/// <summary>A group as the filter panel offers it, with the permissions the user has on it.</summary>
	public class PanelGroup
	{
		/// <summary>
		/// ViewPermission and EditPermission start false and are set separately.
		/// </summary>
		public PanelGroup(string groupId, string groupName, bool enabled)
		{
			GroupId = groupId;
			GroupName = groupName;
			GroupEnabled = enabled;
		}

		public string GroupId { get; set; }
		public string GroupName { get; set; }
		public bool GroupEnabled { get; set; }
		public bool ViewPermission { get; set; }
		public bool EditPermission { get; set; }
	}

	/// <summary>A category as the filter panel offers it, with its groups.</summary>
	public class PanelGroupSetGroup
	{
		public string GroupSetId { get; set; }
		public string GroupSetName { get; set; }
		public string GroupSetDescription { get; set; }
		public bool GroupSetEnabled { get; set; }
		public PanelGroup[] AvailableGroups { get; set; }
	}

	/// <summary>Sorts panel groups by name.</summary>
	public class PanelGroupComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			// The comparison ignores case and follows the current culture. The casts throw if
			// other types are passed.
			return string.Compare(((PanelGroup)x).GroupName, ((PanelGroup)y).GroupName, StringComparison.CurrentCultureIgnoreCase);
		}
	}

	/// <summary>Sorts panel categories by name.</summary>
	public class PanelGroupSetGroupComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			return string.Compare(((PanelGroupSetGroup)x).GroupSetName, ((PanelGroupSetGroup)y).GroupSetName, StringComparison.CurrentCultureIgnoreCase);
		}
	}

	/// <summary>What the user chose in the filter panel, kept for the session.</summary>
	[Serializable]
	public class PanelState
	{
		/// <summary>
		/// The list object is fixed; callers change only its contents.
		/// </summary>
		private readonly ArrayList selectedUsers = new ArrayList();

		public string ApprovalStatus { get; set; }
		public string LoginStatus { get; set; }
		public string PanelExpandCollapseStatus { get; set; }
		public string PermissionType { get; set; }
		public string ReportType { get; set; }
		public string ReportingType { get; set; }
		public string TimeOffTrackingType { get; set; }
		public string TimeOffType { get; set; }
		public DateTime StartDate { get; set; }
		public DateTime EndDate { get; set; }
		/// <summary>
		/// This starts as an empty table but can be replaced.
		/// </summary>
		public Hashtable GroupSettings { get; set; } = new Hashtable();

		public ArrayList SelectedUsers
		{
			get { return selectedUsers; }
		}
	}
}
