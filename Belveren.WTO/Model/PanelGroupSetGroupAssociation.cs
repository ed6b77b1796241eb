/*
 * Extends the permission-type-to-group association with the group set's name, description and
 * enabled flag and the group's name and enabled flag, each bound to its own column by a
 * TableColumn attribute. The IDs and the view, edit and delete flags come from the base class, so
 * one object carries the permission row and these names together.
 */
using Gentle.Framework;
using Belveren.Platform.Util;
namespace Belveren.WTO.Model
{
	/// <summary>
	/// Summary description for PanelGroupSetGroupAssociation.
	/// </summary>
	public class PanelGroupSetGroupAssociation : PermissionTypeGroupAssociation
	{
		
		/// <summary>
		/// These are plain backing fields; the two bool flags start false until set.
		/// </summary>
		private string groupSetName;
		private bool groupSetEnabled;
		private string groupSetDescription;
		private string groupName;
		private bool groupEnabled;

		/// <summary>
		/// Constructor for PanelGroupSetGroupAssociation class
		/// </summary>
		public PanelGroupSetGroupAssociation() : base()
		{

		}

		[TableColumn("group_set_name",false)]
		public string GroupSetName
		{
			get
			{
				return groupSetName;
			}
			set
			{
				groupSetName = value;
			}
		}

		[TableColumn("group_set_description",false)]
		public string GroupSetDescription
		{
			get
			{
				return groupSetDescription;
			}
			set
			{
				groupSetDescription = value;
			}
		}

		[TableColumn("group_set_enabled",false)]
		public bool GroupSetEnabled
		{
			get
			{
				return groupSetEnabled;
			}
			set
			{
				groupSetEnabled = value;
			}
		}
		
		[TableColumn("group_name",false)]
		public string GroupName
		{
			get
			{
				return groupName;
			}
			set
			{
				groupName = value;
			}
		}

		[TableColumn("group_enabled",false)]
		public bool GroupEnabled
		{
			get
			{
				return groupEnabled;
			}
			set
			{
				groupEnabled = value;
			}
		}
	}
}
