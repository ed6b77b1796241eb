/*
 * Holds a named category of groups, mapped to the group_set table, together with its groups. The
 * groups load once, on first use of GroupsList, from GroupSetRepository, or start empty for an
 * object that has IsNew set. AddGroup and RemoveGroup then change that cached list, and Validate
 * checks the name through NameValidation.
 */
using Belveren.Platform.Model;
using Belveren.Platform.Util;
using Belveren.WTO.Persistence;
using Gentle.Framework;

namespace Belveren.WTO.Model
{
	/// <summary>A category: a set of groups that employees are sorted into.</summary>
	[TableName("group_set")]
	public class GroupSet : DomainObject, IDomainCollectionsAccess
	{
		private string name = string.Empty;
		private string description = string.Empty;
		private bool enabled = true;
		private DomainCollection groupsList;

		[TableColumn("name", true)]
		public string Name { get { return name; } set { name = value; } }

		[TableColumn("description", false)]
		public string Description { get { return description; } set { description = value; } }

		[TableColumn("enabled", true)]
		public bool Enabled { get { return enabled; } set { enabled = value; } }

		public DomainCollection GroupsList
		{
			get
			{
				// The list is loaded at most once per instance, so later reads, AddGroup and
				// RemoveGroup all work on the same cached list.
				if (groupsList == null)
					groupsList = IsNew ? new DomainCollection() : GroupSetRepository.GetGroups(this);
				return groupsList;
			}
		}

		public Group[] Groups
		{
			get { return (Group[])GroupsList.ToArray(typeof(Group)); }
		}

		public void AddGroup(Group group)
		{
			group.GroupSetId = IdString;
			GroupsList.Add(group);
		}

		public void RemoveGroup(Group group)
		{
			GroupsList.Remove(group.Identity);
		}

		public override DomainCollection[] DomainCollections
		{
			get { return new DomainCollection[] { GroupsList }; }
		}

		public override ValidationResult Validate()
		{
			return NameValidation.Validate(Name, this, GroupSetRepository.FindByName(Name));
		}
	}
}
