/*
 * Pop-up window for picking one employee. On first load it fills the reporting-type list, leaving
 * out All Employees unless the user holds the Reports select-all action. Search builds the list
 * from the chosen reporting scope plus the signed-in employee, sorts it, keeps enabled employees
 * whose names match the search words, and selects the first result. Select stores the chosen
 * identity in Session["SelectedEmployeeId"] and emits script that closes the window and refreshes
 * the opener, while the hidden hdParentRefresh field records Y or N for the client script.
 */
using System;
using System.Collections;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Belveren.WTO.Globalization;
using Belveren.WTO.Persistence;
using Belveren.WTO.Model;
using Belveren.WTO.Security;
using Belveren.WTO.Util;
using Action = Belveren.WTO.Security.Action;

namespace Belveren.WTO.UI
{
	public class SelectEmployee  : BasePage, IAuthenticate
	{
		protected Literal LtPageTitle;
		protected Label LblPageTitle;
		protected Belveren.WTO.UI.UserControls.MessageArea MsgError;
		protected Label lblInformation;
		protected Label LblMandatoryCaption2;
		protected Label LblMailServerType;
		protected DropDownList DdlMailServerType;
		protected Label LblETTMailAddress;
		protected Label LblReportingType;
		protected DropDownList DdlReportingType;
		protected Label LblNameLike;
		protected ListBox LbxEmployeeNames;
		protected Belveren.Platform.Web.Controls.RiButton BtnSearch;
		protected TextBox TbxNameLike;
		protected Label LblResultEmployees;
		/// <summary>
		/// Set from the signed-in user's name at each search and handed to the repositories to
		/// build the reporting scope.
		/// </summary>
		protected string currentEmployeeId;
		protected System.Web.UI.WebControls.Image blankspace;
		protected HtmlInputHidden hdParentRefresh;
		protected Belveren.Platform.Web.Controls.RiButton BtnSelect;
		protected Belveren.Platform.Web.Controls.RiButton BtnClose;
		protected Belveren.WTO.UI.UserControls.TopCap TopCap1;

		private void Page_Load(object sender, EventArgs e)
		{
			// May redirect to the forbidden page before anything is bound.
			Authenticate();
			AddHTMLHeaders();
			if(!IsPostBack)
			{
				SetTextInPage();
				PopulateDropDowns();
				// The flag starts as Y; each button's client onClick calls
				// SetResetParentRefreshFlag('N') before posting back, and the server handlers then
				// set it again.
				hdParentRefresh.Value = "Y";
				this.BtnSearch.Attributes.Add("onClick", "SetResetParentRefreshFlag('N')");
				this.BtnSelect.Attributes.Add("onClick", "SetResetParentRefreshFlag('N')");
				this.BtnClose.Attributes.Add("onClick", "SetResetParentRefreshFlag('N')");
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
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{   
			this.BtnSearch.Click += new ImageClickEventHandler(this.BtnSearch_Click);
			this.BtnSelect.Click += new ImageClickEventHandler(this.btnSelect_Click);
			this.BtnClose.Click += new ImageClickEventHandler(this.BtnClose_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void PopulateDropDowns()
		{
			GlobalizationHelper glob = GetGlobalizationHelper();

			// Items follow the enum's declared order; the text is the enum name looked up as a UI
			// string and the value is its integer as a string, which SetEmployees converts back.
			foreach (Constants.ReportingType type in Enum.GetValues(typeof(Constants.ReportingType)))
			{
                bool bindflag = true;
				// HasAllEmployeesPermission rebuilds the user's actions from GetActions on every
				// iteration.
				if (!HasAllEmployeesPermission && (type == Constants.ReportingType.AllEmployees))
				{
                    bindflag = false;
				}

                if (bindflag == true)
                {
                    DdlReportingType.Items.Add(new ListItem(glob.GetUIString(Enum.GetName(typeof(Constants.ReportingType), type)), ((int)type).ToString()));
                }
			}
		}

		  protected bool HasAllEmployeeAction()
        {
            //Get the current permissions the user has
            Actions userActions = GetActions();

            Action checkAction =
                Action.GetAction(
                    Constants.ActionId.Reports,
                    Constants.ActionItemId.SelectAllEmployees
                );
            
            return userActions.IsInRole(checkAction);
        }

		public bool HasAllEmployeesPermission
		{
			get
			{
                bool hasAllEmp = HasAllEmployeeAction();
				return hasAllEmp;
			}
		}								

		private void SetEmployees()
		{
			string reportingType = GetReportingType();
            Employee[] employeeCollection = null;
			currentEmployeeId = GetEmployeeIdFromUserName();
            ArrayList arrReportingCollection = new ArrayList();
            GlobalizationHelper glob = GetGlobalizationHelper();
			
			// An empty selection leaves the current list unchanged.
			if (reportingType.Length > 0)
			{
                //currentEmployee is added to the every reportingGroup Collection. since it is not added here to avoid 
                //duplication, it is added explicitly to reportingCollection array        
                Employee currentEmployee = ReportRepository.GetEmployeeDetails(currentEmployeeId);

                //In this case a reportingCollection is retrieved based on the reporting type.
                //Reporting type will be for ex. AllEmployess, DirectAndReportingEmployees, etc..
				switch (Convert.ToInt32(reportingType))
				{
					// A value matching no case leaves employeeCollection null, so only the
					// signed-in employee is listed.
					case (int)Constants.ReportingType.AllEmployees:
						employeeCollection = FilterPanelRepository.ReturnAllEmployees(string.Empty, false, currentEmployeeId);
                        // Only set here and never cleared in this page.
                        ViewState["AllEmployeesSelected"] = true;
						break;

					case (int)Constants.ReportingType.DirectIndirect:
						employeeCollection = FilterPanelRepository.ReturnDirectAndIndirectReportingEmployees(string.Empty, false, currentEmployeeId);
						break;

					case (int)Constants.ReportingType.Direct:
						employeeCollection = FilterPanelRepository.ReturnDirectReportingEmployees(string.Empty, false, currentEmployeeId);
						break;

					case (int)Constants.ReportingType.Indirect:						
						employeeCollection =  FilterPanelRepository.ReturnInDirectReportingEmployees(string.Empty, false, currentEmployeeId);
						break;
				}

                if (employeeCollection != null && employeeCollection.Length > 0)
                {
                    arrReportingCollection.AddRange(employeeCollection);
                }

                // The signed-in employee is appended after the scope result and then sorted in
                // with the rest by EmployeeSorter.
                arrReportingCollection.Add(currentEmployee);
                employeeCollection=(Employee[])arrReportingCollection.ToArray(typeof(Employee));

                Array.Sort(employeeCollection, new EmployeeSorter());
            
                string searchString = TbxNameLike.Text.Trim();
                ArrayList filteredemployeeCollection = new ArrayList();

				// Both branches drop disabled employees, including the signed-in one; the first
				// also requires a name match.
				if (Selected(searchString))
				{ 
                    foreach (Employee emp in employeeCollection)
                    {
                        if (NameHasString(emp, searchString)  && emp.Enabled)
                        {
                            filteredemployeeCollection.Add(emp);
                        }
                    }
				} 
				else
				{
                    //Remove employees who have been disabled
                    foreach (Employee emp in employeeCollection)
                    {
                        if (emp.Enabled)
                        {
                            filteredemployeeCollection.Add(emp);
                        }
                    }
				}

                // Each filtered employee's user name has to be a key here: the SortedList indexer
                // returns null for a missing key, and ToString on it throws.
                SortedList listDisplayNames = GetEmployeeDisplayNames(filteredemployeeCollection);

                LbxEmployeeNames.Items.Clear();
                foreach(Employee emp in filteredemployeeCollection)
                {
                    ListItem li = new ListItem();
                    // The item value is the employee identity, which btnSelect_Click later stores
                    // in session.
                    li.Value = emp.Identity.ToString();
                    li.Text =   listDisplayNames[emp.User.UserName].ToString();
                    LbxEmployeeNames.Items.Add(li);
                }
			}
		}

		/// <summary>
		/// Splits the search on single spaces and matches when any word occurs, ignoring case,
		/// inside the first or last name; for the search "ab cd", a first name containing "ab"
		/// matches even if no name contains "cd". An empty word from a doubled space matches every
		/// name, since IndexOf of an empty string returns 0.
		/// </summary>
		private bool NameHasString(Employee employee, string match)
		{
			bool added = false;
			char[] seperator = { ' ' };
			string[] parsedNames = match.Split(seperator);

			foreach (string name in parsedNames)
			{
				if (employee.User.LastName.ToLower().IndexOf(name.ToLower()) >= 0 || employee.User.FirstName.ToLower().IndexOf(name.ToLower()) >= 0)
				{
					added = true;
					break;
				}
			}
			return added;
		}

		private string GetReportingType()
		{		
			string reportingType = DdlReportingType.SelectedValue;
			return reportingType;
		}

		#region IAuthenticate Members

		public void Authenticate()
		{
			
			ArrayList forbiddenActionItems = GetForbiddenActions(Constants.ActionId.SelectEmployee); 
		
			// Only a forbidden Read blocks the page; it redirects and ends the request.
			if (forbiddenActionItems.Contains(Constants.ActionItemId.Read))
			{
				Response.Redirect(Forbidden.URL());
			}
		}
		#endregion

		private void SetTextInPage()
		{
			GlobalizationHelper globalHelper = GetGlobalizationHelper();

			// LblPageTitle is assigned again further down, and that later LblSelectEmployee string
			// is the one shown.
			LblPageTitle.Text = globalHelper.GetUIString("LabelSelectEmployee");
			LblReportingType.Text = globalHelper.GetUIString("LblReportingType");
			LblNameLike.Text= globalHelper.GetUIString("LabelNameLike");            
			LblResultEmployees.Text = globalHelper.GetUIString("LblEmployees");

            this.TopCap1.Title = globalHelper.GetUIString("LblSelectEmployee");

             // set the title of the page; this title is used to displace in the panel on the left and desplayed in the list page as the header
            LblPageTitle.Text   = globalHelper.GetUIString("LblSelectEmployee");
		}

		private void BtnSearch_Click(object sender, ImageClickEventArgs e)
		{
			SetEmployees();
			// Preselecting the first result lets Select work without a click in the list.
			if (LbxEmployeeNames.Items.Count > 0)
			{
				LbxEmployeeNames.Items[0].Selected = true;
			}
			hdParentRefresh.Value = "Y";
		}

		private void btnSelect_Click(object sender, ImageClickEventArgs e)
		{
			// Without a selection nothing is stored in session, but the window still closes and
			// refreshes the opener.
			if (Convert.ToBoolean(!LbxEmployeeNames.SelectedValue.Equals(string.Empty)))
			{
				string employeeId = LbxEmployeeNames.SelectedValue;
				Session["SelectedEmployeeId"] = employeeId;	
			}
			// The startup script registered under the key close runs when the response loads.
			hdParentRefresh.Value = "N";
			this.Page.RegisterStartupScript("close", "<script>CloseAndRefreshParent()</script>");
		}

		private void BtnClose_Click(object sender, ImageClickEventArgs e)
		{
			// Closes the window without storing a selection.
			hdParentRefresh.Value = "N";
			this.Page.RegisterStartupScript("close", "<script>CloseWindow()</script>");
		}
	}
}
