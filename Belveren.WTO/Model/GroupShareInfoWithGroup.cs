/*
 * Maps a row of the group_stor_group table through Gentle attributes, pairing a sharing group ID
 * with a viewing group ID, both declared as foreign keys to groups.id. Validate adds no checks,
 * and ToString writes both IDs on separate labeled lines.
 */
using System;
using System.Text;
using Gentle.Framework;
using Belveren.Platform.Model;
using Belveren.Platform.Util;

namespace Belveren.WTO.Model
{
	/// <summary>
	/// Summary description for GroupShareInfoWithGroup.
	/// </summary>
	[TableName("group_stor_group")]
	public class GroupShareInfoWithGroup : DomainObject
	{
		#region Implementation

		/// <summary>
		/// Both IDs are held as strings and nothing here checks them, so null or empty values pass
		/// through the properties unchanged.
		/// </summary>
		private string sharingGroupId;
		private string viewingGroupId;

		#endregion

		#region Constructor

		public GroupShareInfoWithGroup()
			: base()
		{
			
		}

		#endregion

		#region Properties

		[TableColumn("sharing_group_id")]
		[ForeignKey("groups", "id")]
		public string SharingGroupId
		{
			get
			{
				return sharingGroupId;
			}
			set
			{
				sharingGroupId = value;
			}
		}

		[TableColumn("viewing_group_id")]
		[ForeignKey("groups", "id")]
		public string ViewingGroupId
		{
			get
			{
				return viewingGroupId;
			}
			set
			{
				viewingGroupId = value;
			}
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Validates this object and returns ValidationResult.
		/// </summary>
		/// <returns>ValidationResult</returns>
		public override ValidationResult Validate()
		{			
			ValidationResult result = new ValidationResult();
			return result;
		}

		/// <summary>
		/// Overrides ToString method for GroupShareInfoWithGroup
		/// </summary>
		/// <returns>String representation of the GroupShareInfoWithGroup</returns>
		public override string ToString()
		{
			// Each ID is followed by a newline, so IDs A and B give two lines, one per label; a
			// null ID appends nothing after its label.
			StringBuilder str = new StringBuilder();
			str.Append("Sharing goupd ID="); 
			str.Append(SharingGroupId);
			str.Append("\n");
			str.Append("Viewign group ID=");
			str.Append(ViewingGroupId);
			str.Append("\n");
			
			return str.ToString();
		}		
		#endregion  
	}
}
