/*
 * Maps a row of groups and holds two child collections: employee associations, and share records
 * naming the groups that may see this group's time off. Both load lazily, once per instance.
 * AddEmployee and AddViewingGroup put new records keyed by this group's IdString into them, and
 * DomainCollections hands both over together. GroupSet, by contrast, queries the repository on
 * every read.
 */
using Belveren.Platform.Model;
using Belveren.Platform.Util;
using Belveren.WTO.Persistence;
using Gentle.Framework;

namespace Belveren.WTO.Model
{
	/// <summary>
	/// A group of a category: its employees, and the groups that may see the time off of its employees.
	/// </summary>
	[TableName("groups")]
	public class Group : DomainObject, IDomainCollectionsAccess
	{
		private string name = string.Empty;
		private string code = string.Empty;
		private string description = string.Empty;
		private bool enabled = true;
		private string groupSetId = string.Empty;
		private bool enableSharingTORInformation;
		private bool enableSharingTORInformationAcrossGroups;
		private DomainCollection employees;
		private DomainCollection viewingGroups;

		[TableColumn("name", true)]
		public string Name { get { return name; } set { name = value; } }

		[TableColumn("code", false)]
		public string Code { get { return code; } set { code = value; } }

		[TableColumn("description", false)]
		public string Description { get { return description; } set { description = value; } }

		[TableColumn("enabled", true)]
		public bool Enabled { get { return enabled; } set { enabled = value; } }

		[TableColumn("group_set_id", true)]
		public string GroupSetId { get { return groupSetId; } set { groupSetId = value; } }

		[TableColumn("enable_sharing_tor_info", false)]
		public bool EnableSharingTORInformation { get { return enableSharingTORInformation; } set { enableSharingTORInformation = value; } }

		[TableColumn("enable_sharing_tor_info_across_groups", false)]
		public bool EnableSharingTORInformationAcrossGroups { get { return enableSharingTORInformationAcrossGroups; } set { enableSharingTORInformationAcrossGroups = value; } }

		public GroupSet GroupSet
		{
			get { return GroupSetRepository.FindById(GroupSetId); }
		}

		/// <summary>The employees of the group, as group associations.</summary>
		public DomainCollection Employees
		{
			get
			{
				// A new group starts from null instead of querying, while a saved one loads by
				// IdString. Later repository changes are not seen by this instance.
				if (employees == null)
					employees = new DomainCollection(IsNew ? null : EmployeeGroupAssociationRepository.FindByGroupId(IdString));
				return employees;
			}
		}

		public EmployeeGroupAssociation[] EmployeesList
		{
			get { return (EmployeeGroupAssociation[])Employees.ToArray(typeof(EmployeeGroupAssociation)); }
		}

		/// <summary>The groups that may see the time off of this group's employees.</summary>
		public DomainCollection ViewingGroups
		{
			get
			{
				if (viewingGroups == null)
					viewingGroups = new DomainCollection(IsNew ? null : GroupShareInfoWithGroupRepository.FindBySharingGroupId(IdString));
				return viewingGroups;
			}
		}

		public GroupShareInfoWithGroup[] ViewingGroupsList
		{
			get { return (GroupShareInfoWithGroup[])ViewingGroups.ToArray(typeof(GroupShareInfoWithGroup)); }
		}

		/// <summary>
		/// The association takes the groupSetId argument, not this group's GroupSetId field.
		/// </summary>
		public void AddEmployee(string employeeId, string groupSetId)
		{
			EmployeeGroupAssociation association = new EmployeeGroupAssociation();
			association.EmployeeId = employeeId;
			association.GroupSetId = groupSetId;
			association.GroupId = IdString;
			Employees.Add(association);
		}

		/// <summary>
		/// This group is the sharing side and groupId is the viewer, matching how ViewingGroups is
		/// loaded by sharing group id.
		/// </summary>
		public void AddViewingGroup(string groupId)
		{
			GroupShareInfoWithGroup share = new GroupShareInfoWithGroup();
			share.SharingGroupId = IdString;
			share.ViewingGroupId = groupId;
			ViewingGroups.Add(share);
		}

		public override DomainCollection[] DomainCollections
		{
			// Reading this triggers both lazy loads, employees first.
			get { return new DomainCollection[] { Employees, ViewingGroups }; }
		}


		public override ValidationResult Validate()
		{
			// Passes null where EmployeeType passes FindByName's result, so no lookup of other
			// groups by name is made here.
			return NameValidation.Validate(Name, this, null);
		}
	}
}
