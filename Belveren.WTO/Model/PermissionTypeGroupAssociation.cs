/*
 * Maps a row of permission_type_group, linking a permission type to a group set and a group and
 * recording whether view, edit and delete are granted. Each field is exposed through a property
 * carrying its column name, and PanelGroupSetGroupAssociation derives from this class to add name
 * and enabled columns. Validate returns a new ValidationResult with nothing added.
 */
using Gentle.Framework;
using Belveren.Platform.Model;
using Belveren.Platform.Util;
using Belveren.WTO.Globalization;

namespace Belveren.WTO.Model
{
	/// <summary>
	/// Summary description for PermissionTypeGroupAssociation.
	/// </summary>
	[TableName("permission_type_group")]
	public class PermissionTypeGroupAssociation : DomainObject
	{
		private string permissionTypeId;
		private string groupSetId;
		private string groupId;
		/// <summary>
		/// The three flags are independent, and a new object has all three false, so nothing is
		/// granted until a setter runs.
		/// </summary>
		private bool viewPermission;
		private bool editPermission;
		private bool deletePermission;


		[TableColumn("permission_type_id")]
		public string PermissionTypeId
		{
			get
			{
				return permissionTypeId;
			}
			set
			{
				permissionTypeId =value;
			}
		}

		[TableColumn("group_set_id")]
		public string GroupSetId
		{
			get
			{
				return groupSetId;
			}
			set
			{
				groupSetId = value;
			}
		}

		[TableColumn("group_id",false)]
		public string GroupId
		{
			get
			{
				return groupId;
			}
			set
			{
				groupId =value;
			}
		}

		[TableColumn("view_permission")]
		public bool ViewPermission
		{
			get
			{
				return viewPermission;
			}
			set
			{
				viewPermission = value;
			}
		}

		[TableColumn("edit_permission")]
		public bool EditPermission
		{
			get
			{
				return editPermission;
			}
			set
			{
				editPermission = value;
			}
		}

		[TableColumn("delete_permission")]
		public bool DeletePermission
		{
			get
			{
				return deletePermission;
			}
			set
			{
				deletePermission = value;
			}

		}



		/// <summary>
		/// Constructor for PermissionTypeGroupAssociation class
		/// </summary>
		public PermissionTypeGroupAssociation() : base()
		{

		}

		/// <summary>
		/// Overrides validate method to validate the permission type group association
		/// </summary>
		/// <returns>Validation result</returns>
		public override ValidationResult Validate()
		{			
			ValidationResult result = new ValidationResult();
			return result;
		}		

		/// <summary>
		/// Creates a GlobalizationHelper object.
		/// </summary>
		/// <returns>A GlobalizationHelper</returns>
		private GlobalizationHelper GetGlobalizationHelper()
		{
			// HttpContext.Current is null outside an ASP.NET request, so the parameterless helper
			// is used there; inside a request the browser's preferred languages are passed
			// instead.
			if( System.Web.HttpContext.Current == null )
				return new GlobalizationHelper();
			else
				return new GlobalizationHelper( System.Web.HttpContext.Current.Request.UserLanguages );
		}
		
	}
}
