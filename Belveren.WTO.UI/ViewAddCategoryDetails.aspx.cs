using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections;

using Belveren.Platform.Util;
using Belveren.WTO.Model;
using Belveren.WTO.UI;
using Belveren.WTO.UI.Help;
using Belveren.WTO.Persistence;
using Belveren.WTO.Util;
using Belveren.WTO.Globalization;


namespace Belveren.WTO.UI
{
	/// <summary>
	/// Summary description for ViewAddCategoryDetails.
	/// </summary>
	public class ViewAddCategoryDetails : BasePage
	{
		/// <summary>
		/// These fields are rebuilt on every request. Authenticate clears the permission flags, and
		/// GetAccessibleGroups sets HasSomeGroups.
		/// </summary>
		private bool HasSomeGroups = false;
		private bool AddGroupPermission = true;
		private bool EditGroupPermission = true;
		private bool DeleteGroupPermission = true;
		private Hashtable groupsAccessible = new Hashtable();

		protected System.Web.UI.WebControls.Label LblPageHeading;
		protected Belveren.WTO.UI.UserControls.MessageArea MsgError;
		protected System.Web.UI.WebControls.Label LblGroups;
		protected System.Web.UI.WebControls.ListBox LbxGroups;
		protected Belveren.Platform.Web.Controls.RiButton BtnEditGroup;
		protected Belveren.Platform.Web.Controls.RiButton BtnDeleteGroup;
		protected Belveren.Platform.Web.Controls.RiButton BtnAddGroup;

		protected System.Web.UI.WebControls.Label LblCategoryName;
		protected System.Web.UI.WebControls.Label LblDescription;
		protected System.Web.UI.WebControls.Image ImgEnabled;
		protected System.Web.UI.WebControls.Label LblEnabled;
		protected Belveren.Platform.Web.Controls.RiButton BtnEditGroupSetDetails;
		protected Belveren.Platform.Web.Controls.RiButton BtnCancel;

		/// <summary>
		/// The URL for this web page
		/// </summary>
		/// <returns>Returns the URL for this web page</returns>
		public static string URL()
		{
			return "ViewAddCategoryDetails.aspx";
		}

		public static string URL(string groupSetId)
		{
			return URL() + "?GroupSetId=" + groupSetId;
		}

		private void Page_Load(object sender, System.EventArgs e)
		{
			//Authenticating the View Permissions Page
			Authenticate();

			SetTextInPage();
			AddHTMLHeaders();
			// This must run on every request, postbacks included. BindGroupsToListBox filters by
			// groupsAccessible, and the edit and delete handlers run after Load and read it.
			GetAccessibleGroups();
			
			// Put user code to initialize the page here
			if (!IsPostBack)
			{
				PopulatePage();
				// Reset the button permissions to allow button edit and delete for the first Groupset that has a group inside which a user has edit/delete permission
				if(HasSomeGroups)
					SetButtonVisibilityWihRespectToPermissions();
				else
				{
					BtnDeleteGroup.Enabled = false;
					BtnEditGroup.Enabled   = false;
				}
			}
			ShowRecordNotFoundMessage("EntityGroup", MsgError);
		}

		/// <summary>
		/// Populates/Initializes all the controls on the page
		/// </summary>
		public override void PopulatePage()
		{
			// Add mode means the query string carries no GroupSetId.
			if (IsAdd())
				AddPopulate();
			else
				EditPopulate();
		}

		/// <summary>
		/// Determines the Help Context Id to indicate which help page to
		/// place in the help window
		/// </summary>
		/// <returns>Returns the Help Context Id</returns>
		public override HelpContext.Id HelpContext()
		{
			return Belveren.WTO.UI.Help.HelpContext.Id.ViewAddCategoryDetails;
		}

		/// <summary>
		/// Populates the fields when in Add mode
		/// </summary>
		private void AddPopulate()
		{
			//GroupSet is empty and Cross References Empty
			//Just Populate the Text field with blank values.
			//Simply set them to the default values.
		}

		/// <summary>
		/// Populates the fields when in Edit mode
		/// </summary>
		private void EditPopulate()
		{
			// fetching details from GroupSetId and binding it as a DomainObject
			GroupSet groupSetToBind = GroupSetRepository.FindById(GroupSetId);
			if(groupSetToBind == null )
			{
				Session["IsError"]		=	true;
				Response.Redirect(GroupSetList.URL());
			}

			SetGroupSetViewDetails(groupSetToBind);
			BindGroupsToListBox(groupSetToBind.Groups); 
		}

		private void SetGroupSetViewDetails(GroupSet groupSetToBind)
		{
			LblCategoryName.Text= groupSetToBind.Name;
			LblDescription.Text	= groupSetToBind.Description;
			ImgEnabled.ImageUrl	= groupSetToBind.Enabled ? "images/icon_enabled.gif" : "images/icon_disabled.gif";
			LblEnabled.Text		= groupSetToBind.Enabled ? "Enabled" : "Disabled";
		}

		public string GroupSetId
		{
			get
			{
				// Cached from the query string on first use. With no GroupSetId the getter returns
				// an empty string, because Convert.ToString(object) maps null to empty.
				if (IsNull(ViewState["GroupSetId"]))
					ViewState["GroupSetId"] = Convert.ToString(Request.QueryString["GroupSetId"]);
				return Convert.ToString(ViewState["GroupSetId"]);
			}
			set
			{
				ViewState["GroupSetId"] = value;
			}
		}

		#region Web Form Designer generated code
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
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
			this.BtnEditGroupSetDetails.Click		+= new ImageClickEventHandler(BtnEditGroupSetDetails_Click);
			this.BtnAddGroup.Click					+= new ImageClickEventHandler(BtnAddGroup_Click);
			this.BtnEditGroup.Click					+= new ImageClickEventHandler(BtnEditGroup_Click);
			this.BtnDeleteGroup.Click				+= new ImageClickEventHandler(BtnDeleteGroup_Click);
			this.BtnCancel.Click					+= new ImageClickEventHandler(BtnCancel_Click);
			this.Load								+= new System.EventHandler(Page_Load);
		}

		#endregion

		private void BtnAddGroup_Click(object sender, ImageClickEventArgs e)
		{
			Response.Redirect(AddGroup.URL(GroupSetId));
		}

		private void BtnEditGroup_Click(object sender, ImageClickEventArgs e)
		{
			GlobalizationHelper globalizationHelper = GetGlobalizationHelper();

			// SelectedIndex is -1 when nothing is selected.
			if(LbxGroups.SelectedIndex >= 0)
			{
				string groupId	= LbxGroups.SelectedValue;
				EditGroup(groupId);
			}
			else
			{
				MsgError.Text = globalizationHelper.GetValidationString("GroupCanNotEdit");
				MsgError.Visible = true;
			}
		}

		private void BtnDeleteGroup_Click(object sender, ImageClickEventArgs e)
		{
			GlobalizationHelper globalizationHelper = GetGlobalizationHelper();

			if(LbxGroups.SelectedIndex >= 0)
			{
				string groupId	= LbxGroups.SelectedValue;
				DeleteGroup(groupId);
			}
			else
			{
				MsgError.Text = globalizationHelper.GetValidationString("GroupCanNotDelete");
				MsgError.Visible = true;
			}
		}

		private void BtnCancel_Click(object sender, ImageClickEventArgs e)
		{
			Response.Redirect(GroupSetList.URL());
		}

		private void BtnEditGroupSetDetails_Click(object sender, ImageClickEventArgs e)
		{
			Response.Redirect(AddCategory.URL(GroupSetId));
		}


		#region Private methods

		private bool IsAdd()
		{
			// This overwrites the ViewState entry from the query string on every call, and
			// SetTextInPage calls it on each load.
			ViewState["GroupSetId"]  = Request.QueryString["GroupSetId"] ;						// New GroupSetId
			return IsNull(ViewState["GroupSetId"]);
		}

		private void AddPopulatePage()
		{
			//GroupSet is empty and Cross References Empty
			//Just Populate the Text field with blank values.
			//simply dont populate anything.
		}

		private void EditPopulatePage()
		{
			string groupSetId	= Convert.ToString(ViewState["GroupSetId"]);

			// fetching details from GroupSetId and binding it as a DomainObject
			GroupSet groupSet = GroupSetRepository.FindById(groupSetId);
			if(IsNull(groupSet) )
			{
				Response.Redirect(GroupSetList.URL());
				return;
			}		

			SetDataFromGroupSet(groupSet);
		}
		
		private void SetDataFromGroupSet(GroupSet groupSet)
		{
			BindGroupsToListBox(groupSet.Groups);
		}

		private void GetAccessibleGroups()
		{
			groupsAccessible.Clear();
			PermissionTypeGroupAssociation [] groupAssociations = PermissionTypeGroupAssociationRepository.FindByUserId(GetIdFromUserName());

			foreach(PermissionTypeGroupAssociation groupAssociation in groupAssociations)
			{
				//Added condition same group set is not checked repeatedly WTO-2181

				if(groupAssociation.GroupSetId.ToLower().Equals(GroupSetId.ToLower()) && (!groupsAccessible.Contains(groupAssociation.GroupId)) && groupAssociation.ViewPermission && !(groupAssociation.GroupId.Equals(String.Empty)))
				{
					groupsAccessible.Add(groupAssociation.GroupId, groupAssociation);
					if(!(groupAssociation.GroupId.Equals(String.Empty)))
					{
						HasSomeGroups = true;
					}
				}
			}
		}


		/// <summary>
		/// This only disables buttons. It never re-enables one that was disabled earlier.
		/// </summary>
		private void SetButtonVisibilityWihRespectToPermissions()
		{
			//Call to set the visibility of the 3 buttons Edit Group, Delete Group and Add Group With respect to the permissions
			if(!AddGroupPermission)
			{
				BtnAddGroup.Enabled = false;
			}
			if(!EditGroupPermission)
			{
				BtnEditGroup.Enabled = false;
			}
			if(!DeleteGroupPermission)
			{
				BtnDeleteGroup.Enabled = false;
			}
		}

		private void EditGroup(string groupId)
		{
			GlobalizationHelper globalizationHelper = GetGlobalizationHelper();

			if(HasEditPermission(groupId))
			{
				Response.Redirect(AddGroup.URL(GroupSetId, groupId));
			}
			else
			{
				// When the user does not have the edit permission for the corresponding groupId
				MsgError.Text		= globalizationHelper.GetValidationString("GroupEditPermissionDenied");
				MsgError.Visible	= true;
			}
		}
		
		/// <summary>
		/// A group that no longer exists redirects before the lookup. A group missing from
		/// groupsAccessible yields false.
		/// </summary>
		private bool HasEditPermission(string groupId)
		{
			// The user must have enough privileges to perfrom edit the corresponding Group
			CheckRecordExists(groupId);
			
			bool showDialog = false;
			
			foreach(PermissionTypeGroupAssociation permissionAssociation in groupsAccessible.Values)
			{
				// Group ids are compared case-insensitively.
				if(permissionAssociation.GroupId.ToLower().Equals(groupId.ToLower()))
				{
					showDialog = permissionAssociation.EditPermission;
					break;
				}
			}
			return showDialog;
		}

		private bool HasDeletePermission(string groupId)
		{
			// The user must have enough privileges to perfrom Delete the corresponding Group WTO-1283
			
			CheckRecordExists(groupId);
			bool showDialog = false;
			
			foreach(PermissionTypeGroupAssociation permissionAssociation in groupsAccessible.Values)
			{
				if(permissionAssociation.GroupId.ToLower().Equals(groupId.ToLower()))
				{
					showDialog = permissionAssociation.DeletePermission;
					break;
				}
			}
			return showDialog;
		}

		private void CheckRecordExists(string id)
		{
			// If the corresponding Group does not exist, the page is reloaded with an error flag
			Group group = GroupRepository.FindById(id);
			
			if (group == null)
			{
				Session["IsError"]		=	true;
				// Reloads this page for the same group set with the error flag set in Session.
				Response.Redirect(URL(Request.QueryString["GroupSetId"].ToString()));
			}
		}


		private void DeleteGroup(string groupId)
		{
			GlobalizationHelper globalizationHelper = GetGlobalizationHelper();

			if( HasDeletePermission(groupId) )
			{
				// The group is removed from the in-memory set and the whole set is saved.
				GroupSet groupSet = GroupSetRepository.FindById(GroupSetId);

				// I have to remove this Group first from the Collection of Groups in this GroupSet.
				// The parameter passed should be any element but the identity should be the same as the one in the Group Collection.

				foreach(Group group in groupSet.Groups)
				{
					// Only the first group whose identity matches, ignoring case, is removed.
					if(group.Identity.ToString().ToLower().Equals(groupId.ToLower()))
					{
						groupSet.RemoveGroup(group);
						break;
					}
				}

				ValidationResult result = GroupSetRepository.SaveGroupSet(groupSet, GetIdFromUserName());
				if(result.IsNotValid)
				{
					MsgError.Text = result.AllMessagesAsString("\n");
					MsgError.Visible = true;
					// When the save is rejected, reload the set so the list shows what is actually
					// stored.
					groupSet = GroupSetRepository.FindById(GroupSetId);
				} 
				//WTO2089
				if(groupSet.Groups.Length == 0)
				{
					this.BtnDeleteGroup.Enabled = false;
					this.BtnEditGroup.Enabled = false;
				}

				BindGroupsToListBox(groupSet.Groups);
			}
			else
			{
				//When the User does not have permission to perform delete operations on the chosen Group
				MsgError.Text		= globalizationHelper.GetValidationString("GroupDeletePermissionDenied");
				MsgError.Visible	= true;
			}
		}

		private void BindGroupsToListBox(ArrayList groupsToBind)
		{
			// Sorting Code for the Groups WTO-926
			ArrayList groups = new ArrayList(groupsToBind);
			groups.Sort(new GroupSorter());

			this.LbxGroups.Items.Clear();
			foreach ( Group group in groups )
			{
				string groupIdString = group.Identity.ToString();
				// Only groups the user can view are listed.
				if( groupsAccessible.ContainsKey( groupIdString ) )
				{
					ListItem listItem	= new ListItem();
					listItem.Text		= group.Name;
					if (!group.Enabled)
						listItem.Text	+= DisabledText;

					listItem.Selected	= false;
					listItem.Value		= groupIdString;
					LbxGroups.Items.Add				(listItem);
				}
			}
			//WTO2089
			if (LbxGroups.Items.Count > 0)
				LbxGroups.SelectedIndex = 0;
		}

		private void BindGroupsToListBox(Group[] groupsToBind)
		{
			BindGroupsToListBox(new ArrayList(groupsToBind));
		}

		public void Authenticate()
		{
			ArrayList forbiddenActions = GetForbiddenActions(Constants.ActionId.Groups);

			// Check whether a user is authorized to do the actions not permitted
			if (forbiddenActions.Contains(Constants.ActionItemId.View))	            //the user has no view permission for the entire page
				Response.Redirect(Forbidden.URL());
			
			if (forbiddenActions.Contains(Constants.ActionItemId.Add))	            //the user has no Add permission for the entire page
				AddGroupPermission = false;
			
			if (forbiddenActions.Contains(Constants.ActionItemId.Edit))	            //the user has no Edit permission for the entire page
				EditGroupPermission	 = false;

			if (forbiddenActions.Contains(Constants.ActionItemId.Delete))	            //the user has no Delete permission for the entire page
				DeleteGroupPermission = false;

			// View permission alone is not enough. The user also needs Add or Edit permission.
			if (!AddGroupPermission && !EditGroupPermission)
			{
				Response.Redirect(Forbidden.URL());
			}

			// Since the View Permission is true, the certain buttons on the page must be 
			// hidden or disabled based on other permissions

		}

		private void SetTextInPage()
		{
			GlobalizationHelper globalizationHelper = GetGlobalizationHelper();
			LblPageHeading.Text  = IsAdd() ? globalizationHelper.GetUIString("GroupSetAdd") : globalizationHelper.GetUIString("GroupSetEdit");
		}
		#endregion
	}
}
