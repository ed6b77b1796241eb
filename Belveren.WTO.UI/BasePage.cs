namespace Belveren.WTO.UI
{
	using System;
	using System.Data;
	using System.Text;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Configuration;
	using System.Collections;
	using System.Web.Security;

	using Belveren.WTO.Globalization;
	using Belveren.WTO.Util;
	using Belveren.WTO.UI.Helper;
	using Belveren.WTO.Security;
	using Belveren.WTO.Model;
	using Belveren.WTO.Persistence;
	using Belveren.WTO.UI.Help;
	using Belveren.WTO.UI.UserControls;
	
	using Belveren.Platform.Util;
	using Belveren.Platform.Model;
	using System.Web.Configuration;
	using Action = Belveren.WTO.Security.Action;
	
	/// <summary>
	///		Summary description for BasePage.
	/// </summary>
	public class BasePage : System.Web.UI.Page
	{
		protected const string CSV_EXTENSION = ".csv";
		protected const string DASH_LINE = "----------------";
		protected const string MORE_OPTION = "More...";
		protected const int DAYS_FOR_PERIOD = 5;
		/// <summary>
		/// Holds a double quote, the field quote that ReturnCSVFormatedString wraps around a value
		/// and doubles inside it.
		/// </summary>
		protected const char COMMA_SEPERATOR = '"';
		protected const string DATA_EXPORT_FOLDER = "DataExport";

		protected DateTime timeSheetDate;
		protected ArrayList allExceptionTypes = null;
		protected Constants.TimesheetStatus timesheetStatus;
		protected string userId = string.Empty;
		protected string employeeId = string.Empty;
		/// <summary>
		/// -1 means not loaded yet. The value is kept for this page instance only.
		/// </summary>
		private double hoursPerDay = -1;

		public BasePage()
		{
		}

		/// <summary>
		/// Handle the Page_Load event.  Perform loading of controls and other
		/// basic functionality.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Registered on every request, postbacks included, so the client timer starts again
			// with each page.
			RegisterAutoLogoutScript();
			//Load event is been called twice, the below condition checks if the page is post back or not
			if(!this.IsPostBack)
				ChangePageTitle();

			ReomoveHolidayCalendarObjectFromSession();

			Response.Cache.SetCacheability(HttpCacheability.Server);
			//Spira Bug 9900 - Error caching ViewState on certain pages
			//the below line will force the vewstate to get loaded for each page press
			this.ViewState["currentPage"] = null;
		}

		private void Page_Error(object sender, EventArgs e)
		{
			Exception err = Server.GetLastError();

			// Kept in Session for the FatalError page. The redirect passes the referring path when
			// there is one.
			Session[FatalError.LAST_ERROR_KEY] = err;
			BelverenLogger.Error(sender, err.Message, err);
			Response.Redirect(Request.UrlReferrer != null ? FatalError.URL(Request.UrlReferrer.AbsolutePath) : FatalError.URL());
		}

		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// Comes after InitializeComponent, so BasePage_Init is already subscribed when
			// base.OnInit raises Init, and SetSessionCookie runs for every page.
			base.OnInit(e);

			// Pages are matched by substring in the whole lowercased URL, query string included.
			string url = this.Page.Request.Url.ToString().ToLower() ;

			// NavigationData and RefreshFlag survive only on the AddTimeOff and PrintPage pages.
			if( url.IndexOf(AddTimeOff.URL().ToLower()) < 0 && url.IndexOf(PrintPage.URL().ToLower()) < 0) 
			{
				Session.Remove("NavigationData");
				Session.Remove("RefreshFlag");
			}

			// The time-off records being edited live only on UserPage and its
			// AssignEmployeeTimeOffType window. Opening any other page drops them.
			if(url.IndexOf(UserPage.URL().ToLower()) < 0 && url.IndexOf(AssignEmployeeTimeOffType.URL().ToLower()) < 0 && Session["EmployeeTOTs"] != null)
				Session.Remove("EmployeeTOTs");
		}
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
			this.Error += new System.EventHandler(Page_Error);
			this.Init += new EventHandler( BasePage_Init ); 
		}

		private void BasePage_Init(object sender, EventArgs e)
		{
			SetSessionCookie();
		}
		
		private void ReomoveHolidayCalendarObjectFromSession()
		{
			//Removal of holidaycalendar object from session is being done here 
			//since the page is being called from UCAddHoliday,UCHolidayCalendar & UCHolidays.
			string url = this.Page.Request.Url.ToString() ;
			// The holiday calendar stays in Session only on the three holiday pages.
			if((url.ToLower().IndexOf(AddHoliday.URL().ToLower()) < 0) && 
				(url.ToLower().IndexOf(HolidayCalendarPage.URL().ToLower()) < 0) && 
				(url.ToLower().IndexOf(Holidays.URL().ToLower()) < 0)&&
                (Session["holidaycalendar"] != null))
			{
				Session.Remove("holidaycalendar") ;
			}
		}
		/// <summary>
		/// During the postback refresh the page and its controls depends upon the selections made by the 
		/// Kiosk User from his/her previous submission
		/// </summary>
		public virtual void PopulatePage()
		{
		}
		
		#region Methods to get Loggedin User

		/// <summary>
		/// Returns the logged in employee
		/// </summary>
		/// <returns></returns>
		internal Employee CurrentEmployee()
		{
			// Uses the cached UserId and fills it from the login name on first use.
			string userId=string.Empty;
			if(Session["UserId"]==null)
			{
				userId = GetIdFromUserName();
			}
			else
			{
				userId = Convert.ToString( Session["UserId"]);
			}
			Employee employee = EmployeeRepository.FindByUserId(userId);
			return employee;
		}

		// This method is for internal use
		// For external use use the userId local variable.
		/// <summary>
		/// Gets the user identity from the user name
		/// </summary>
		/// <returns></returns>
		internal string GetIdFromUserName()
		{
			// Looked up once per session, after which calls read Session.
			if(Session["UserId"]==null)
			{
				User logonUser = UserRepository.FindByUserName(WTOUtility.GetUserNameWithoutDomain(User.Identity.Name));
				Session["UserId"]=logonUser.Identity.ToString() ;
			}	
			return Convert.ToString( Session["UserId"]);
		}
		
		/// <summary>
		/// Gets the User Identity from User Name
		/// </summary>
		/// <param name="userName"></param>
		/// <returns></returns>
		internal string GetIdFromUserName(string userName)
		{
			string userId = string.Empty ;
			User logonUser = UserRepository.FindByUserName(userName);
			userId = logonUser.Identity.ToString() ;
			return userId ;
		}

		/// <summary>
		/// Returns PermissionTypeId for the Look in Scope filter
		/// </summary>
		/// <returns></returns>
		internal string GetPermissionFromUserId()
		{
			// Cached for the session from the first of the user's permission type associations. An
			// empty array throws at the index.
			if(Session["PermissionTypeId"]==null)
			{
				UserPermissionTypeAssociation[ ] usertypeArray = UserPermissionTypeAssociationRepository.FindByUserId(GetIdFromUserName(WTOUtility.GetUserNameWithoutDomain(User.Identity.Name)));
				Session["PermissionTypeId"]=usertypeArray[0].PermissionTypeId.ToString();
			}	
			return Convert.ToString( Session["PermissionTypeId"]);
		}

		/// <summary>
		/// Gets the employee identity from the user name	
		/// </summary>
		/// <returns></returns>
		internal string GetEmployeeIdFromUserName()
		{
			if(Session["EmployeeId"]==null)
			{
				Employee logonEmployee = EmployeeRepository.FindByUserName(WTOUtility.GetUserNameWithoutDomain(User.Identity.Name));
				Session["EmployeeId"]=logonEmployee.Identity.ToString() ;
			}	
			return Convert.ToString( Session["EmployeeId"] );
		}
		
		/// <summary>
		/// Gets the employee id from user name
		/// </summary>
		/// <param name="userName"></param>
		/// <returns></returns>
		internal string GetEmployeeIdFromUserName(string userName)
		{
			string employeeId = string.Empty ;
			Employee logonUser = EmployeeRepository.FindByUserName(userName);
			employeeId = logonUser.Identity.ToString() ;
			return employeeId ;
		}

		#endregion Methods to get Loggedin User

		#region helper functions to return boolean values
		
		protected bool IsRowAnItem(RepeaterItemEventArgs e) 
		{
			return e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem;
		}

		protected bool IsRowAnItem(DataGridItemEventArgs e) 
		{
			return e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem;
		}
		
		protected bool IsRowAnItem(DataGridItem e) 
		{
			return e.ItemType == ListItemType.Item || e.ItemType == ListItemType.AlternatingItem;
		}

		protected bool IsRowAnItem(DataGridCommandEventArgs e) 
		{
			return e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem;
		}

		protected bool IsRowAnItem(RepeaterItem e) 
		{
			return e.ItemType == ListItemType.Item || e.ItemType == ListItemType.AlternatingItem;
		}

		protected bool IsRowIsHeader(RepeaterItem e) 
		{
			return e.ItemType == ListItemType.Header;
		}

		protected bool IsRowIsHeader(DataGridItem e) 
		{
			return e.ItemType == ListItemType.Header;
		}

		protected bool IsNull(object obj) 
		{
			return null == obj;
		}

		protected bool IsEmptyString(string strValue)
		{
			return IsNull(strValue) || string.Empty == strValue;
		}
		
		protected bool IsNullOrEmptyString(object obj) 
		{
			// obj must be null or a string; any other type throws InvalidCastException at the
			// cast.
			return IsNull(obj) || IsEmptyString ((string )obj);
		}

		/// <summary>
		/// Checks if the row/cell is not null and not empty string.
		/// Is equivalent to !IsNullOrEmptyString
		/// </summary>
		/// <param name="id">id value that should be checked</param>
		/// <returns></returns>
		protected bool Selected(string id) 
		{
			return (id != null && string.Empty != id); 
		}

		protected string GetStringFromBool(bool status)
		{
			// Returns fixed English text, not a resource string.
			if(status.ToString().ToLower().Equals("true"))
			{
				return "Yes";
			}
			return "No";
		}

		protected bool IsEmpty(string obj) 
		{
			return string.Empty == obj;
		}

		#endregion

		/// <summary>
		/// For all Employees in the system
		/// </summary>
		public DataView GetEmployeesWithDisplayName()
		{
			//get all the employees in the system
			Employee[] allEmployees=EmployeeRepository.FindAll();

			DataView dView=GetEmployeesWithDisplayName(allEmployees);

			return dView;
		}


		/// <summary>
		/// Add the "(Disabled)" text for Employees in the given list and return as a DataView
		/// </summary>
		public DataView GetEmployeesWithDisplayName(Employee[] allEmployees)
		{
			//create a DataTable from the allEmployees list
			DataTable dtUserList=DataTableFromModel.CreateDataTableForModel(allEmployees);
			
			//Add an extra field to Note the Employee names are Updated
			dtUserList.Columns.Add(new DataColumn("Updated"));

			string disableString;
			DataRow[ ] dr;

			foreach(DataRow drow in dtUserList.Rows)
			{

				// Single quotes are doubled for the filter expression, so a name with an
				// apostrophe still matches.
				dr=dtUserList.Select("EmployeeFullName = '"+ drow["EmployeeFullName"].ToString().Replace("'","''") + "'");

				// Only names shared by more than one row change. A unique name stays as it is and
				// gets no disabled text.
				if(dr.Length>1)
				{
					foreach(DataRow linedr in dr)
					{
						disableString="";

						//concatenate the username and "({Disabled}) in case of duplicate ones only
						if(!Convert.ToBoolean(linedr["Enabled"]))
						{
							disableString=DisabledText;
						}
						// Updated marks a changed row so each row changes once. A later row of the
						// group then matches only its new name, finds itself alone and is skipped.
						if(linedr["Updated"].Equals(System.DBNull.Value))
						{
							linedr.BeginEdit();
							// Users u1 (enabled) and u2 (disabled), both named "X Y", become "X Y
							// (u1) " and "X Y (u2) " followed by DisabledText.
							linedr["EmployeeFullName"]=linedr["EmployeeFullName"].ToString()+" ("+linedr["UserName"].ToString()+") " + disableString;
							linedr["Updated"]="1";
							linedr.EndEdit();
						}
					}
				}

			}

			return dtUserList.DefaultView;
		}

		/// <summary>
		/// Add the "(Disabled)" text for Employees in the given list and 
		///  return a sorted list containing
		///	 - Login Name and Concatenated Employee Full Name
		/// </summary>
		public SortedList GetEmployeeDisplayNames(Employee[] allEmployees)
		{
			return GetEmployeeDisplayNames(new ArrayList(allEmployees));
		}
        

        /// <summary>
		/// Add the "(Disabled)" text for Employees in the given list and 
		///  return a sorted list containing
		///	 - Login Name and Concatenated Employee Full Name
		/// </summary>
		public SortedList GetEmployeeDisplayNames(ArrayList allEmployees)
		{
            SortedList list = new SortedList(new StringSorter());

            foreach(Employee eeImp in allEmployees)
			{
				// One entry per user name; a later employee with the same user name is dropped.
				if(!list.ContainsKey(eeImp.User.UserName))
                    list.Add(eeImp.User.UserName,eeImp.User.EmployeeNameFormatted); 
            }

            bool isDuplicateKeyExists=false;
            int duplicateKeyIndex=0;
            string duplicateKeyByIndex=string.Empty;
            ArrayList duplicateKeyIndexes = new ArrayList();

            // Indexes are gathered first and values are changed after the loop, because changing a
            // SortedList value while enumerating its keys makes the enumerator throw.
            foreach(string k in list.Keys)
            {
                duplicateKeyIndex=list.IndexOfKey(k);
                duplicateKeyByIndex=list.GetByIndex(duplicateKeyIndex).ToString();
                isDuplicateKeyExists=false;

                for(int i=duplicateKeyIndex+1; i<list.Keys.Count; i++)
                {
                    string nextKeyByIndex=list.GetByIndex(i).ToString(); 

                    // Names that differ only in case count as duplicates.
                    if(duplicateKeyByIndex.ToLower().Equals(nextKeyByIndex.ToLower()))
                    {
                        isDuplicateKeyExists=true;
                        if(!duplicateKeyIndexes.Contains(i))
                            duplicateKeyIndexes.Add(i);
                    }
                }
                if(isDuplicateKeyExists && !duplicateKeyIndexes.Contains(duplicateKeyIndex))
                    duplicateKeyIndexes.Add(duplicateKeyIndex);
               

            }

            foreach(int i in duplicateKeyIndexes) 
            { 
                    // "Y, X" of both u1 and u2 becomes "Y, X (u1)" and "Y, X (u2)".
                    list[list.GetKey(i)] =  list.GetByIndex(i).ToString() + " (" + list.GetKey(i).ToString() + ")";
            }

            //append to the list of display names
            SortedList displayNames = this.DisplayNames;

            foreach(string k in list.Keys)
            {
                // Existing entries win: a user name already in ViewState keeps its display name.
                if (!displayNames.ContainsKey(k))
                    displayNames.Add(k,list[k]);
            }

            // DisplayNames returns a new list when ViewState has none, so the list is written back
            // to keep the additions.
            this.ViewState["allDisplayNames"] = displayNames;

			return list;
		}

		/// <summary>
		/// Returns the display name for a given username.
		/// First, list already loaded is checked, if not, the DB is hit.
		/// </summary>
		/// <param name="userName">Username of the user</param>
		/// <returns>Display name for the user</returns>
		public string GetDisplayName(string userName)
		{
			//rather than hitting the db every time, search in the 'cache'
			SortedList allNames = this.DisplayNames;
            if (allNames.ContainsKey(userName))
                return allNames[userName].ToString();

			User user = UserRepository.FindByUserName(userName);
			if(null != user)
			{
				//first try to find the one with the same Employee Name
				//(the names that contain the last name and first name)
				//Append to get the uniqueness
				string duplicateUserName = string.Empty;

				foreach(string key in allNames.Keys)
				{
					string displayName = allNames[key].ToString();
					// A case-insensitive substring match: an existing "Y, X" matches a new "Y, X",
					// and so does any longer name that contains it.
					if (displayName.ToLower().IndexOf(user.EmployeeNameFormatted.ToLower()) >= 0)
					{
						duplicateUserName = key;
						break;
					}
				}

				if (string.Empty == duplicateUserName)
				{
                    allNames.Add(user.UserName, user.EmployeeNameFormatted);
				}
				else
				{
                    string duplicateDsplayName = allNames[duplicateUserName].ToString();
	                // When the match already carries its user name, only the new user is added,
	                // without one.
	                if (duplicateDsplayName.IndexOf(duplicateUserName) < 0)
                    {
		                allNames[duplicateUserName] = allNames[duplicateUserName].ToString() + " (" + duplicateUserName + ")";
                        allNames.Add(user.UserName,user.EmployeeNameFormatted + " (" + user.UserName + ")");
                    }
                    else
                    {
                        allNames.Add(user.UserName, user.EmployeeNameFormatted);
                    }

				}

				this.ViewState["allDisplayNames"] = allNames;
				return allNames[userName].ToString();
			}

			// An unknown user name gives an empty string and is not cached, so each call asks the
			// repository again.
			return string.Empty;
		}

		/// <summary>
		/// Stores a sorted list containing Login Names and their corresponding Employee Names
		/// in a ViewState variable - 'allDisplayNames'
		/// </summary>
		public SortedList DisplayNames
		{
			get
			{
				//has been loaded already?
				SortedList loadedList = (SortedList) this.ViewState["allDisplayNames"];

				// The new list is not stored here. Callers that add to it must assign it back.
				if (null == loadedList)
				{
					loadedList = new SortedList();
				}

				return loadedList;
			}
			set
			{
				this.ViewState["allDisplayNames"] = value;
			}
		}

		#region Roles/Access Methods	

		protected ArrayList GetForbiddenActions(Constants.ActionId actionPage)
		{
			Constants.ActionId[] actionsPage = new Constants.ActionId[]{actionPage};	//actions tagged to this page, userrole should have atleast one of these			
			return GetForbiddenActions(actionsPage);
		}

		/// <summary>
		/// Returns a list of actions that a user with the given roles can perform
		/// </summary>
		/// <returns></returns>
		protected Actions GetActions()
		{
			Actions actionsUser = null;

			// Holds the user's permissions separated by '|'. A missing entry throws at ToString.
			string strPermissions = Session["Permissions"].ToString();
			ArrayList permissionArray = new ArrayList(strPermissions.Split('|'));
			ArrayList actionArray = new ArrayList();
			foreach(string permission in permissionArray)
			{
				actionArray.Add(Action.MapActionString(permission));
			} 
			actionsUser =  new Actions((Action[])actionArray.ToArray(typeof(Action)));

			return actionsUser;
		}

		/// <summary>
		/// Returns a collection of actions which a user is entitled to perform, on a page
		/// Given the userActions and pageActions, this method determines
		///  1. Actions on a page for which the user has NO ACCESS
		///  2. For the rest, the actions the user is allowed to perform
		/// </summary>
		/// <param name="pageActions">A collection of actions the user wants to perform</param>
		/// <param name="allUserActions">All the actions the user is entitled to perform in the system</param>
		/// <returns>A collection of actions the user is entitled to perform on a page</returns>
		public Actions AllowedActions(Actions pageActions, Actions allUserActions)
		{
			Actions allowedActions = new Actions();

			foreach(Action a in pageActions)
			{
				// User has access to the action(s))
				if(allUserActions.Contains(a))
				{
					allowedActions.Add(a);
				}
			}
			return allowedActions;
		}
        
		/// <summary>
		/// Looks at the page type and the roles of the user to return a list of actions not allowed on this page for the user
		/// </summary>
		/// <param name="actionsPage">The actions defined for the page type</param>
		/// <returns>The list of actions not allowed for the user</returns>
		protected ArrayList GetForbiddenActions(Constants.ActionId[] actionsPage)
		{
			//get all the actions the user can perform
			Actions actionsUser = GetActions();
			Actions actionsPageUser = null;
			Actions actionsPageAllowed = null;
			bool requestIsOk = false;			// Test on actions.

			// Stops at the first page action id the user holds. The forbidden list comes from that
			// id alone.
			foreach (Constants.ActionId action in actionsPage)
			{
				actionsPageUser = new Actions(Action.GetActionsById(action));
				if (actionsPageUser.IsInAnyOfTheseRoles(actionsUser))
				{
					requestIsOk = true;
					break;
				}
			}
			ArrayList forbiddenActions = new ArrayList();

			if (! requestIsOk)
			{
                // Response.Redirect ends the request here, so a user without access never gets the
                // empty list back.
                Response.Redirect(Forbidden.URL());
			}
			else
			{
				//find out the actions allowed on this page for this user
				actionsPageAllowed = AllowedActions(actionsPageUser,actionsUser);

				ArrayList pageActionAllowedItemIds = new ArrayList();
				foreach (Action name in actionsPageAllowed)
				{
					pageActionAllowedItemIds.Add(name);
				}
				foreach(Action name in actionsPageUser)
				{
					if (! pageActionAllowedItemIds.Contains(name))
					{
						// Holds item ids, which callers test with Contains on an ActionItemId.
						forbiddenActions.Add(name.ItemId);
					}
				}				
			}

			return forbiddenActions;
		}

		/// <summary>
		/// Looks at the page type and the roles of the user to return a list of actions not allowed on this page for the user
		/// </summary>
		/// <param name="actionPage">The action defined for the page type</param>
		/// <returns>The list of actions not allowed for the user</returns>
		protected ArrayList GetPageForbiddenActions(Constants.ActionId actionPage)
		{
			//get all the actions the user can perform
			Actions actionsUser = GetActions();
			Actions actionsPageUser = null;
			Actions actionsPageAllowed = null;

			// Works like GetForbiddenActions without the access check. A user with none of the
			// actions gets every item id back and stays on the page.
			actionsPageUser = new Actions(Action.GetActionsById(actionPage));
			ArrayList forbiddenActions = new ArrayList();

				//find out the actions allowed on this page for this user
				actionsPageAllowed = AllowedActions(actionsPageUser,actionsUser);

				ArrayList pageActionAllowedItemIds = new ArrayList();
				foreach (Action name in actionsPageAllowed)
				{
					pageActionAllowedItemIds.Add(name);
				}
				foreach(Action name in actionsPageUser)
				{
					if (! pageActionAllowedItemIds.Contains(name))
					{
						forbiddenActions.Add(name.ItemId);
					}
				}				

			return forbiddenActions;
		}


		/// <summary>
		/// Returns true if the user has action to perform Request TOT
		/// </summary>
		public bool HasRequestAction()
		{
			return this.IsHavingAction(Constants.ActionId.RequestTOTAssignedByOthers);
		}

		/// <summary>
		/// Returns true if the user has action to perform HasAllEmployeesPermission
		/// </summary>
		public bool HasAllEmployeesPermission()
		{
			string userId=GetEmployeeIdFromUserName();

			Actions userActions=GetActions();

            bool has = userActions.Contains(Action.GetAction(Constants.ActionId.ApproveAssignedTimeOffEntriesByOthers, Constants.ActionItemId.LookInScope_AllEmployees));
            return has;
		}

		/// <summary>
		/// Returns true if the user has action to Approve
		/// </summary>
		public bool HasApproveAction()
		{
			return this.IsHavingAction(Constants.ActionId.ApproveAssignedTimeOffEntriesByOthers);	
		}

        public bool IsHavingAction(Constants.ActionId timeOffAction)
        {
            //get all the actions of the user
            Actions actionsUser=GetActions();

            Actions approveActions=new Actions(Action.GetActionsById(timeOffAction));

            return approveActions.IsInAnyOfTheseRoles(actionsUser);

        }

		#endregion

		#region Export to Csv

		public void SaveCSVFile(string filePath, string reportName)
		{
			System.IO.StreamReader fileReader = new System.IO.StreamReader(filePath);
			Response.Clear();
			Response.ContentType = "application/csv";
			Response.AddHeader("Content-Disposition", "attachment;filename=" + reportName + CSV_EXTENSION);
			Response.Cache.SetCacheability(HttpCacheability.Private);
			Response.Write(fileReader.ReadToEnd());
			// Closed before the delete, since an open reader keeps the file in use.
			fileReader.Close();
			try
			{
				// A failed delete leaves the file on disk and the download still goes out.
				System.IO.File.Delete(filePath);
			}
			catch{}
			// Ends the request so that nothing of the page is written after the file.
			Response.End();
		}

		/// <summary>
		/// Works like SaveCSVFile but keeps the file on disk.
		/// </summary>
		public void SaveCSVFileForExport(string filePath, string reportName)
		{
			System.IO.StreamReader fileReader = new System.IO.StreamReader(filePath);
			Response.Clear();
			Response.ContentType = "application/csv";
			Response.AddHeader("Content-Disposition", "attachment;filename=" + reportName + CSV_EXTENSION);
			Response.Cache.SetCacheability(HttpCacheability.Private);
			Response.Write(fileReader.ReadToEnd());
			fileReader.Close();
			Response.End();
		}
		protected string DeleteConfirmationMessage(String itemType)
		{
			GlobalizationHelper gHelper = GetGlobalizationHelper();
			string msgText = string.Empty ;
			
			msgText = gHelper.GetUIString("ConfirmDeleteItem");
			// Falls back to English text when the resource is empty. $ItemType$ is replaced in
			// either text.
			if(msgText.Equals(null) || msgText.Equals(string.Empty))
			{
				msgText = "Deleting " + itemType + " is a permanent action. Are you sure you wantto delete this" + itemType + "?" ;
			}
			msgText = msgText.Replace("$ItemType$",itemType); 
			return msgText;
		}

		#endregion Export to Csv

		#region DateFormats

		/// <summary>
		/// Returns a hashtable that holds the dateformats 
		/// the key is .Net dateformat and the value is the corresponding
		/// WTO date format
		/// </summary>
		/// <returns></returns>
		protected Hashtable GetDateFormats()
		{
			// Keys are .NET format strings and values are the names shown to users. A repeated key
			// makes Add throw.
			Hashtable dateFormats = new Hashtable();
			dateFormats.Add("dd MMM yy","DD Mon YY");
			dateFormats.Add("dd MMM yyyy","DD Mon YYYY");
			dateFormats.Add("dd/MM/yy","DD/MM/YY");
			dateFormats.Add("dd/MM/yyyy","DD/MM/YYYY");
			dateFormats.Add("MM/dd/yy", "MM/DD/YY");
			dateFormats.Add("MM/dd/yyyy","MM/DD/YYYY");
			dateFormats.Add("yy MMM dd", "YY Mon DD");
			dateFormats.Add("yy/dd/MM", "YY/DD/MM");
			dateFormats.Add("yy/MM/dd", "YY/MM/DD");
			dateFormats.Add("yyyy/dd/MM", "YYYY/DD/MM");
			dateFormats.Add("yyyy/MM/dd","YYYY/MM/DD");
			
			return dateFormats;
		}

		#endregion DateFormats

		public virtual HelpContext.Id HelpContext()
		{
			return Help.HelpContext.Id.Undefined;
		}

		#region Properties
		
		/// <summary>
		/// Setting the sessionID, for every Request.
		/// </summary>
		public void SetSessionCookie()
		{
			//SpiraTest 4868: Need better error and redirect handling if cookie doesn't match server
			if (Session["IsLoggedIn"] != null)		//check user is logged in.
			{
				// Reissued on each request for CookieTimeOut minutes, so the persistent login runs
				// from the last page visited.
				FormsAuthenticationTicket ticket = new FormsAuthenticationTicket(WTOUtility.GetUserNameWithoutDomain(User.Identity.Name), true, BasePage.CookieTimeOut);
				string strTicket = FormsAuthentication.Encrypt(ticket);
				HttpCookie cookie = new HttpCookie(FormsAuthentication.FormsCookieName, strTicket);

				HttpContext.Current.Response.Cookies.Add(cookie);
			}
			else							//if user is not logged in, sign him out & sends to login page
			{
				FormsAuthentication.SignOut();
				// The filter panel state of the ended session is cleared before the redirect to
				// the login page.
				RemoveAllFilterPanelCookies();	//to remove all the previous persistent filter panel cookies

				//Replaces the current Urls InSteadOf Request.Url 
				string url = this.Request.Url.PathAndQuery;

                                StringBuilder path = new StringBuilder();
                                path.Append(Login.URL());
                                path.Append("?logout=");
                                path.Append(0);
                                path.Append("&ReturnUrl=");
                                path.Append(url);
                                // ReturnUrl carries the current path and query back through the
                                // login page.
                                Response.Redirect(path.ToString());

			}
		}

		/// <summary>
		/// This methos is to remove all the persistent filter panel cookies from the client, 
		/// when user is logged out due to SessionTimeout
		/// </summary>
		private void RemoveAllFilterPanelCookies()
		{
			// Cookies are collected first and changed afterwards, so the count the loop reads does
			// not move.
			ArrayList allCookies=new ArrayList();
			for(int i=0;i<=Request.Cookies.Count-1;i++)
			{
				HttpCookie cookie=Request.Cookies[i];
				// Matches any cookie with STATE_ anywhere in its name, case-sensitive.
				if(cookie.Name.IndexOf("STATE_")>=0)
				{
					allCookies.Add(cookie);
				}
			}
			foreach(HttpCookie cookie in allCookies)
			{
				// An expiry in the past makes the browser drop the cookie, and RemoveCookie also
				// clears it on the client.
				cookie.Expires = DateTime.Now.AddDays(-1d);
				Request.Cookies.Add(cookie);
				Response.Cookies.Add(cookie);
                // The cookie name is the script key, so each cookie gets its own script.
                this.Page.RegisterStartupScript(cookie.Name, "<script language='javascript'>RemoveCookie('" + EncodeJavaScriptString(cookie.Name) + "')</script>");
			}
		}

		/// <summary>
		/// Escapes a value for use inside a quoted JavaScript string literal within a script block.
		/// </summary>
		private static string EncodeJavaScriptString(string value)
		{
			StringBuilder encoded = new StringBuilder();
			foreach(char c in value)
			{
				if(char.IsLetterOrDigit(c) || c == '_' || c == '-' || c == '.' || c == ' ')
					encoded.Append(c);
				else
					encoded.AppendFormat("\\u{0:x4}", (int)c);
			}
			return encoded.ToString();
		}
		
		/// <summary>
		/// Shared by all requests. A missing or zero setting reads as 0, so it is read again on
		/// each call.
		/// </summary>
		private static int timeOut=0;
		public static int CookieTimeOut
		{
			get
			{
				//SpiraBug #1497 -  Slow loading of pages EmailSettings and CompanyLogo due to the connection of date
				if(timeOut<=0)
				{
					timeOut=Convert.ToInt32(ConfigurationSettings.AppSettings["CookieTimeOut"]);
				}
				return timeOut;
			}
		}

		/// <summary>
		/// This method is to set the 'Disabled' text as a Property.
		/// </summary>
		public string DisabledText
		{
			get
			{
				GlobalizationHelper gHelper=GetGlobalizationHelper();
				// Starts with a space so that it can be appended to a name.
				string disabledText=" "+gHelper.GetUIString("DisabledText");
				return disabledText;
			}
		}


		/// <summary>
		/// Use to indicate there is no one assigned to WBS level - Client Viewbean
		/// </summary>
        public string NotAssignedText
        {
            get
            {
                GlobalizationHelper gHelper=GetGlobalizationHelper();
                string NotAssignedText=" "+ gHelper.GetUIString("NotAssignedText");
                return NotAssignedText;
            }
        }

		#endregion Properties

		//Method to find whether the loggedin user is root user
		protected bool IsRootUser()
		{
			bool isRootUser=false;
			// An exact, case-sensitive match on the name without its domain.
			if(WTOUtility.GetUserNameWithoutDomain(User.Identity.Name).Equals("root"))
			{
				isRootUser=true;
			}
			return isRootUser;
		}

		protected string ReturnCSVFormatedString(string inputString)
		{
			System.Text.StringBuilder reportString=new System.Text.StringBuilder();
			
			reportString.Append(COMMA_SEPERATOR); 
			// The value a"b is written as "a""b".
			reportString.Append(inputString.Replace(COMMA_SEPERATOR.ToString(),"\"\""));
			reportString.Append(COMMA_SEPERATOR); 

			return reportString.ToString();
		}

		protected string ReturnReportTitles(string reportTitles)
		{
			System.Text.StringBuilder reportHeading=new System.Text.StringBuilder();

			//Get GlobalizationHelper and throw resource based error message if the required information is not found.
			GlobalizationHelper gHelper=GetGlobalizationHelper();

			reportHeading.Append(reportTitles);
			reportHeading.Append(" ");
			reportHeading.Append(gHelper.GetUIString("ReportTitle"));

			return reportHeading.ToString();
		}

		/// <summary>
		/// Date Format of the Logged in User selected from UserPreferences.
		/// </summary>
		public string UserDateFormat
		{
			get
			{
				// Loaded once per session from the user's preferences, and the setter overrides it
				// for the session.
				if(Session["UserDateFormat"]==null)
				{
					UserPreferences userPreferences = UserPreferencesRepository.FindByEmployeeId(GetEmployeeIdFromUserName());
					Session["UserDateFormat"]=userPreferences.ETTDateFormat;
				}
				return (String)Session["UserDateFormat"];
			}
			set{Session["UserDateFormat"]=value;}
		}

		/// <summary>
		/// Records per page of the Logged in User selected from UserPreferences.
		/// </summary>
		public int RecordsPerPage
		{
			get
			{
				if(Session["RecordsPerPage"]==null)
				{
					UserPreferences userPreferences = UserPreferencesRepository.FindByEmployeeId(GetEmployeeIdFromUserName());
					Session["RecordsPerPage"]=userPreferences.RecordsPerPage;
				}
				return (int)Session["RecordsPerPage"];
			}
			set{Session["RecordsPerPage"]=value;}
		}

		/// <summary>Whether the file lies in the site's DataImport folder, where the imports write their logs and invalid rows.</summary>
		protected bool IsInImportFolder(string physicalPath)
		{
			// Compares only the file's own folder, so a file in a subfolder of DataImport is
			// outside it. GetFullPath resolves "..", so DataImport\..\x.csv is outside as well.
			return string.Equals(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(physicalPath)),
				System.IO.Path.GetFullPath(Server.MapPath("DataImport")), StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// HoursPerDay
		/// </summary>
		public double HoursPerDay
		{
			get
			{
				// This is the logged-in user's employee, not an employee shown on the page.
				if(hoursPerDay == -1)
				{
					Employee employee = EmployeeRepository.FindById(GetEmployeeIdFromUserName());
					hoursPerDay = employee.HoursPerDay;
				}
				return hoursPerDay;
			}
		}
        
		//Method used to change the Page Title to Application Name
        private void ChangePageTitle()
        {
            //Changes the page title to Application Name
			GlobalizationHelper gHelper=GetGlobalizationHelper();
			System.Web.UI.WebControls.Literal ltrProductName=(System.Web.UI.WebControls.Literal)this.FindControl("LtPageTitle");

			if(ltrProductName!=null)
			{
			    //CLR 2.0 form the string here self the literal control will throw errors with out <title> tags. 
			    ltrProductName.Text="<title>"+gHelper.GetUIString("TitleProductName")+"</title>";
			}
        }

		/// <summary>
		/// Showing Formatted Comments text with break.
		/// </summary>
		/// <param name="inputText"></param>
		/// <returns></returns>
		internal string GetFormatTextWithBreak(string inputText)
		{
			return GetFormatTextWithBreak(inputText,25);
		}

		/// <summary>
		/// Break the Text into 25 characters, Breaks the text into 25 characters if characters don't have spaces in between.
		/// </summary>
		/// <param name="inputText"></param>
		/// <returns></returns>
		/// 
		internal string GetFormatTextWithBreak(string inputText, int MAX_TEXT_LENGTH)
		{
			string comment = inputText;
			string[] parts = comment.Split(' ');
			StringBuilder strCommentFormated=new StringBuilder();
			for(int i=0; i<parts.Length; i++)
			{
				if(parts[i].Length > MAX_TEXT_LENGTH)
				{
					// Long words are cut into pieces of MAX_TEXT_LENGTH: a 60-character word with
					// 25 gives pieces of 25, 25 and 10 characters, separated by spaces.
					parts[i] = parts[i].Substring(0,MAX_TEXT_LENGTH) + " " + GetFormatTextWithBreak(parts[i].Substring(MAX_TEXT_LENGTH,parts[i].Length - MAX_TEXT_LENGTH), MAX_TEXT_LENGTH);
				}

				strCommentFormated.Append(parts[i]);
				strCommentFormated.Append(" ");
			}
			// Always ends with a space, because one follows each word.
			return strCommentFormated.ToString();
		}

		/// <summary>
		/// This method is used to timeout user after specified amount of time.
		/// 1 minute has been added, since the session of the user will be active during this grace time.
		/// </summary>
		private void RegisterAutoLogoutScript()
		{
			// Converts session minutes to milliseconds: 20 minutes gives 1,200,000.
			long i = Session.Timeout * 60 * 1000 ;  //converting minutes into milliseconds.
			StringBuilder sb1=new StringBuilder();
			
			sb1.Append("<script language=\"JavaScript\">");
			sb1.Append("AutoLogout(");
			sb1.Append(i.ToString());
			sb1.Append(");");
			sb1.Append("</script>");

			this.RegisterStartupScript("logoutSctipt", sb1.ToString());
		}

		internal void ShowRecordNotFoundMessage(string entityKey, UserControls.MessageArea msgArea, bool isMultiple)
		{
			string mesg = string.Empty ;
			if(Session["IsError"]!=null)
			{
				GlobalizationHelper gHelper=GetGlobalizationHelper();

				string entityName = gHelper.GetUIString(entityKey) ;
				string templateStringKey ;
				if(isMultiple==true)
					templateStringKey = "MultipleRecordNotFound";
				else
					templateStringKey = "RecordNotFound";
				
				// Cleared so the message shows once. Without IsError the area gets an empty error
				// text.
				Session["IsError"] = null;
				mesg = string.Format(gHelper.GetValidationString(templateStringKey),entityName);
			}
			msgArea.Content =  UserControls.MessageArea.MessageType.Error;
			msgArea.Text = mesg;
		}

		internal void ShowRecordNotFoundMessage(string entityKey, UserControls.MessageArea msgArea)
		{
			ShowRecordNotFoundMessage(entityKey,msgArea,false);
		}

		/// <summary>
		/// Time off tracking type taken from the system preferences
		/// </summary>
		public int TimeOffTrackingType
		{
			get
			{
				// Cached in Application for all users until the setter changes it.
				if(Application["TimeOffTrackingType"]==null)
				{
					SystemPreferences systemPreferences=SystemPreferencesRepository.GetCurrentPreferences();
					Application["TimeOffTrackingType"]=systemPreferences.TimeOffTrackingType;
				}
				return (int)Application["TimeOffTrackingType"];
			}
			set
			{
				// Writes are locked; reads are not.
				Application.Lock();
				Application["TimeOffTrackingType"]=value;
				Application.UnLock();
			}
		}

		/// <summary>
		/// Default Rounding Value used on Hour entry page for mode Hours/Decimal
		/// </summary>
		public int TORResolution
		{
			get
			{
				if(Application["TORResolution"]==null)
				{
					SystemPreferences systemPreferences=SystemPreferencesRepository.GetCurrentPreferences();
					Application["TORResolution"]=systemPreferences.TimeOffResolution;
				}
				return (int)Application["TORResolution"];
			}
			set
			{
				Application.Lock();
				Application["TORResolution"]=value;
				Application.UnLock();
			}
		}
		
		/// <summary>
		/// Set sort preferences.
		/// </summary>
		/// <param name="pageTypeId"></param>
		/// <param name="sortItem"></param>
		protected void SetSortPreferences(string pageTypeId,SortPreferences sortItem)
		{
			Hashtable allSortPreferences
				= (Session["SortPreferences"]==null) ? new Hashtable() : (Hashtable)Session["SortPreferences"];
			allSortPreferences[pageTypeId] = sortItem;
			Session["SortPreferences"] = allSortPreferences;
		}

		/// <summary>
		/// Get sort preferences for a page.
		/// </summary>
		/// <param name="pageTypeId"></param>
		/// <returns></returns>
		protected SortPreferences GetSortPreferences(string pageTypeId)
		{
			SortPreferences sortItem = null;
			if(Session["SortPreferences"]!=null)
			{
				Hashtable allSortPreferences = (Hashtable)Session["SortPreferences"];
				sortItem = (SortPreferences)allSortPreferences[pageTypeId];
			}
			return sortItem;
		}

		protected ArrayList SortColumnList
		{
			get {return (ArrayList)this.ViewState["SortColumnList"];}
			set {this.ViewState["SortColumnList"]=value;}
		}

		protected string DefaultSortColumn
		{
			get{return this.ViewState["defaultSortColumn"].ToString();}
			set{this.ViewState["defaultSortColumn"]=value;}
		}

		protected string DefaultSortColumnId
		{
			get{return this.ViewState["defaultSortColumnId"].ToString();}
			set{this.ViewState["defaultSortColumnId"]=value;}
		}

		protected string CallingPageId
		{
			get{return this.ViewState["callingPageId"].ToString();}
			set{this.ViewState["callingPageId"]=value;}
		}

		/// <summary>
		/// Get the sort Order. If it is not in the Session (in case of refresh),
		/// get the default Values and Create one.
		/// </summary>
		protected SortPreferences CurrentSortPreferences
		{

			get
			{
				// CallingPageId, DefaultSortColumn and DefaultSortColumnId must already be in
				// ViewState, since a missing one throws at ToString.
				SortPreferences sortPreferences = null ;
				sortPreferences = GetSortPreferences(CallingPageId);
				
				//if not in the session, create it from default values
				if(sortPreferences == null)
				{
					sortPreferences = new SortPreferences(DefaultSortColumn,"ASC",DefaultSortColumnId);
					SetSortPreferences(CallingPageId,sortPreferences);
				}
				
				//perform this while this in not a post back
				if(!Page.IsPostBack)
				{
					
					// On a first request the stored direction is flipped here and flipped back by
					// ToggleSortOrder, so the stored order is kept and its indicator shown. The
					// stored id must name a SortableColumnHeader on the page.
					SortableColumnHeader clickedControl = (SortableColumnHeader)FindControl(sortPreferences.SortControlId);
					
					clickedControl.SortDirection = (sortPreferences.SortDirection.Equals("ASC"))?"DESC" : "ASC" ;
					
					ToggleSortOrder(clickedControl, sortPreferences.SortColumn);
				}
				return sortPreferences;
			}
		}

		#region Toggle Sort Order
		/// <summary>
		/// Toggles the sort order and keeps track of each field in a list.
		/// </summary>
		/// <param name="control">The button clicked.</param>
		/// <param name="sortField">The name of the field used to sort.</param>
		protected void ToggleSortOrder(SortableColumnHeader control, string sortField)
		{
			//The arrow in the repeater header will be hidden
			ArrayList allSortControls = this.SortColumnList;
			if(allSortControls!=null)
			{
				foreach(string id in SortColumnList)
				{
					SortableColumnHeader col = (SortableColumnHeader)this.Page.FindControl(id);
					if(col!=null)
					{
						col.ShowSortIndicator=false;
					}			
				}
			}

			// Save the toggled direction into the hidden variable.
			string currentSortOrder = control.SortDirection;
			// No direction or DESC turns to ASC; anything else turns to DESC.
			if (null == currentSortOrder || true == currentSortOrder.Equals("DESC"))
			{
				currentSortOrder = "ASC";
			}
			else
			{
				currentSortOrder = "DESC";
			}
			control.SortDirection=currentSortOrder;		
			control.ShowSortIndicator = true;
		
			SetSortPreferences(CallingPageId,new SortPreferences(sortField,currentSortOrder,control.ID));
		}

		public void Test()
		{
			ToggleSortOrder(new SortableColumnHeader(),"hai");
		}
		#endregion

		
		#region TranslateString

		/// <summary>
		/// returns the globalizationhelper object initialized with current user's language preferences
		/// </summary>
		/// <returns></returns>
		protected GlobalizationHelper GetGlobalizationHelper()
		{
			// Outside a request there are no user languages to pass.
			if(System.Web.HttpContext.Current==null)
			{
				return new GlobalizationHelper();
			}

			return new GlobalizationHelper(System.Web.HttpContext.Current.Request.UserLanguages);
		}
 		#endregion Translate

        protected AuthenticationMode ReturnAuthenticationMode()
        {
            UserAuthentication authentication = new UserAuthentication();
            return authentication.GetAuthenticationMode();
        }

        protected void AddHTMLHeaders()
		{
			Response.AddHeader("cache-control", "no-cache");
			Response.AddHeader("EXPIRES", "0");
			Response.AddHeader("pragma", "no-cache");
			Response.CacheControl="no-cache";
			Response.Expires=-1;
			Response.Cache.SetCacheability(HttpCacheability.NoCache);
		}
	}
}
