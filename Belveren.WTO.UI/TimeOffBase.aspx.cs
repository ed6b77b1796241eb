/*
 * Supplies shared state and helpers for time-off pages, built on BasePage. The current request is
 * loaded lazily from its id, which comes from ViewState["ID"], and the return URL comes from the
 * session. Role and status checks read that request, and the fill methods build drop-down lists of
 * allowed time-off types and of the employees the user can act for. Unhandled page errors are
 * logged, stored in the session and sent to the fatal error page.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Collections;

using Belveren.Platform.Model;

using Belveren.WTO.Globalization;
using Belveren.WTO.Model;
using Belveren.WTO.Persistence;
using Belveren.WTO.Util;

using Constants = Belveren.WTO.Util.Constants;


namespace Belveren.WTO.UI
{
	public class TimeOffBase : BasePage
	{
		/// <summary>
		/// Cache for TimeOffRequest; a derived page can also set it directly through the property.
		/// </summary>
		protected TimeoffRequest timeOff;
		protected string timeOffIdString;
		protected string returnUrlString;

		protected HtmlInputHidden HdSelectedEmployee;

		/// <summary>
		/// Reloads from the repository when nothing is cached or the cached identity, in lower
		/// case, differs from TimeOffIdString; the id string is not lowercased, so an id with
		/// upper-case letters leads to a reload on every get.
		/// </summary>
		public virtual TimeoffRequest TimeOffRequest
		{
			get
			{
				if(IsNull(timeOff) || 
                    !(timeOff.Identity.ToString().ToLower().Equals(TimeOffIdString)))
				{
					timeOff = TimeoffRequestRepository.FindById(TimeOffIdString);
				}

				return timeOff;
			}
			set { timeOff = value; }
		}

		/// <summary>
		/// Convert.ToString turns a missing session value into an empty string, so the session is
		/// read at most once per page instance.
		/// </summary>
		public virtual string ReturnUrlString
		{
			get
			{
                if (IsNull(returnUrlString))
                {
                    returnUrlString = Convert.ToString(Session["returnUrlString"]);
                }
				return returnUrlString;
			}
			set { returnUrlString = value; }
		}

		/// <summary>
		/// Read once from ViewState["ID"]; as with the return URL, a missing value becomes an empty
		/// string and is then kept.
		/// </summary>
		public virtual string TimeOffIdString
		{
			get { 
                if (IsNull(timeOffIdString))
                {
                    timeOffIdString = Convert.ToString(this.ViewState["ID"]);
                }
                return timeOffIdString; 
            }

			set { timeOffIdString = value; }
		}

		#region "Page Events"
		private void Page_Load(object sender, System.EventArgs e)
		{
		}
        /// <summary>
        /// Stores the exception in the session under FatalError.LAST_ERROR_KEY so the error page
        /// can show it, logs it, then redirects there.
        /// </summary>
        private void Page_Error(object sender, System.EventArgs e)
        {
            {
                // Get last error from the server

                Exception exc = Server.GetLastError();

                // To let the page use raised error
                Session[FatalError.LAST_ERROR_KEY] = exc;
                
                // Log the raised error
                Belveren.Platform.Util.BelverenLogger.Error(sender, exc.Message, exc);

                // Redirect to default page
                Response.Redirect(FatalError.URL());
            }
        }
		#endregion

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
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
			this.Load += new System.EventHandler(this.Page_Load);
            this.Error += new System.EventHandler(this.Page_Error);
		}
		#endregion

		#region "Convenience methods"
		/// <summary>
		/// True when the logged-in user's employee id equals, ignoring case, the ReportingTo of the
		/// employee the request was entered for. A missing employee gives an empty ReportingTo.
		/// </summary>
		public bool IsSupervisor()
		{
			Employee rptEmp = EmployeeRepository.FindById(TimeOffRequest.EnteredForId);
			
			string rptId = IsNull(rptEmp) ? string.Empty : rptEmp.ReportingTo;
			string empId = GetEmployeeIdFromUserName();
			
			return empId.ToLower().Equals(rptId.ToLower());
		}

		public bool IsTimeOffEmployee()
		{
			string empId = GetEmployeeIdFromUserName();
			
			return empId.ToLower().Equals(TimeOffRequest.EnteredForId.ToLower());
		}

		/// <summary>
		/// A recalled request counts as submitted as well.
		/// </summary>
		public bool IsSubmitted()
		{
			return ((int)Constants.TimeOffStatus.SUBMITTED == TimeOffRequest.Status) ?
				true : ((int)Constants.TimeOffStatus.RECALLED == TimeOffRequest.Status);
		}

		public bool IsApproved()
		{
			return ((int)Constants.TimeOffStatus.APPROVED == TimeOffRequest.Status);
		}

		public bool IsRejected()
		{
			return ((int)Constants.TimeOffStatus.REJECTED == TimeOffRequest.Status);
		}

		/// <summary>
		/// For each allowed time-off type of the employee, the first exception type with a matching
		/// identity is taken. The matches are sorted by ExceptionNameSorter, and only enabled ones
		/// are listed. An item whose text is exactly "Vacation" is preselected.
		/// </summary>
		public void FillAllTimeOffTypes(System.Web.UI.WebControls.DropDownList DdlTimeOffType,string employeeId)
		{
			
			DdlTimeOffType.Items.Clear();

			EmployeeTimeOffType[] empTimeOffTypes = EmployeeTimeOffTypeRepository.FindByEmployeeAndAllowed(employeeId, 1);

            ExceptionType[] exceptionTypes = ExceptionTypeRepository.FindAll();
			ArrayList alExceptionType = new ArrayList();
			foreach (EmployeeTimeOffType objEmp in empTimeOffTypes)
			{
				foreach (ExceptionType objExceptionType in exceptionTypes)
				{
					if (objEmp.ExceptionTypeId.Equals(objExceptionType.Identity.ToString()))
					{
						alExceptionType.Add(objExceptionType);
						break;
					}
				}
			}

			if (alExceptionType.Count > 0)
			{
                ExceptionType[] arrExceptionType = (ExceptionType[])alExceptionType.ToArray(typeof(ExceptionType));
                Array.Sort(arrExceptionType, new ExceptionNameSorter());

				//Add the time off types to the dropdown list
				foreach(ExceptionType objExceptionType in arrExceptionType)
				{
                    if (objExceptionType.Enabled)
                    {
                        ListItem li1 = new ListItem();
                        li1.Text = objExceptionType.Name;
                        li1.Value = objExceptionType.Identity.ToString() ;
                        DdlTimeOffType.Items.Add(li1);
                    }
				}
	
			
				if(DdlTimeOffType.Items.Count > 0)
				{
					// The first item is selected and then unselected, which clears any earlier
					// selection before the Vacation match is applied.
					DdlTimeOffType.SelectedIndex = 0;
					DdlTimeOffType.SelectedItem.Selected = false;
				}

                System.Web.UI.WebControls.ListItem vacationListItem = null;
                vacationListItem = DdlTimeOffType.Items.FindByText("Vacation");
                if (vacationListItem != null)
                {
                    vacationListItem.Selected = true;
                }
			}
        }

		/// <summary>
		/// Lists the user's reporting employees, sorted with EmployeeSorter. It then adds the user
		/// if absent, any employee selected elsewhere in the session, and a trailing "more" item
		/// when the user has the all-employees permission or the approve action.
		/// </summary>
		public void FillAllEmployees(System.Web.UI.WebControls.DropDownList DdlEmployeeName)
		{
            string userEmployeeId = GetEmployeeIdFromUserName();
            Employee[] emps = EmployeeRepository.GetAllReportingEmployees(userEmployeeId);
            if (emps.Length > 0)
            {
                Array.Sort(emps, new EmployeeSorter());
            }

            SortedList sortedList = GetEmployeeDisplayNames(emps);

			SystemPreferences sysPrefs = SystemPreferencesRepository.GetCurrentPreferences();

            // The loop stops once the counter reaches 1, so with ItemsPerList 5 at most 4 reports
            // are listed; the check also runs after skipped employees.
            int counter = sysPrefs.ItemsPerList;
			
			DdlEmployeeName.Items.Clear();

			foreach (Employee emp in emps)
			{
				// Skips disabled employees, ids already in the list, and employees whose
				// ReportingTo is their own id.
				if (emp.Enabled && (DdlEmployeeName.Items.FindByValue(emp.Identity.ToString()) == null) && !(emp.Identity.ToString().Equals(emp.ReportingTo)))
				{
					ListItem li = new ListItem();
					li.Text = sortedList[emp.User.UserName].ToString();
					li.Value = emp.Identity.ToString();
					DdlEmployeeName.Items.Add(li);
					counter--;
				}
				if (counter.Equals(1))
				{
					break;
				}
			}
			{
                // The logged-in user is always added when missing, labelled with the user name
                // found in the repository when there is one.
                if (DdlEmployeeName.Items.FindByValue(userEmployeeId) == null)
                {
                    ListItem li = new ListItem();

                    string userName = WTOUtility.GetUserNameWithoutDomain(base.User.Identity.Name);

                    User user = UserRepository.FindByUserName(userName);
                    if (user != null)
                    {
                        userName = user.UserName;
                    }

                    li.Text = this.GetDisplayName(userName);
                    li.Value = userEmployeeId;
                    DdlEmployeeName.Items.Add(li);
                }
				// A session selection is used once: it is removed from the session and kept in
				// ViewState for later postbacks.
				if(Session["SelectedEmployeeId"] != null && DdlEmployeeName.Items.Count > 0)
				{					
					string employeeId = Session["SelectedEmployeeId"].ToString();
					Session.Contents.Remove("SelectedEmployeeId");
					
					ViewState["SelectedEmployeeId"] = employeeId;

					Employee employee = EmployeeRepository.FindById(employeeId);
					User u = UserRepository.FindById(employee.SecurityUserId);
					ListItem si = new ListItem(this.GetDisplayName(u.UserName), employeeId);
					// ListItem equality compares text and value; when the selected employee is not
					// already listed, it is added between two separator items valued "1" and "2".
					if (!DdlEmployeeName.Items.Contains(si))
					{
						ListItem dli = new ListItem(DASH_LINE, "1");
						DdlEmployeeName.Items.Add(dli);

						ListItem li = new ListItem();
						li.Text = this.GetDisplayName(u.UserName);
						li.Value = employee.Identity.ToString();
						DdlEmployeeName.Items.Add(li);

						ListItem dli1 = new ListItem(DASH_LINE, "2");
						DdlEmployeeName.Items.Add(dli1);
					}
					if(DdlEmployeeName.Items.FindByValue(employeeId) != null)
					{
						DdlEmployeeName.Items.FindByValue(employeeId).Selected = true;
					}
				}
				else if(DdlEmployeeName.Items.FindByValue(userEmployeeId) != null)
				{
					DdlEmployeeName.Items.FindByValue(userEmployeeId).Selected = true;
				}

				if (this.HasAllEmployeesPermission() || this.HasApproveAction())
				{
					// The value "-1" marks the option for choosing employees outside the list.
					ListItem li = new ListItem(MORE_OPTION, "-1");
					DdlEmployeeName.Items.Add(li);
				}
			}
		}

        public string GetDefaultTimeOffWorkFlowId()
        {
            return string.Empty;
        }

        /// <summary>
        /// Sets LastRecord to 0 on every lifecycle entry of the given request.
        /// </summary>
        public void MarkAllRercordsToOld(TimeoffRequest timeOff)
        {
            foreach (TimeoffRequestLifecycle tlc in timeOff.TimeoffRequestLifecycleDetails)
            {
                tlc.LastRecord = 0;
            }
        }

        /// <summary>
        /// The logged-in employee comes first, followed by direct reports; if that employee is not
        /// found, the array is empty.
        /// </summary>
        public Employee[] GetAllEmployeesList()
        {
            ArrayList allEmpAL = new ArrayList();
            Employee loginEmp = EmployeeRepository.FindById(GetEmployeeIdFromUserName());
            if (!IsNull(loginEmp))
            {
                allEmpAL.Add(loginEmp);
                allEmpAL.AddRange(this.GetAllReportingToEmployees(loginEmp));
            }
            return (Employee[])allEmpAL.ToArray(typeof(Employee));
        }

        /// <summary>
        /// returns an employee Name for a given employee Id
        /// </summary>
        /// <param name="employeeId">employee id</param>
        /// <returns></returns>
        public string GetEmployeeNameFromId(string employeeId)
        {
            Employee emp = EmployeeRepository.FindById(employeeId);
            if(IsNull(emp))
            {
                return string.Empty;
            }
            // Joined as first name, a space, then last name, for example "Ann Lee".
            return  emp.User.FirstName+" "+emp.User.LastName;
        }

        public string GetTimeOffNameFromId(string timeOffId)
        {
		  Belveren.WTO.Model.ExceptionType timeOff = Belveren.WTO.Persistence.ExceptionTypeRepository.FindById(timeOffId);
            if(IsNull(timeOff))
            {
                return string.Empty;
            }
            return timeOff.Name;
        }

        public Employee[] GetAllReportingToEmployees(Employee currentEmployee)
        {
            Employee[] emps = EmployeeRepository.FindByReportingTo(currentEmployee.Identity.ToString());

            return emps;
        }


        /// <summary>
        /// This method returns true if the employee has subscribed a particular email notification for this approval and false id not
        /// </summary>
        /// <param name="notificationType"></param>
        /// <returns></returns>
        protected bool IsEmployeeHavingEmailNotification(Constants.NotificationType notificationType,string employeeId)
        {
            bool status = false;
            EmployeeEmailNotification[] employeeNotifications = EmployeeEmailNotificationRepository.FindByEmployeeId(employeeId);
            foreach (EmployeeEmailNotification notification in employeeNotifications)
            {
                if (notification.EmailNotifications.Equals(notificationType))
                {
                    status = true;
                    break;
                }
            }
            return status;
        }
		#endregion
	}
}
