using System;
using System.Collections;
using Belveren.Platform.Model;
using Belveren.WTO.Model;
using Belveren.WTO.Persistence;
using Belveren.WTO.Util;

namespace Belveren.WTO.UI.Helper
{

	/// <summary>
	/// Helper class to facilitate email notification for TimeOff
	/// </summary>
	public class TimeOffEmailNotificationHelper
	{
		private string currentEmployeeId;
		private Constants.NotificationType notificationType;
		private TimeoffRequest timeoff;
		private string emailTo;
		private string toEmployeeId;
		
		/// <summary>
		/// currentEmployeeId is the acting user; for Approved and Rejected it is named as the
		/// approver.
		/// </summary>
		public TimeOffEmailNotificationHelper(Constants.NotificationType notificationType, TimeoffRequest timeoff, string currentEmployeeId)
		{
			this.currentEmployeeId = currentEmployeeId;
			this.notificationType = notificationType;
			this.timeoff = timeoff;
		}

		/// <summary>
		/// Checks if any Email notification has been set and sends mail with 
		/// the related event raised.
		/// </summary>
		public void SendNotificationMail()
		{
			// This must run before the subscription check, since it sets toEmployeeId and emailTo.
			Hashtable tableParam = AddParameters();
			// Checking whether the employee has subscribed to the notification type
			// Sending mails only if notification has been set
			if(!IsEmployeeHavingEmailNotification(notificationType))
				return;

			EmailHandler.ComposeEmailContentAndSend(notificationType, tableParam, emailTo);
		}
	
		/// <summary>
		/// Adds parameters for templates those are common too all the notification type.
		/// </summary>
		/// <returns></returns>
		private Hashtable AddParameters()
		{
			// Variables decalaration
			string url = WTOUtility.GetLoginUrl(); //Url to approver or Supervisor to approve
			// Indexed by TimeOffTrackingType: 0 is days, 1 is hours.
			string[] timeUnits = {"Day(s).", "Hour(s)."};
			// Indexed directly by StartDayResolution and EndDayResolution, so they must be 0 to 5.
			// Index 0 yields no text.
			string[] startEndDayResolution = {"", "Full Day Off.", "1/2 Day Off.",
												 "3/4 Day Off.", "1/4 Day Off.",
												 "Partial Day Off"};
			Hashtable tableParam = new Hashtable();
			string supervisor;
			Employee employee;
			Employee approver;
			string comments;
			SystemPreferences pref;
			TimeoffRequestLifecycle[] lifecycle = this.timeoff.LifecycleDetails;
			string endDate = string.Empty;
			//logic

			// Binding url into hashtable, with a return url for submitted requests
			if(notificationType == Constants.NotificationType.Submitted)
				url += "?ReturnUrl=" + Calendar.URL(Calendar.Tab.ApprovalCalendar);
			tableParam.Add("$URL",url);

			//Get toEmployeeId
			this.toEmployeeId = string.Empty;

			//Get the System Preferences 
			pref = SystemPreferencesRepository.GetCurrentPreferences();

			// Only these four types set a recipient. For any other, toEmployeeId stays empty and
			// emailTo stays null.
			switch(Convert.ToInt32(notificationType))
			{
				case (int)Constants.NotificationType.Approved:
				case (int)Constants.NotificationType.Rejected:
				{
					// Set it here coz the employee is approver for employees who approve 
					// the reqeust
					employee = EmployeeRepository.FindById(currentEmployeeId);
					//Approver name
					supervisor = employee.User.FirstName + " " + employee.User.LastName;
					tableParam.Add("$APPROVER", supervisor);
		
					employee = EmployeeRepository.FindById(timeoff.EnteredForId);
					//Employee name
					tableParam.Add("$FIRSTNAME", employee.User.FirstName);
					tableParam.Add("$LASTNAME", employee.User.LastName);

					//Find the approver comments and add
					foreach(TimeoffRequestLifecycle lc in lifecycle)
					{
						// Only the lifecycle entry with LastRecord 1 supplies $COMMENTS. If there
						// is none, the key is absent from the table.
						if(lc.LastRecord.Equals(1))
						{
							comments = lc.ApproverComments;
							tableParam.Add("$COMMENTS", comments);
							break;
						}
					}		
					// Set the email address to email the result
					emailTo = employee.User.Email;
					toEmployeeId = employee.Identity.ToString();
					break;
				}

				case (int)Constants.NotificationType.Submitted:
				case (int)Constants.NotificationType.PendingAction:
				{
					// Set it here coz the supervisor can approve, delegate timeoff actions 
					// for other employees .
					approver = GetSupervisor();
					// Without a supervisor, the recipient and approver fields stay unset, and the
					// subscription check runs against an empty id.
					if(approver == null)
						break;
					//Approver name
					toEmployeeId = approver.Identity.ToString();	
				
					employee = EmployeeRepository.FindById(timeoff.EnteredForId);
					//Employee name
					supervisor = employee.User.FirstName + " " + employee.User.LastName;
					tableParam.Add("$EMPLOYEE", supervisor);
			
					//Approver name
					tableParam.Add("$FIRSTNAME", approver.User.FirstName);
					tableParam.Add("$LASTNAME", approver.User.LastName);

					comments = timeoff.Notes;
					tableParam.Add("$COMMENTS", comments);
			
					// Set the email address to email the details of submitted Timeoff for approval
					emailTo = approver.User.Email;
					break;
				}
			}

			//Adding timeoff details.
			if(timeoff.StartDayResolution == Convert.ToInt32(Constants.TORResolution.Duration))
			{
				tableParam.Add("$STARTDATE", timeoff.StartDate.ToShortDateString() + " - "
					+ startEndDayResolution[timeoff.StartDayResolution] + " : "
					+ GetEndDuration(timeoff.StartDayDuration,EmployeeRepository.FindById(timeoff.EnteredForId).HoursPerDay) +
					" Hours.");
			}
			else
			{
				tableParam.Add("$STARTDATE", timeoff.StartDate.ToShortDateString() + " - "
					+ startEndDayResolution[timeoff.StartDayResolution]);
			}

			// End-day detail is only added for multi-day requests. A single day gives "date - ".
			if(!timeoff.StartDate.Equals(timeoff.EndDate))
			{
				if (timeoff.EndDayResolution == Convert.ToInt32(Constants.TORResolution.Duration))
				{
					endDate = startEndDayResolution[timeoff.EndDayResolution] + " : " 
						+ GetEndDuration(timeoff.EndDayDuration, EmployeeRepository.FindById(timeoff.EnteredForId).HoursPerDay) +
						" Hours.";
				}
				else
				{
					endDate = startEndDayResolution[timeoff.EndDayResolution];
				}
			}
			tableParam.Add("$ENDDATE", timeoff.EndDate.ToShortDateString() + " - " +  endDate);
			tableParam.Add("$DURATION", 
				MyTimeOffStatusRepository.GetDisplayValuesAsPerTrackingType(timeoff.Duration.ToString(), pref.TimeOffTrackingType, 
				EmployeeRepository.FindById(timeoff.EnteredForId).HoursPerDay,true)
				+ " " + timeUnits[pref.TimeOffTrackingType]);
			tableParam.Add("$TIMEOFFTYPE", 
				ExceptionTypeRepository.FindById(timeoff.TimeoffTypeId).Name);

			return tableParam;	
		}

		private string GetEndDuration(double endDuration, double hoursPerDay)
		{
			string result = string.Empty;
			// The duration is a fraction of a day, e.g. 0.5 × 8 hours per day gives "4".
			result = Convert.ToString(endDuration * hoursPerDay);
			return result;
		}


		private Employee GetSupervisor()
		{
			Employee employee = EmployeeRepository.FindById(timeoff.EnteredForId);
			// Go ahead with populating other details
			employee = EmployeeRepository.FindById(employee.ReportingTo);
			return employee;
		}

		/// <summary>
		/// Finds and returns if employee is eligible to receive that type of notification
		/// </summary>
		/// <param name="notificationType"></param>
		/// <returns></returns>
		private bool IsEmployeeHavingEmailNotification(Constants.NotificationType notificationType)
		{
			bool result = false;
			EmployeeEmailNotification[] emailNotification = EmployeeEmailNotificationRepository.FindByEmployeeId(this.toEmployeeId);
			foreach(EmployeeEmailNotification emailNotify in emailNotification)
			{
				if(emailNotify.EmailNotifications.Equals(notificationType))
				{
					result = true;
					break;
				}
			}
			return result;
		}
	}
}
