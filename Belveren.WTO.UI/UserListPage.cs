namespace Belveren.WTO.UI
{
	using System;
	using System.Collections;
	using System.Text;
	using Belveren.WTO.UI.UserControls;
	using Belveren.WTO.UI.Help;
	using Belveren.WTO.Util;
	using Belveren.Platform.Web.Controls;
	using Belveren.Platform.Util;
	using Belveren.Platform.Util.Comparers;
	using Trace = System.Diagnostics.Trace;  // Because Db.Trace also exists

	/// <summary>
	/// This page lists all the users in rows along with UserName/FirstName/LastName.
	/// </summary>
	public class UserListPage : BasePage, IAuthenticate
	{
		#region Local variable declaration
        
		/// <summary>
		/// Gets the status for editButton function, which is used to assess the availability of edit Button
		///  based on user permission
		/// </summary>
		private bool editButtonStatus = true;
		
		/// <summary>
		/// Gets the status for deleteButton function,which is used to assess the availability of delete Button
		///  based on user permission
		/// </summary>
		private bool deleteButtonStatus = true;

		/// <summary>
		/// This object is used for storing the selected users for generating the reports
		/// </summary>
		private StringBuilder selectedUsers = new StringBuilder();

		/// <summary>
		/// Variable to check whether the user has DirectReportingEmployee permission
		/// </summary>
		private bool hasDirectReportingEmployees = false;
		#endregion

		#region Controls
		protected System.Web.UI.WebControls.Repeater userList;
		protected SortableColumnHeader FirstNameSort;
		protected SortableColumnHeader LastNameSort;
		protected SortableColumnHeader UserNameSort;
		protected SortableColumnHeader EmailSort;
		protected SortableColumnHeader EnabledSort;
		protected SortableColumnHeader EmployeeIdSort;
		protected RiButton addButton;
		protected System.Web.UI.WebControls.Panel scroller;
		protected MessageArea MsgError;
		protected System.Web.UI.WebControls.Label LblPageTitle;
		protected System.Web.UI.WebControls.Label LblMenu;
		protected Belveren.WTO.UI.UserControls.TopCap TopCap1;
		protected Belveren.WTO.UI.UserControls.BottomCap BottomCap1;
		protected System.Web.UI.WebControls.Label LblEnabled;
		protected System.Web.UI.WebControls.Panel PnlSupervisoryPanel;
		protected Belveren.WTO.UI.UserControls.FilterPanel filterPanel1;
		protected System.Web.UI.WebControls.Label LblNoData;
		protected System.Web.UI.HtmlControls.HtmlGenericControl DivUsers;
		protected System.Web.UI.HtmlControls.HtmlGenericControl DivNoUsers;
		protected Belveren.Platform.Web.Controls.RiButton BtnBulkAdd;
		private bool hasAllEmployees;
		protected System.Web.UI.WebControls.Literal LtPageTitle;
		protected Belveren.Platform.Web.Controls.RiButton BtnExport;
		protected ListPageIndex listIndex;
		#endregion 
		/// <summary> 
		/// Gets the URL of the UserListPage page.
		/// </summary>
		/// <returns>name of the URL of the UserListPage page.</returns>
		public static string URL() 
		{
			return "UserList.aspx";
		}

		private void Page_Load(object sender, System.EventArgs e)
		{
			// This runs first. It sets the edit and delete flags that item binding reads, and it
			// may redirect to the forbidden page before anything is bound.
			Authenticate();
			AddHTMLHeaders();
			// A root user has no supervisory filter. BindListingTable lists all employees except
			// root for them.
			if (IsRootUser())
			{
				PnlSupervisoryPanel.Visible = false;
			}
			else
			{
				hasAllEmployees = filterPanel1.HasAllEmployeesPermission;
				hasDirectReportingEmployees = filterPanel1.HasDirectReportingEmployee;
				if(hasAllEmployees || hasDirectReportingEmployees)
				{
					PnlSupervisoryPanel.Visible = true;
				}
				else
				{
					PnlSupervisoryPanel.Visible = false;
				}
				// Changed the Page_Load events for moving the filterPanel initializing from !IsPostback to outside to make it as final
				filterPanel1.InitializeUserControl(MsgError, "593B03E4-455A-4d80-BA42-959ACC4A988B");
				filterPanel1.DisplayApply = true;
				filterPanel1.DisplayListEmployee = true;
			}
			// Captions and sort defaults are set before the first bind. On postbacks, rebinding
			// happens only in event handlers.
			if (!IsPostBack)
			{
				SetTextInPage();
				BindListingTable();
			}
			ShowRecordNotFoundMessage("EntityEmployee", MsgError);

		}

		/// <summary>
		/// Method used for assigning Page2 for future use in BasePage.
		/// </summary>
		/// <returns></returns>
		public override HelpContext.Id HelpContext()
		{
			return Help.HelpContext.Id.UserList;
		}

		/// <summary>
		/// Initialize the UserList page.
		/// </summary>
		/// <param name="e">contains event data</param>
		protected override void OnInit(EventArgs e)
		{
			// Moved the Control_Click from InitializeComponent to Constructor to make use of the 
			//filterpanel control used in this page.
			WireupEvents();
			InitializeComponent();
			base.OnInit(e);
			filterPanel1.ApplyClickEvent += new ApplyClickDelegate(filterPanel1_ApplyClickEvent);
		}

		/// <summary>
		/// This method is called when user clicks on the apply button of filterpanel.
		/// </summary>
		private void filterPanel1_ApplyClickEvent()
		{
			// A new filter can shrink the result, so paging restarts at the first page.
			CurrentPage = 1;
			listIndex.ActivePage = CurrentPage;
			BindListingTable();
		}

				/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() 
		{
			userList.ItemDataBound += new System.Web.UI.WebControls.RepeaterItemEventHandler(userList_ItemDataBound);
			userList.ItemCommand += new System.Web.UI.WebControls.RepeaterCommandEventHandler(userList_ItemCommand);
			this.addButton.Click += new System.Web.UI.ImageClickEventHandler(this.Button1_Click);
			this.BtnBulkAdd.Click += new System.Web.UI.ImageClickEventHandler(this.BtnBulkAdd_Click);
			this.BtnExport.Click += new System.Web.UI.ImageClickEventHandler(this.BtnExport_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		private void WireupEvents()
		{
			listIndex.Click +=new ListPageIndex.ClickEventHandler(listIndex_Click);
			FirstNameSort.Click += new SortableColumnHeader.ClickEventHandler(this.FirstNameSort_Click);
			LastNameSort.Click += new SortableColumnHeader.ClickEventHandler(this.LastNameSort_Click);
            
			UserNameSort.Click += new SortableColumnHeader.ClickEventHandler(this.UserNameSort_Click);
			EmailSort.Click += new SortableColumnHeader.ClickEventHandler(this.EmailSort_Click);
			EmployeeIdSort.Click += new SortableColumnHeader.ClickEventHandler(this.EmployeeIdSort_Click);
			EnabledSort.Click += new SortableColumnHeader.ClickEventHandler(this.EnabledSort_Click);
		}

		

		private void userList_ItemCommand(object source, System.Web.UI.WebControls.RepeaterCommandEventArgs e)
		{
			System.Web.UI.Control control = (System.Web.UI.Control) e.CommandSource;
			// Commands from controls with any other ID are ignored.
			switch (control.ID) 
			{
				case "deleteButton":
					RiButton deleteButton = (RiButton) e.CommandSource;
					RemoveResource(deleteButton.DataItem);
					break;
				case "editButton":
					RiButton editButton = (RiButton) e.CommandSource;
					EditResource(editButton.DataItem);
					break;
			}

			System.Diagnostics.Trace.WriteLine(e);
		}

		public void FirstNameSort_Click(Object sender, EventArgs e) 
		{
			// A sort change rebinds but keeps the current page number.
			ToggleSortOrder(FirstNameSort, "FirstName");
			BindListingTable();
		}

		public void LastNameSort_Click(Object sender, EventArgs e) 
		{
			ToggleSortOrder(LastNameSort, "LastName");
			BindListingTable();
		}

		public void EmailSort_Click(Object sender, EventArgs e) 
		{
			ToggleSortOrder(EmailSort, "EmailID");
			BindListingTable();
		}
		
		public void UserNameSort_Click(Object sender, EventArgs e) 
		{
			ToggleSortOrder(UserNameSort, "UserName");
			BindListingTable();
		}

		public void EnabledSort_Click(Object sender, EventArgs e) 
		{
			ToggleSortOrder(EnabledSort, "Enabled");
			BindListingTable();
		}

		public void EmployeeIdSort_Click(Object sender, EventArgs e) 
		{
			ToggleSortOrder(EmployeeIdSort, "EmployeeId");
			BindListingTable();
		}
		
		/// <summary>
		/// Method to check for the page clicked
		/// </summary>
		/// <param name="sender">this parameter holds the current control</param>
		/// <param name="e">this parameter holds the source to identify from where it is triggered</param>
		public void listIndex_Click(Object sender, ListPageIndex.ListPageIndexEventArgs e)
		{
			CurrentPage = e.Page; 
			BindListingTable();
			System.Diagnostics.Trace.WriteLine(string.Format("Goto Page {0}", e.Page));
		}

		private void userList_ItemDataBound(Object sender, System.Web.UI.WebControls.RepeaterItemEventArgs e)
		{
			if (e.Item.ItemType == System.Web.UI.WebControls.ListItemType.Item || e.Item.ItemType == System.Web.UI.WebControls.ListItemType.AlternatingItem) 
			{
				Model.EmployeeDetails user = (Model.EmployeeDetails) e.Item.DataItem;
				RiButton editButton = (RiButton) e.Item.FindControl("editButton");
				RiButton deleteButton = (RiButton) e.Item.FindControl("deleteButton");
				// The user identity is carried on both buttons so ItemCommand knows which row was
				// clicked.
				editButton.DataItem = user.User.Identity.ToString();
				deleteButton.DataItem = user.User.Identity.ToString();
			
				editButton.Enabled = editButtonStatus; 
			
				///Calls IdFromUserName function to get the ID of the currently logged in user.
				///Checks if the userid of the logged in user is equal to the userid of the delete button of 
				///a particular row.
				///If TRUE, disables the delete button for that row.
				///If FALSE, sets the delete button to its previous state.
				///It does the above mentioned process only if the user has permission to delete employees.
				if(user.User.Identity.ToString().Equals(GetIdFromUserName()))
				{
					deleteButton.Enabled = false;
				}
				else
				{
					deleteButton.Enabled = deleteButtonStatus;
				}
			
				System.Web.UI.WebControls.HyperLink firstNameHyperlink = (System.Web.UI.WebControls.HyperLink) e.Item.FindControl("firstNameHyperlink");
				// Names are HTML-encoded so they display as text.
				firstNameHyperlink.Text = Server.HtmlEncode(user.FirstName);

				// Without edit permission, names are shown with no link target.
				if (editButtonStatus.Equals(false))
				{
					firstNameHyperlink.NavigateUrl = "";
				}
				else
				{
					firstNameHyperlink.NavigateUrl = UserPage.URL(user.User.Identity.ToString());
				}

				System.Web.UI.WebControls.HyperLink lastNameHyperlink = (System.Web.UI.WebControls.HyperLink) e.Item.FindControl("lastNameHyperlink");
				lastNameHyperlink.Text = Server.HtmlEncode(user.LastName);
				if (editButtonStatus.Equals(false))
				{
					lastNameHyperlink.NavigateUrl = "";
				}
				else
				{
					lastNameHyperlink.NavigateUrl = UserPage.URL(user.User.Identity.ToString());
				}
				
				System.Web.UI.WebControls.Label lblEnabled = (System.Web.UI.WebControls.Label) e.Item.FindControl("LblEnabled");
				if (user.Enabled.Equals(true))
					lblEnabled.Text = "Yes";
				else
					lblEnabled.Text = "No";
				System.Web.UI.WebControls.HyperLink emailHyperlink = (System.Web.UI.WebControls.HyperLink) e.Item.FindControl("emailHyperlink");
				emailHyperlink.Text = Server.HtmlEncode(user.EmailID);
				emailHyperlink.NavigateUrl = "mailto:" + user.EmailID;
			}
		}

		private int CurrentPage
		{
			get
			{
				// Pages are 1-based. With nothing stored, the first page is shown.
				if (this.ViewState["currentPage"] == null)
					return 1;
				else
					return (int) this.ViewState["currentPage"];
			}
			set
			{
				this.ViewState["currentPage"] = value;
			}
		}
		
		private void RemoveResource(string id) 
		{
			Model.User user = Persistence.UserRepository.FindById(id);
			if (user == null)
			{
				// The error flag is left in session, and the redirect ends the request before the
				// checks below.
				Session["IsError"] = true;
				Response.Redirect(URL());
			}

			Globalization.GlobalizationHelper globalizationHelper = GetGlobalizationHelper();
			
			/*
			 * If Login Userid is equal to selected userid, Then user cannot delete this user
			 */
			if(GetIdFromUserName().Equals(id))
			{
				MsgError.Text = globalizationHelper.GetValidationString("UserLoggedIn");
			}
			else
			{
				ValidationResult vr = Persistence.EmployeeRepository.RemoveUser(id);
				if (vr.IsValid) 
				{
					// On success the list page is reloaded rather than rebound in place.
					Response.Redirect(URL());
				}
				else
				{
					MsgError.Text = vr.AllMessagesAsString("<br>");
				}
			}
		}

		private void EditResource(string id) 
		{
			Response.Redirect(Belveren.WTO.UI.UserPage.URL(id));
		}

		/// <summary>
		/// Method added for getting employees data for generating the report based on the data in Dropdowns and Text Boxes.
		/// Checks for Selected User id's, LoginStatus, PermissionType and 
		/// does a Query to pull out the Data based on the parameters.
		/// </summary>
		/// <returns>returns Collection of EmployeeDetails</returns>
		private Model.EmployeeDetails[] GetReportData()
		{
			string users = "";
			/// Get SelectedUsers from filterpanel1 control.
			selectedUsers = filterPanel1.GetSelectedUsersForReports();
			string status = "";
			string permissionType = "";
			Model.EmployeeDetails[] ListEmployeeDatas = null;
			if (selectedUsers.Length > 0)
			{
				// The last two characters are trimmed and a single quote is prefixed. The
				// repository receives this text as it is.
				selectedUsers.Remove(selectedUsers.Length - 2, 2);
				users = "'" + selectedUsers.ToString();
				/// Get ListEmployeedLoginStatus from filterpanel1 control.
				status = filterPanel1.ListEmployeeLoginStatus;
				/// Get PermissionType from filterpanel1 control.
				permissionType = filterPanel1.PermissionType;
				ListEmployeeDatas = Belveren.WTO.Persistence.ReportRepository.GetEmployeeListDetails(users, status, permissionType);
			}
			else 
			{
				// No selection gives an empty array, not null, because BindListingTable reads its
				// Length.
				ArrayList array = new ArrayList();
				ListEmployeeDatas = (Model.EmployeeDetails[]) array.ToArray(typeof(Model.EmployeeDetails));
			}
			return ListEmployeeDatas;
		}

		/// <summary>
		/// Method for binding the Users data to GUI controls.
		/// </summary>
		private void BindListingTable()
		{
		    Model.EmployeeDetails[] userNames = null;
			// Made the toplevel bars to be visible irrespective of any data.
			TopCap1.Visible = true;
			BottomCap1.Visible = true;
			// For admin get the id's from Database by calling Login table and if the logged in user is not be an admin
			// Get the Id's of the Employees directly reporting to him and employee himself.

			if (IsRootUser())
			{
				userNames = Persistence.ReportRepository.GetAllEmployeeDetailsExceptRoot();
			}
			else
			{
				userNames = GetReportData();
			}
			PagingArrayList allUsers = new PagingArrayList(userNames);
			allUsers.PageSize = Convert.ToInt32(RecordsPerPage);
					
			SortPreferences sortPrefs = CurrentSortPreferences;
			PropertyComparerDirection direction = (sortPrefs.SortDirection.Equals("ASC")) ? (PropertyComparerDirection.Ascending) : (PropertyComparerDirection.Descending);
			// Rows are sorted by the property named in the sort column, e.g. "FirstName". Any
			// direction other than "ASC" sorts descending.
			allUsers.Sort(new ReflectingPropertyComparer(sortPrefs.SortColumn, direction));
			// Hide the pagination in those cases when we have clicked needful.
			if (allUsers.Count < RecordsPerPage)
				listIndex.Visible = false;
			else
				listIndex.Visible = true;

			userList.DataSource = allUsers.GetPage(CurrentPage);
			listIndex.DataSource = allUsers;

			// Display various parts of the layout only if there is at least one record.
			if (userNames.Length > 0) 
			{
				DivUsers.Visible = true;
				DivNoUsers.Visible = false;
			}
			else
			{
				DivNoUsers.Visible = true;
				DivUsers.Visible = false; 
			}
			userList.DataBind();
			listIndex.DataBind();
			
			// The headers are rebound so they reflect the current sort column and direction.
			FirstNameSort.DataBind();
			LastNameSort.DataBind();
			UserNameSort.DataBind();
			EmailSort.DataBind();
			EnabledSort.DataBind();
			EmployeeIdSort.DataBind();
		}
		
		private void Button1_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			Response.Redirect(UserPage.URL());
		}

		#region IAuthenticate Members

		public void Authenticate()
		{
			 ArrayList nonAccessibleActionsList = GetForbiddenActions(Constants.ActionId.EmployeeSecurity);
			if(nonAccessibleActionsList.Contains(Constants.ActionItemId.Edit))
			{
				editButtonStatus = false;
			}
            
			/// Check if Action is restricted : If yes disable the delete Button
			if(nonAccessibleActionsList.Contains(Constants.ActionItemId.Delete))
			{
				deleteButtonStatus = false;
			}

			/// Check if Action is restricted : If yes disable the Add Button
			if(nonAccessibleActionsList.Contains(Constants.ActionItemId.Add))
			{
				addButton.Enabled = false;
			}
			
			///  Check if Action is restricted : If yes disable the Export Button
			if(!(nonAccessibleActionsList.Contains(Constants.ActionItemId.View)))
			{
				// Export ends up enabled when View is allowed or when both Add and Edit are
				// allowed. The block below can turn it on again.
				BtnExport.Enabled = true;
			}
			else
			{
				BtnExport.Enabled = false;
			}
                        
			///  Check if actions Add, Edit is allowed : Then only BulkAdd should be Available 
			if(!(nonAccessibleActionsList.Contains(Constants.ActionItemId.Add)) &&
				!(nonAccessibleActionsList.Contains(Constants.ActionItemId.Edit)))
			{
				BtnBulkAdd.Enabled = true;
				BtnExport.Enabled = true;
			}
			else
			{
				BtnBulkAdd.Enabled = false;
			}

            /// If action forbidden, redirect to "forbidden" page.
			if(nonAccessibleActionsList.Contains(Constants.ActionItemId.View))
			{
				Response.Redirect(Forbidden.URL());
			}
		}
		
	
		
		#endregion
		
		/// <summary>
		/// Contains logic that defines various captions and other UI strings in the current language.
		/// </summary>
		private void SetTextInPage()
		{
			Globalization.GlobalizationHelper globalizationHelper = GetGlobalizationHelper();

			LblMenu.Text = globalizationHelper.GetUIString("SubTitleMenu");
			TopCap1.Title = globalizationHelper.GetUIString("TitleListEmployees");
			LblNoData.Text = "<br>" + globalizationHelper.GetUIString("LabelNoData") + "<br><br>";

			if (!IsPostBack) 
			{
				// The sort defaults and the sortable column list are set only on the first
				// request.
				DefaultSortColumn = "FirstName";
				DefaultSortColumnId = "FirstNameSort";
				CallingPageId = "593B03E4-455A-4d80-BA42-959ACC4A988B";
				ArrayList arrayList = new ArrayList();
				arrayList.Add("FirstNameSort");
				arrayList.Add("LastNameSort");
				arrayList.Add("UserNameSort");
				arrayList.Add("EmailSort");
                arrayList.Add("EnabledSort");
				arrayList.Add("EmployeeIdSort");
				SortColumnList = arrayList;
			}
		}

		/// <summary>
		/// This method helps the user to go to Data Import Page.
		/// </summary>
		/// <param name="sender">this parameter holds the current control</param>
		/// <param name="e">this parameter holds the source to identufy from where it is triggered</param>
		private void BtnBulkAdd_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
            Response.Redirect(DataImport.URL());
		}

		/// <summary>
		/// This method helps the user to go to Data Export Page.
		/// </summary>
		/// <param name="sender">this parameter holds the current control</param>
		/// <param name="e">this parameter holds the source to identufy from where it is triggered</param>
		private void BtnExport_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			/// Sets the session variable "ExportType" to zero,which is used as an indicator for exporting users.
			this.Session["ExportType"] = Constants.ImportExportType.EXPORTUSERS;
            Response.Redirect(DataExport.URL());
		}
	}
}
