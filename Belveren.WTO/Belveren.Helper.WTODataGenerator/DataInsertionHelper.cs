/*
 * Turns spreadsheet-style import rows (DataRow values) into stored records: users and their
 * permission types, employees, group memberships, email notification settings, user and system
 * preferences, and per-employee time-off allowances. The time-off path runs CreateTimeOffData over
 * numbered column sets; GetTimeOffDeatils parses each set's accrue and reset schedule onto the
 * named ExceptionType, CreateEmployeeTimeoffs copies that schedule into the employee's
 * EmployeeTimeOffType, and ResetNotAssignedTimeOffs then marks the employee's other allowed types.
 * The static currentEmployee field is shared state: CreateTimeOffData sets it, and GetNumberOfDays
 * reads it to turn hours into days. Several other methods write fixed defaults chosen by role
 * name, such as group memberships and Vacation and Sick allowances.
 */
using Belveren.WTO.Model;
using Belveren.WTO.Persistence;
using Belveren.Platform.Model;
using Belveren.WTO.Util;
using System;
using System.Text;
using System.Data;
using System.Collections;
using log4net;
using System.Threading;
using System.Globalization;
using System.Web.Configuration;
using Belveren.Platform.Util;
using Belveren.WTO.Security;
using System.Web;

namespace Belveren.Helper.WTODataGenerator
{
	/// <summary>
	/// Every member is static, so the static fields declared further down are shared by every
	/// caller in the process.
	/// </summary>
	public class DataInsertionHelper
	{
		public delegate void AsyncDelegate();

		private const string defaultHolidayCalendar = "Holidays for United States";	
		/// <summary>
		/// Resolves a holiday calendar name to its identity string, falling back to the calendar
		/// named by defaultHolidayCalendar when the requested name is not found.
		/// </summary>
		internal static string GetHolidayCalendarId(string holidayCalendarName)
		{
			HolidayCalendar holidayCalendar = HolidayCalendarRepository.FindByName(holidayCalendarName);

			if (holidayCalendar == null)
			{
				holidayCalendar = HolidayCalendarRepository.FindByName(defaultHolidayCalendar);
			}

			return holidayCalendar.Identity.ToString();
		}

		/// <summary>
		/// Converts a slash-separated list of day names into DayOfWeek numbers joined by '|', with
		/// a trailing '|'. Example: "Sat/Sun" gives "6|0|". Empty input gives an empty string.
		/// </summary>
		internal static string GetDaysOff(string inputDaysOff)
		{
			string daysOff = string.Empty;
			if (inputDaysOff.Length > 0)
			{
				string[] daysString = inputDaysOff.Split('/');
				StringBuilder sbDaysOff = new StringBuilder();
				DayOfWeek[] days = Constants.GetAllDays();
				DayOfWeek dayOfWeek = DayOfWeek.Sunday;
				string inputDayValue = string.Empty;
				foreach (string day in daysString)
				{
					// A part of exactly three letters is compared with the first three letters of
					// each day name, and any other length with the full name, both in lower case.
					// "Sat" or "saturday" match, "Satur" does not.
					foreach (DayOfWeek _dayOfWeek in days)
					{
						if (day.Length == 3)
						{
							inputDayValue = _dayOfWeek.ToString().Substring(0, 3).ToLower();
						}
						else
						{
							inputDayValue = _dayOfWeek.ToString().ToLower();
						}
						if (day.ToLower().Equals(inputDayValue))
						{
							dayOfWeek = _dayOfWeek;
							break;
						}
					}
					// A part that matches no day is not skipped: dayOfWeek keeps the last matched
					// day, or Sunday (0) if nothing has matched yet, and that number is appended.
					if (sbDaysOff.Length > 0)
					{
						sbDaysOff.Append("|");
					}
					sbDaysOff.Append(((int)dayOfWeek).ToString());
				}
				if (sbDaysOff.Length > 0)
				{
					sbDaysOff.Append("|");
				}
				daysOff = sbDaysOff.ToString();
			}
			return daysOff;
		}

		/// <summary>
		/// Replaces the employee's group memberships with those listed in the row's numbered column
		/// pairs: Category1/Groups1, Category2/Groups2, and so on.
		/// </summary>
		internal static void CreateGroupData(DataRow row, string employeeId, User user, DataLog importLog)
		{
			int categoryIncrementor = 1;
			string category;
			string groupName;
			// Every existing association for the employee is removed first, so the row's columns
			// alone decide the final memberships.
			EmployeeGroupAssociationRepository.DeleteByEmployeeId(employeeId);
			while (true)
			{
				ArrayList groupNames = new ArrayList();
				category = "Category" + categoryIncrementor.ToString();
				groupName = "Groups" + categoryIncrementor.ToString();
				try
				{					
					// The group cell holds several group names separated by '/'. Reading a column
					// that does not exist throws, which is how the loop finds its end.
					groupNames.AddRange(row[groupName].ToString().Trim().Split('/'));
					CreateCategoryAndGroup(row[category].ToString().Trim(), groupNames, employeeId, user, importLog);
					categoryIncrementor++;
				}
				catch (ValidationException)
				{					
					categoryIncrementor++;
				}
				catch(Exception)
				{
					break;
				}
			}
		}
		/// <summary>
		/// Adds the employee to each listed group of the named group set. Group names are matched
		/// case-insensitively. An unknown set or group is logged against the importing user and
		/// skipped, except when the name is empty, which is skipped without logging.
		/// </summary>
		private static void CreateCategoryAndGroup(string category, ArrayList groups, string employeeId, User user, DataLog importLog)
		{
			GroupSet groupSet = GroupSetRepository.FindByName(category);
			Group group;
			if (groupSet == null)
			{
				if (category.Length > 0)
				{
					importLog.AppendLog(user.UserName, "Category \"" + category + "\" does not exist in the system. Can not import category details. ");
				}				
				return;
			}
			// The group set is saved once before any employee is added, and saved again after each
			// group receives the employee.
			GroupSetRepository.SaveGroupSetAndIsNew(groupSet, user.Identity.ToString(), true);
			foreach (string groupName in groups)
			{
				group = null;
				foreach (Group grp in groupSet.Groups)
				{
					if (grp.Name.ToLower().Equals(groupName.ToLower()))
					{
						group = grp;
						break;
					}
				}
				if (group == null)
				{
					if (groupName.Length > 0)
					{
						importLog.AppendLog(user.UserName, "Group \"" + groupName + "\" does not exist in the system. Can not import group details. ");
					}
					continue;
				}
				group.AddEmployee(employeeId, groupSet.Identity.ToString());
				GroupSetRepository.SaveGroupSet(groupSet, user.Identity.ToString());
			}			
		}

		/// <summary>
		/// Reads the system-wide time-off tracking mode. Outside a web request it queries the
		/// preferences on every access. Inside one it caches the value in application state on
		/// first use, so a later change to the preferences is not seen until that entry is cleared.
		/// </summary>
		internal static Constants.TrackingTimeOffType TimeOffTrackingType
		{
			get
			{
				Constants.TrackingTimeOffType timeOffType;
				SystemPreferences systemPreferences = null;
				if (System.Web.HttpContext.Current == null)
				{
					systemPreferences = SystemPreferencesRepository.GetCurrentPreferences();
					timeOffType = (Constants.TrackingTimeOffType)systemPreferences.TimeOffTrackingType;
				}
				else
				{
					if (System.Web.HttpContext.Current.Application["TimeOffTrackingType"] == null)
					{
						systemPreferences = SystemPreferencesRepository.GetCurrentPreferences();
						System.Web.HttpContext.Current.Application["TimeOffTrackingType"] = systemPreferences.TimeOffTrackingType;
					}
					timeOffType = (Constants.TrackingTimeOffType)System.Web.HttpContext.Current.Application["TimeOffTrackingType"];
				}
				return timeOffType;
			}
		}
		/// <summary>
		/// Reads numbered time-off column sets (TimeOffType1, AsOfDate1, InitialBalance1, ... then
		/// TimeOffType2, ...) until a column is missing. For each set whose type exists, it stores
		/// an employee allowance, then marks the employee's previously allowed types that the row
		/// did not name.
		/// </summary>
		internal static void CreateTimeOffData(DataRow row, Employee employee, DataLog importLog)
		{
			string timeOffType = string.Empty;
			// Must be set before GetTimeOffDeatils and GetNumberOfDays run, because hour-based
			// values are divided by this employee's HoursPerDay.
			currentEmployee = employee;
			int timeOffIncrementor = 1;
			string timeOffTypeName,asOfDateName,initialBalanceName,initialBalanceType,defaultAccrueName,accrueOnName,accrueValueName,defaultResetName,resetOnName,resetValueTypeName,resetValueName;
			ArrayList timeOffsList = new ArrayList();
			while (true)
			{
				timeOffTypeName = "TimeOffType" + timeOffIncrementor.ToString();
				asOfDateName = "AsOfDate" + timeOffIncrementor.ToString();
				initialBalanceName = "InitialBalance" + timeOffIncrementor.ToString();
				initialBalanceType = "InitialBalanceType" + timeOffIncrementor.ToString();
				defaultAccrueName = "DefaultAccrue" + timeOffIncrementor.ToString();
				accrueOnName = "AccrueOn" + timeOffIncrementor.ToString();
				accrueValueName = "AccrueValue" + timeOffIncrementor.ToString();
				defaultResetName = "DefaultReset" + timeOffIncrementor.ToString();
				resetOnName = "ResetOn" + timeOffIncrementor.ToString();
				resetValueTypeName = "ResetValueType" + timeOffIncrementor.ToString();
				resetValueName = "ResetValue" + timeOffIncrementor.ToString();
				try
				{
					timeOffType = row[timeOffTypeName].ToString();
					// Every value except the type name is lower-cased here, so the month and day
					// parsers further down only need lower-case keys.
					ExceptionType exception = GetTimeOffDeatils(timeOffType,row[initialBalanceName].ToString().ToLower(),row[defaultAccrueName].ToString().ToLower(),
						row[accrueOnName].ToString().ToLower(),row[accrueValueName].ToString().ToLower(),row[defaultResetName].ToString().ToLower(),
						row[resetOnName].ToString().ToLower(),row[resetValueTypeName].ToString().ToLower(),row[resetValueName].ToString().ToLower());
					// The name is recorded even when no ExceptionType has that name. That keeps
					// any existing allowance with that name from being reset below.
					timeOffsList.Add(timeOffType);

					if (exception != null)
					{
						string initialDays = string.Empty;
						if (row[initialBalanceName].ToString().Length > 0)
						{
							// The initial balance goes through GetNumberOfDays, so in hours mode
							// 16 with HoursPerDay 8 is stored as 2.
							initialDays = GetNumberOfDays(row[initialBalanceName].ToString()).ToString();
						}
						CreateEmployeeTimeoffs(employee, timeOffType, row[asOfDateName].ToString(), initialDays, exception, row[initialBalanceType].ToString(), importLog);
					}
				}
				catch(ArgumentException ex)
				{					
					log.Debug("No Time Off Information", ex);
					break;
				}
				catch (Exception ex)
				{
					// Parsing failures carry a message with a {0} placeholder (see
					// GetEffectiveDay), which is filled here with the time-off type name before
					// logging. The loop then continues with the next number.
					importLog.AppendLog(employee.UserName, string.Format(ex.Message, timeOffType));
					log.Debug("Invalid Time Off deatils", ex);
				}
				timeOffIncrementor++;
			}
			ResetNotAssignedTimeOffs(timeOffsList, employee.Identity.ToString());
		}
		/// <summary>
		/// Parses the balance type case-insensitively after removing spaces, so "fixed" yields
		/// FIXED.
		/// </summary>
		static Constants.AllowedDaysType GetInitialBalanceType(string initialBalanceType)
		{
			return (Constants.AllowedDaysType)(Enum.Parse(typeof(Constants.AllowedDaysType), initialBalanceType.Replace(" ", string.Empty), true));
		}
		/// <summary>
		/// Sets IsAllowed from 1 to 2 on each of the employee's time-off records whose type name is
		/// not in newTimeOffs. Records with any other IsAllowed value are left alone.
		/// </summary>
		private static void ResetNotAssignedTimeOffs(ArrayList newTimeOffs, string employeeId)
		{
			EmployeeTimeOffType[] oldTimeOffs = EmployeeTimeOffTypeRepository.FindByEmployeeId(employeeId);
			ArrayList list = new ArrayList();
			foreach (EmployeeTimeOffType timeOffType in oldTimeOffs)
			{
				if (!newTimeOffs.Contains(timeOffType.TimeOffName) && timeOffType.IsAllowed == 1)
				{
					timeOffType.IsAllowed = 2;
					BaseRepository.Save(timeOffType);
				}
			}
		}
		/// <summary>
		/// Loads the ExceptionType with the given name and overwrites its accrue and reset settings
		/// in memory from the row's values. Returns null when no type has that name. The caller
		/// then copies these fields into the employee's own record.
		/// </summary>
		private static ExceptionType GetTimeOffDeatils(string timeOffType, string allowedDays, string defaultAccrue, string accrueOn, string accrueDays, string defaultReset, string resetOn, string resetValueType, string resetDays)
		{
			ExceptionType exception = null;
			try
			{
				exception = ExceptionTypeRepository.FindByName(timeOffType);
				if (exception == null)
				{
					return exception;
				}
				// A blank initial balance turns off both accrual and reset and zeroes their
				// schedule fields. With a balance present, the accrue and reset columns are
				// interpreted.
				if (allowedDays.Trim().Length > 0)
				{
					// Only "maximum" selects reset value type 1; every other text, including
					// blank, selects 0.
					if (resetValueType.ToLower().Equals("maximum"))
					{						
						exception.ResetValueType = 1;
					}
					else
					{
						exception.ResetValueType = 0;
					}
					// An accrue value outside these five cases leaves the type's existing accrue
					// settings unchanged.
					switch (defaultAccrue.ToLower())
					{
						case "weekly":
							exception.DefaultAccrueType = (int)AccuralAndResetPeriodType.PeriodType.Weekly;
							exception.AccrueEffectiveDay = GetEffectiveDay(AccuralAndResetPeriodType.PeriodType.Weekly, accrueOn);
							exception.AccrueNumDays = GetNumberOfDays(accrueDays);
							exception.AccrueYearlyMonth = 0;
							break;
						case "semimonthly":
							exception.DefaultAccrueType = (int)AccuralAndResetPeriodType.PeriodType.Semimonthly;
							exception.AccrueEffectiveDay = GetEffectiveDay(AccuralAndResetPeriodType.PeriodType.Semimonthly, accrueOn);
							exception.AccrueNumDays = GetNumberOfDays(accrueDays);
							exception.AccrueYearlyMonth = 0;
							break;
						case "monthly":
							exception.DefaultAccrueType = (int)AccuralAndResetPeriodType.PeriodType.Monthly;
							exception.AccrueEffectiveDay = GetEffectiveDay(AccuralAndResetPeriodType.PeriodType.Monthly, accrueOn);
							exception.AccrueNumDays = GetNumberOfDays(accrueDays);
							exception.AccrueYearlyMonth = 0;
							break;
						case "yearly":
							exception.DefaultAccrueType = (int)AccuralAndResetPeriodType.PeriodType.Yearly;
							exception.AccrueEffectiveDay = GetEffectiveDay(AccuralAndResetPeriodType.PeriodType.Yearly, accrueOn);
							exception.AccrueNumDays = GetNumberOfDays(accrueDays);
							// A yearly schedule also needs a month. accrueOn is text such as "jan
							// 15" or "15-jan"; the month part goes to GetYearlyMonth and the day
							// part to GetEffectiveDay.
							exception.AccrueYearlyMonth = GetYearlyMonth(accrueOn.ToLower());
							break;
						case "no":
							exception.DefaultAccrueType = (int)AccuralAndResetPeriodType.PeriodType.No;
							break;
							
					}
					// A reset value outside these five cases leaves the existing reset settings
					// unchanged.
					switch (defaultReset.ToLower())
					{
						case "weekly":
							exception.DefaultResetType = (int)AccuralAndResetPeriodType.PeriodType.Weekly;
							exception.ResetEffectiveDay = GetEffectiveDay(AccuralAndResetPeriodType.PeriodType.Weekly, resetOn);
							exception.ResetNumDays = GetNumberOfDays(resetDays);
							exception.ResetYearlyMonth = 0;
							break;
						case "semimonthly":
							exception.DefaultResetType = (int)AccuralAndResetPeriodType.PeriodType.Semimonthly;
							exception.ResetEffectiveDay = GetEffectiveDay(AccuralAndResetPeriodType.PeriodType.Semimonthly, resetOn);
							exception.ResetNumDays = GetNumberOfDays(resetDays);
							exception.ResetYearlyMonth = 0;
							break;
						case "monthly":
							exception.DefaultResetType = (int)AccuralAndResetPeriodType.PeriodType.Monthly;
							exception.ResetEffectiveDay = GetEffectiveDay(AccuralAndResetPeriodType.PeriodType.Monthly, resetOn);
							exception.ResetNumDays = GetNumberOfDays(resetDays);
							exception.ResetYearlyMonth = 0;
							break;
						case "yearly":
							exception.DefaultResetType = (int)AccuralAndResetPeriodType.PeriodType.Yearly;
							exception.ResetEffectiveDay = GetEffectiveDay(AccuralAndResetPeriodType.PeriodType.Yearly, resetOn);
							exception.ResetNumDays = GetNumberOfDays(resetDays);
							exception.ResetYearlyMonth = GetYearlyMonth(resetOn);
							break;
						case "no":
							exception.DefaultResetType = (int)AccuralAndResetPeriodType.PeriodType.No;
							break;
					}
				}
				else
				{
					exception.DefaultResetType = (int)AccuralAndResetPeriodType.PeriodType.No;
					exception.DefaultAccrueType = (int)AccuralAndResetPeriodType.PeriodType.No;
					exception.DefaultResetType = (int)AccuralAndResetPeriodType.PeriodType.No;
					exception.AccrueEffectiveDay = 0;
					exception.AccrueYearlyMonth = 0;
					exception.AccrueNumDays = 0;
					exception.ResetEffectiveDay = 0;
					exception.ResetYearlyMonth = 0;
					exception.ResetNumDays = 0;
				}				
			}
			catch(Exception e)
			{
				// Rethrowing as a plain Exception keeps the message but changes the type. An
				// ArgumentException raised in here therefore reaches CreateTimeOffData's general
				// handler and does not stop its loop.
				throw new Exception(e.Message);
			}
			return exception;
		}
		/// <summary>
		/// Converts the "on" text into a stored day number that depends on the period. Weekly: day
		/// name to DayOfWeek number ("mon" gives 1). Semimonthly: the number before '&amp;'
		/// ("1&amp;15" gives 1). Monthly: the number itself. Yearly: the clamped day of the month.
		/// </summary>
		private static int GetEffectiveDay(AccuralAndResetPeriodType.PeriodType periodType, string accrueOn)
		{
			int effectiveDay = 0;
			try
			{
				switch (periodType)
				{
					case AccuralAndResetPeriodType.PeriodType.Weekly:
						// A three-letter abbreviation is expanded to the full DayOfWeek name
						// first, because Enum.Parse accepts only full names.
						if (accrueOn.Length == 3)
						{
							string[] daysList = Enum.GetNames(typeof(DayOfWeek));
							foreach (string dayName in daysList)
							{
								if (dayName.Substring(0, 3).ToLower().Equals(accrueOn.ToLower()))
								{
									accrueOn = dayName;
									break;
								}
							}
						}
						effectiveDay = (int)Enum.Parse(typeof(DayOfWeek), accrueOn, true);
						break;
					case AccuralAndResetPeriodType.PeriodType.Semimonthly:
						effectiveDay = 1;
						effectiveDay = Convert.ToInt32(accrueOn.Split('&')[0]);
						break;
					case AccuralAndResetPeriodType.PeriodType.Monthly:
						effectiveDay = 1;
						effectiveDay = Convert.ToInt32(accrueOn);
						break;
					case AccuralAndResetPeriodType.PeriodType.Yearly:
						effectiveDay = GetYearlyEffectiveDay(accrueOn.ToLower());						
						break;
				}
			}
			catch
			{
				// The {0} in this message is intentional: CreateTimeOffData passes the message to
				// string.Format with the time-off type name. Any parse failure ends up with this
				// one message.
				throw new Exception("Invalid details for \"{0}\" time off type. ");
			}
			return effectiveDay;
		}
		/// <summary>
		/// Normalises yearly text to [month, day]. "jan 15" splits on the space as is. Anything
		/// that does not give two space-separated parts is split on '-' and swapped, so "15-jan"
		/// also gives ["jan", "15"]. Text with neither separator throws on index 1.
		/// </summary>
		private static string[] GetEffectiveValues(string valueText)
		{
			string[] values = valueText.Split(' ');
			string[] splitValues; 
			if (values.Length != 2)
			{
				splitValues = valueText.Split('-');
				values = new string[2];
				values[0] = splitValues[1];
				values[1] = splitValues[0];
			}
			return values;
		}
		/// <summary>
		/// Returns the day of the yearly date, capped at the month's length taken from a fixed
		/// table in which February has 28 days. Example: "feb 30" gives 28. An unknown month name
		/// returns the day as written.
		/// </summary>
		private static int GetYearlyEffectiveDay(string valueText)
		{
			string[] values = GetEffectiveValues(valueText);
			
			int effectiveDay = Convert.ToInt32(values[1]);
			Hashtable monthToDaysTable = new Hashtable();
			monthToDaysTable.Add("january", "31");
			monthToDaysTable.Add("jan", "31");
			monthToDaysTable.Add("february", "28");
			monthToDaysTable.Add("feb", "28");
			monthToDaysTable.Add("march", "31");
			monthToDaysTable.Add("mar", "31");
			monthToDaysTable.Add("april", "30");
			monthToDaysTable.Add("apr", "30");
			monthToDaysTable.Add("may", "31");
			monthToDaysTable.Add("june", "30");
			monthToDaysTable.Add("jun", "30");
			monthToDaysTable.Add("july", "31");
			monthToDaysTable.Add("jul", "31");
			monthToDaysTable.Add("august", "31");
			monthToDaysTable.Add("aug", "31");
			monthToDaysTable.Add("september", "30");
			monthToDaysTable.Add("sep", "30");
			monthToDaysTable.Add("october", "31");
			monthToDaysTable.Add("oct", "31");
			monthToDaysTable.Add("november", "30");
			monthToDaysTable.Add("nov", "30");
			monthToDaysTable.Add("december", "31");
			monthToDaysTable.Add("dec", "31");

			// Hashtable lookups are case-sensitive, so this match relies on the lower-casing done
			// by the callers.
			if (monthToDaysTable[values[0]] != null)
			{
				if (effectiveDay > Convert.ToInt32(monthToDaysTable[values[0]].ToString()))
				{
					effectiveDay = Convert.ToInt32(monthToDaysTable[values[0]].ToString());
				}
			}
			return effectiveDay;
		}		
		/// <summary>
		/// Parses a number and, when tracking is in hours, converts it to days with the current
		/// employee's HoursPerDay. Example: 12 hours at 8 hours per day gives 1.5. In days mode the
		/// value is returned unchanged.
		/// </summary>
		private static double GetNumberOfDays(string itemValue)
		{
			double days = 0;
			days = Convert.ToDouble(itemValue);
			days = TimeOffTrackingType == Constants.TrackingTimeOffType.Hours ? days / currentEmployee.HoursPerDay : days;
			return days;
		}
		/// <summary>
		/// Maps the month part of yearly text to 1 to 12. An unrecognised month yields 1.
		/// </summary>
		private static int GetYearlyMonth(string valueText)
		{
			int yearlyMonth = 1;
			string[] values = GetEffectiveValues(valueText);
			Hashtable monthToDaysTable = new Hashtable();
			monthToDaysTable.Add("january", "1");
			monthToDaysTable.Add("jan", "1");
			monthToDaysTable.Add("february", "2");
			monthToDaysTable.Add("feb", "2");
			monthToDaysTable.Add("march", "3");
			monthToDaysTable.Add("mar", "3");
			monthToDaysTable.Add("april", "4");
			monthToDaysTable.Add("apr", "4");
			monthToDaysTable.Add("may", "5");
			monthToDaysTable.Add("june", "6");
			monthToDaysTable.Add("jun", "6");
			monthToDaysTable.Add("july", "7");
			monthToDaysTable.Add("jul", "7");
			monthToDaysTable.Add("august", "8");
			monthToDaysTable.Add("aug", "8");
			monthToDaysTable.Add("september", "9");
			monthToDaysTable.Add("sep", "9");
			monthToDaysTable.Add("october", "10");
			monthToDaysTable.Add("oct", "10");
			monthToDaysTable.Add("november", "11");
			monthToDaysTable.Add("nov", "11");
			monthToDaysTable.Add("december", "12");
			monthToDaysTable.Add("dec", "12");
			if (monthToDaysTable[values[0]] != null)
			{
					yearlyMonth = Convert.ToInt32( monthToDaysTable[values[0]].ToString());						
			}
			return yearlyMonth;
		}

		/// <summary>
		/// Returns the licenses still free, plus one when the named user is already an enabled
		/// employee. That way the seat this employee already holds counts as available when their
		/// row is imported again.
		/// </summary>
		internal static int GetRemaingLicense(string userName)
		{
			Employee employee = EmployeeRepository.FindByUserName(userName);
			int extraLicense = 0;
			if (employee != null)
			{
				if (employee.Enabled)
				{
					extraLicense++;
				}
			}
			WTOLicense license = new WTOLicense();
			license.ValidateLicense();
			return license.NumberOfRemainingLicense + extraLicense;
		}
		#region PRIVATE_METHODS

		/// <summary>
		/// Picks the identity of the employee to report to. The supervisor is looked up first among
		/// this import's new employees, keyed by the supervisor text, and then by user name. A
		/// supervisor without the Supervisor permission on Employee is replaced by the "admin"
		/// employee if it has that permission, otherwise by the first supervisor found, and the
		/// substitution is logged.
		/// </summary>
		private static string GetReportingTo (Employee employee,Hashtable newEmployees,string supervisor,DataLog importLog, string userName)
		{			
			bool supervisorFound = false;
			Employee supervisorEmployee =(Employee) newEmployees[supervisor];
			if (supervisorEmployee == null)
			{
				User user = UserRepository.FindByUserName (supervisor);
				if (user != null)
				{
					supervisorEmployee = EmployeeRepository.FindByUserId (user.Identity.ToString ());
				}
			}
			if (supervisorEmployee != null)
			{
				// ReportingTo is set on the passed employee before the permission check, but the
				// returned identity is the fallback's when a substitution happens.
				employee.ReportingTo = supervisorEmployee.Identity.ToString ();
				supervisorFound = IsHavingSupervisorPermission (supervisorEmployee);
				if (!supervisorFound)
				{
					supervisorEmployee = null;
				}
			}
			if (supervisorEmployee == null)
			{				
				Employee admin = EmployeeRepository.FindByUserName ("admin");
				if (admin != null)
				{
					supervisorFound = IsHavingSupervisorPermission (admin);
					if (supervisorFound)
					{
						supervisorEmployee = admin;
					}
				}
				if (supervisorEmployee == null)
				{
					supervisorEmployee = GetFirstSupervisor();
				}
				importLog.AppendLog (userName, "Requested supervisor \"" + supervisor + "\" not available, changed to \"" + supervisorEmployee.UserName +"\". ");				
			}
			return supervisorEmployee.Identity.ToString ();
		}
		/// <summary>
		/// Returns true only when the employee's user has the Supervisor action on Employee among
		/// its actions.
		/// </summary>
		public static bool IsHavingSupervisorPermission (Employee employee)
		{			
			bool isFound = true;
			User user = employee.User;
			Actions permissionItem = new Actions ();
			Belveren.WTO.Security.Action action = Belveren.WTO.Security.Action.GetAction (Constants.ActionId.Supervisor, Constants.ActionItemId.Employee);
			if (!user.Actions ().Contains (action))
			{
				isFound = false;
			}
			return isFound;
		}
		private static bool IsUserExists(string userName)
		{
			User user = UserRepository.FindByUserName (userName);
			if (user != null)
			{
				return true;
			}
			return false;
		}				
		/// <summary>
		/// Without import, the join date is the first day of the month five months ago: if today is
		/// the 20th, AddMonths(-5) then AddDays(-19) lands on the 1st. With import, dateHired is
		/// parsed with the invariant culture, whose short date pattern is month/day/year.
		/// </summary>
		private static DateTime GetJoinDate (bool isDataImport, string dateHired)
		{
			DateTime joinDate;
			if(!isDataImport)
			{
				joinDate = System.DateTime.Today.AddMonths (-5);
				joinDate = joinDate.AddDays (- joinDate.Day + 1);
			}
			else
			{
				joinDate = Convert.ToDateTime(dateHired, DateTimeFormatInfo.InvariantInfo);
			}
			return joinDate;
		}
		private static DateTime GetJoinDate ()
		{
			return GetJoinDate (false, string.Empty);
		}
		private static bool IsNullOrEmptyString (string approverId)
		{
			return (approverId == null || string.Empty == approverId);
		}
		private static bool NoRoleIDGiven (string roleidWorkflow)
		{
			return (roleidWorkflow != null && roleidWorkflow != string.Empty);
		}
		
		#endregion

		#region EMPLOYEE CREATION

		/// <summary>
		/// Finds the employee type with this name or creates and saves an enabled one whose name
		/// and description are both the given text.
		/// </summary>
		internal static EmployeeType CreateEmployeeType(string employeeTypeName)
		{
			EmployeeType employeeType = new EmployeeType();
			EmployeeType et = EmployeeTypeRepository.FindByName(employeeTypeName);
			if (et == null)
			{
				employeeType.Enabled = true;
				employeeType.Description = employeeTypeName;
				employeeType.Name = employeeTypeName;
				BaseRepository.Save(employeeType);
			}
			else
			{
				employeeType = et;
			}
			return employeeType;
		}

		/// <summary>
		/// Returns the employee of the first user, in the repository's FindAll order, who holds any
		/// permission type containing the Supervisor action on Employee. Returns null when none is
		/// found.
		/// </summary>
		private static Employee GetFirstSupervisor ()
		{
			ArrayList supervisorPermList = new ArrayList();
			ArrayList usersList = new ArrayList();
			PermissionType[] permissions = PermissionTypeRepository.FindAll();
			foreach (PermissionType permission in permissions)
			{
				if (!supervisorPermList.Contains(permission.Identity.ToString()) &&  permission.Contains (Belveren.WTO.Security.Action.GetAction (Constants.ActionId.Supervisor, Constants.ActionItemId.Employee)))
				{
					supervisorPermList.Add(permission.Identity.ToString());
				}
			}
			string employeeId = string.Empty;
			UserPermissionTypeAssociation[] userPermissions = UserPermissionTypeAssociationRepository.FindAll ();
			foreach (UserPermissionTypeAssociation association in userPermissions)
			{
				if (!usersList.Contains(association.UserId) && supervisorPermList.Contains(association.PermissionTypeId))
				{ 
					usersList.Add(association.UserId);
					employeeId = association.UserId;
					break;
				}
			}
			Employee employee = null;
			if (!employeeId.Equals(string.Empty))
			{
				employee = EmployeeRepository.FindByUserId(employeeId);
			}
			return employee;
		}
				
		#region USER DETAILS IMPORT

		/// <summary>
		/// Overwrites the user's password, names and e-mail from the row, and replaces all of the
		/// user's permission types with the single type named in the PermissionType column.
		/// </summary>
		private static void UpdateUserWithPermission(User user, DataRow row)
		{
			user.Authentication.Password = row["Password"].ToString();
			user.FirstName = row["FirstName"].ToString();
			user.LastName = row["LastName"].ToString();
			user.Email = row["E-mail"].ToString();
			
			user.ClearPermissionTypes();
			user.AddPermissionType (PermissionTypeRepository.FindByName(row["PermissionType"].ToString()));
			BaseRepository.Save(user);
		}
		/// <summary>
		/// Builds a user from the row's columns. Under Windows authentication the row's password is
		/// ignored and a fixed literal is stored in its place.
		/// </summary>
		internal static User CreateUserWithPermissions(string username, DataRow row, ref string message)
		{
			string password = row["Password"].ToString();
			string firstName = row["FirstName"].ToString();
			string lastName = row["LastName"].ToString();
			string email = row["E-mail"].ToString();
			string role = row["PermissionType"].ToString();
			if (WTOUtility.GetAuthenticationMode() == AuthenticationMode.Windows)
			{
				password = "password";
			}
			return CreateUserWithPermissions(username, password, firstName, lastName, email, role, ref message);			
		}
		private static User CreateUserWithPermissions(string username, string password, string firstName, string lastName, string email, string role, ref string message)
		{
			User user = AddUser(username, password, role, firstName, lastName, email, ref message);	
			return user;
		}
		/// <summary>
		/// Creates or updates the user with this name. permissionString holds permission type names
		/// separated by '/'; names that match no type are dropped without notice.
		/// </summary>
		private static User AddUser(string name, string password, string permissionString, string firstName, string lastName, string email, ref string message)
		{
			string[] permissionStrings = permissionString.Split('/');
			ArrayList permissionTypes = new ArrayList();
			foreach (string permissionvalue in permissionStrings)
			{
				PermissionType foundPermission = PermissionTypeRepository.FindByName (permissionvalue);
				if (foundPermission != null)
				{
					permissionTypes.Add (foundPermission);
				}
			}
			User user = UserRepository.FindByUserName(name);
			Authentication authentication = null;
			if (user == null)
			{
				// For a new user the Authentication record is saved before it is attached, and all
				// the listed permission types are added.
				user = new User();
				
				authentication = new Authentication(name, password);
				BaseRepository.Save(authentication);
				user.Authentication = authentication;
				foreach (PermissionType permissionType in permissionTypes)
				{
					user.AddPermissionType (permissionType);
				}
			}
			else
			{
				user.Authentication.UserName = name;
				user.Authentication.Password = password;
				
				ArrayList permissionIdList = new ArrayList();
				foreach (PermissionType permissionType in permissionTypes)
				{
					permissionIdList.Add (permissionType.Identity.ToString());
				}
				BaseRepository.Save(user.Authentication);
				// For an existing user the new permission set is validated first. Only if it
				// passes are associations reconciled: those not in the new set are deleted and
				// missing ones added, matching by exact, case-sensitive type name.
				ValidationResult result = user.PermissionTypeValidation(permissionIdList);
				if (result.IsValid)
				{
					UserPermissionTypeAssociation[]  associations = UserPermissionTypeAssociationRepository.FindByUserId (user.Identity.ToString ());
					bool permissionFound;
					foreach (UserPermissionTypeAssociation association in associations)
					{
						permissionFound = false;
						foreach (PermissionType permissionType in permissionTypes)
						{
							if (association.PermissionType.Name.Equals(permissionType.Name))
							{
								permissionFound = true;
								break;
							}
						}
						if (!permissionFound)
						{
							BaseRepository.Delete (association);
						}
					}
					foreach (PermissionType permissionType in permissionTypes)
					{
						bool associationFound = false;
						foreach (UserPermissionTypeAssociation association in associations)
						{
							if (association.PermissionType.Name.Equals(permissionType.Name))
							{
								associationFound = true;
								break;
							}
						}
						if (!associationFound)
						{
							user.AddPermissionType (permissionType);
						}
					}
				}
				else
				{
					// On failed validation the messages go back through the ref parameter and the
					// current permissions stay. The name and e-mail updates below still get saved.
					message = result.AllMessagesAsString (String.Empty);
				}				
			}
			
			user.FirstName = firstName;
			user.LastName = lastName;
			user.Email = email;
			user.UserName = name;
			BaseRepository.Save(user);
			return user;
		}
		#endregion

		#region CREATE USER PREFERENCES
		/// <summary>
		/// Returns true when any '/'-separated permission type name refers to a type that contains
		/// the Supervisor action on either Employee or User. Unknown names are ignored.
		/// </summary>
		internal static bool HasSupervisorPermission(string permissionString)
		{
			string[] permissionStrings = permissionString.Split('/');
			PermissionType permission;
			foreach (string permissionvalue in permissionStrings)
			{
				permission = PermissionTypeRepository.FindByName(permissionvalue);
				if (permission != null)
				{
					if (permission.Contains(Belveren.WTO.Security.Action.GetAction(Constants.ActionId.Supervisor, Constants.ActionItemId.Employee)) || permission.Contains(Belveren.WTO.Security.Action.GetAction(Constants.ActionId.Supervisor, Constants.ActionItemId.User)))
					{
						return true;
					}
				}
			}
			return false;
		}
		#endregion

		/// <summary>
		/// Loads or creates the employee's user preferences and sets the date format and records
		/// per page, overwriting any existing values.
		/// </summary>
		internal static void CreateUserPreferences(string employeeId)
		{
			UserPreferences userPreferences = UserPreferencesRepository.FindByEmployeeId(employeeId);
			if (userPreferences == null)
			{
				userPreferences = UserPreferencesRepository.LoadInstance(new DomainIdentity());
			}
			userPreferences.ETTDateFormat = "MM/dd/yyyy";
			userPreferences.RecordsPerPage = 10;
			userPreferences.EmployeeId = employeeId;
			BaseRepository.Save(userPreferences);
		}

		#region CREATE SYSTEM PREFERENCES
		/// <summary>
		/// Builds and saves a new system preferences record from fixed defaults. The holiday
		/// calendar is the first whose name contains the English country name of the current
		/// thread's culture; for culture en-GB that is "United Kingdom".
		/// </summary>
		private static void CreateSystemPreferences()
		{
			SystemPreferences systemPreferences = new SystemPreferences();
			systemPreferences.DayOffType = 1;
			systemPreferences.TimesheetTemplate = 0;
			systemPreferences.MailServer = "localhost";
			systemPreferences.MailServerType = 0;
			systemPreferences.MailServerPort = 25;
			systemPreferences.ETTMailAddress = "noreply@yourcompany.example";
			systemPreferences.ETTDateFormat = "MM/dd/yyyy";
			systemPreferences.RecordsPerPage = 10;
			systemPreferences.ItemsPerList = 50;
			systemPreferences.HoursPerDay = 8;
			systemPreferences.TimeOffResolution = 3;
			systemPreferences.TimeOffTrackingType = 0;			
			CultureInfo cmpInfo = Thread.CurrentThread.CurrentCulture;
			RegionInfo rInfo = new RegionInfo(cmpInfo.LCID);
			string countryName = (rInfo.EnglishName);
			string holidayCalendarId = string.Empty;
			HolidayCalendar[] holidayCalendars = HolidayCalendarRepository.FindAll();
			foreach (HolidayCalendar holidayCalendar in holidayCalendars)
			{
				if (holidayCalendar.Name.ToLower().IndexOf(countryName.ToLower()) >= 0)
				{
					holidayCalendarId = holidayCalendar.Identity.ToString();
					break;
				}
				// Until a country match is found, each calendar containing "United States" in its
				// name replaces the previous choice. So without a country match the last such
				// calendar in FindAll order wins, and without either the id stays empty.
				if (holidayCalendar.Name.ToLower().IndexOf ("United States".ToLower ())>= 0)
				{
					holidayCalendarId = holidayCalendar.Identity.ToString();
				}
			}
			systemPreferences.HolidayCalendarId = holidayCalendarId;
			systemPreferences.WeekDaysOffNumber = defaultDaysOff;
			BaseRepository.Save(systemPreferences);
		}
		/// <summary>
		/// Returns the identity of the permission type named exactly "Supervisor", or an empty
		/// string when there is none.
		/// </summary>
		private static string GetPermissionIDForSupervisor()
		{
			string supervisorId = string.Empty;
			PermissionType[] permissionTypes = PermissionTypeRepository.FindAll();
			foreach (PermissionType permissionType in permissionTypes)
			{
				if (permissionType.Name.Equals ("Supervisor"))
				{
					supervisorId = permissionType.Identity.ToString();
					break;
				}
			}
			return supervisorId;
		}
		#endregion
        private static readonly ILog log = LogManager.GetLogger(typeof(DataInsertion));
        static ArrayList defaultEmployeeGroupAssociationIds = new ArrayList();
		/// <summary>
		/// Shared by every caller in the process: CreateTimeOffData sets it and GetNumberOfDays
		/// reads it. Concurrent imports would therefore read each other's employee.
		/// </summary>
		static Employee currentEmployee = null;
		static string defaultDaysOff = "0|6";
		/// <summary>
		/// Reads the employee fields from the row and delegates to the overload below. A blank
		/// CostPerHour is stored as -1. When importing with no licenses left, the employee is
		/// created disabled whatever the Enabled column says.
		/// </summary>
		internal static Employee CreateEmployee(DataRow row, string employeeTypeId, bool isDataImport, User user, int remainingLicense, string workflowId, string holidayCalendarId, string daysOff)
		{
			DateTime joinDate = GetJoinDate(true, row["DateHired"].ToString());
			double hoursPerDay = Convert.ToDouble(row["HoursPerDay"].ToString());
			bool enabled = Convert.ToBoolean(row["Enabled"].ToString());
			string employeeID = row["EmployeeId"].ToString();
			double costPerHour = row["CostPerHour"].ToString().Equals(string.Empty) ? -1 : Convert.ToDouble(row["CostPerHour"].ToString());
			enabled = ((isDataImport && remainingLicense == 0) ? false : (Convert.ToBoolean(row["Enabled"])));
			string departmentId = string.Empty;
			return CreateEmployee(employeeTypeId, user, workflowId, departmentId, hoursPerDay, employeeID, enabled, holidayCalendarId, joinDate, daysOff, row["Supervisor"].ToString(), costPerHour);
		}
		/// <summary>
		/// Creates or updates the employee linked to the user. Approval path, department, overtime
		/// type, ReportingTo and a termination date one year ahead are set only for a new employee.
		/// The supervisor lookup runs after the first save in both cases.
		/// </summary>
		internal static Employee CreateEmployee(string employeeTypeId, User user, string workflowId, string departmentId, double hoursPerDay, string employeeId, bool enabled, string holidayCalendarId, DateTime joiningDate, string daysOff, string supervisor, double costPerHour )
		{
			bool isUpdate = true;
			Employee employee = EmployeeRepository.FindByUserId(user.Identity.ToString());
			if (employee == null)
			{
				isUpdate = false;
				employee = new Employee();
				employee.SecurityUserId = user.Identity.ToString();
				// To Assign Work Flow Repository.
				employee.ApprovalPathId = workflowId;
				employee.DepartmentId = departmentId;
				employee.OvertimeType = string.Empty;
				employee.ReportingTo = string.Empty;
				employee.TerminationDate = DateTime.Now.AddYears(1);
			}
			employee.EmployeeTypeId = employeeTypeId;
			employee.HoursPerDay = hoursPerDay;
			employee.JoiningDate = joiningDate.Date;
			employee.Enabled = enabled;
			employee.EmployeeId = employeeId;
			employee.HolidayCalendarId = holidayCalendarId;
			employee.DaysOff = daysOff;
			employee.CostPerHour = costPerHour;
			if (isUpdate)
			{

				try
				{
					// Updates go through the validating Save.
					BaseRepository.Save(employee);
				}
				catch (Exception ex)
				{
					// If validation refuses to disable this employee, the method returns at once
					// with Enabled set back to true in memory only, and the supervisor assignment
					// below is skipped. Any other failure is rethrown with its message alone.
					if (ex.Message.IndexOf("cannot be disabled") > 0)
					{
						employee.Enabled = true;
						return employee;
					}
					else
					{
						throw new Exception(ex.Message);
					}
				}
			}
			else
			{
				BaseRepository.SaveWithoutValidation(employee);
			}
			// The supervisor column is looked up as a user name, and the employee is saved a
			// second time with ReportingTo set.
			Employee supervisorEmployee = EmployeeRepository.FindByUserName (supervisor);
			employee.ReportingTo = supervisorEmployee.Identity.ToString ();
			BaseRepository.SaveWithoutValidation (employee);
			return employee;
		}
		
		#region CREATE EMPLOYEE TIMEOFFS		

		/// <summary>
		/// Template allowance with no accrual or reset and a blank allowed-days value
		/// (IsAllowedDaysBlank 1), dated at the application's minimum date. The three role-specific
		/// builders below start from this and change only Vacation and Sick.
		/// </summary>
		private static EmployeeTimeOffType CreateDefaultEmployeeTimeoff()
		{
			EmployeeTimeOffType timeOffType = new EmployeeTimeOffType();
			timeOffType.AllowedDays = 0;
			timeOffType.AllowedAsOf = Constants.APP_MIN_DATE;
			timeOffType.DefaultAccrueType = (int)AccuralAndResetPeriodType.PeriodType.No;
			timeOffType.DefaultResetType = (int)AccuralAndResetPeriodType.PeriodType.No;
			timeOffType.AccrueEffectiveDay = 0;
			timeOffType.AccrueYearlyMonth = 0;
			timeOffType.AccrueNumDays = 0;
			timeOffType.ResetEffectiveDay = 0;
			timeOffType.ResetYearlyMonth = 0;
			timeOffType.ResetNumDays = 0;
			timeOffType.IsAllowedDaysBlank = 1;
			return timeOffType;
		}
		/// <summary>
		/// Administrator defaults, matched by case-insensitive type name. Vacation: 15 days, reset
		/// yearly on month 1 day 1 to 15. Sick: 5 days with no accrual or reset. Other types keep
		/// the template.
		/// </summary>
		private static EmployeeTimeOffType GetEmployeeTimeOffTypeForAdmin(string exceptionTypeName, DateTime asOfDate)
		{
			EmployeeTimeOffType timeOffAdmin = CreateDefaultEmployeeTimeoff();
			if (exceptionTypeName.ToLower().Equals("Vacation".ToLower()))
			{
				timeOffAdmin.AllowedDays = 15;
				timeOffAdmin.IsAllowedDaysBlank = 0;
				timeOffAdmin.AllowedAsOf = asOfDate;
				timeOffAdmin.DefaultResetType = (int)AccuralAndResetPeriodType.PeriodType.Yearly;
				timeOffAdmin.ResetEffectiveDay = 1;
				timeOffAdmin.ResetYearlyMonth = 1;
				timeOffAdmin.ResetNumDays = 15;
			}
			else if (exceptionTypeName.ToLower().Equals("Sick".ToLower()))
			{
				timeOffAdmin.AllowedDays = 5;
				timeOffAdmin.AllowedAsOf = asOfDate;
				timeOffAdmin.IsAllowedDaysBlank = 0;
			}
			return timeOffAdmin;
		}
		/// <summary>
		/// Supervisor defaults. Vacation: 3 days, accruing 1 day monthly on day 1, reset yearly on
		/// month 1 day 1 to 3. Sick: 5 days.
		/// </summary>
		private static EmployeeTimeOffType GetEmployeeTimeOffTypeForSupervisor (string exceptionTypeName, DateTime asOfDate)
		{
			EmployeeTimeOffType timeOffSupervisor = CreateDefaultEmployeeTimeoff();
			if (exceptionTypeName.ToLower().Equals("Vacation".ToLower()))
			{
				timeOffSupervisor.AllowedDays = 3;
				timeOffSupervisor.IsAllowedDaysBlank = 0;
				timeOffSupervisor.AllowedAsOf = asOfDate;
				timeOffSupervisor.DefaultAccrueType = (int)AccuralAndResetPeriodType.PeriodType.Monthly;
				timeOffSupervisor.AccrueEffectiveDay = 1;
				timeOffSupervisor.AccrueYearlyMonth = 0;
				timeOffSupervisor.AccrueNumDays = 1;
				timeOffSupervisor.DefaultResetType = (int)AccuralAndResetPeriodType.PeriodType.Yearly;
				timeOffSupervisor.ResetEffectiveDay = 1;
				timeOffSupervisor.ResetYearlyMonth = 1;
				timeOffSupervisor.ResetNumDays = 3;
			}
			else if (exceptionTypeName.ToLower().Equals("Sick".ToLower()))
			{
				timeOffSupervisor.AllowedDays = 5;
				timeOffSupervisor.AllowedAsOf = asOfDate;
				timeOffSupervisor.IsAllowedDaysBlank = 0;
			}
			return timeOffSupervisor;
		}
		/// <summary>
		/// Defaults for any other role. Vacation starts at 0 and accrues 1 day monthly on day 1,
		/// reset yearly to 0. Sick: 3 days, reset yearly on month 1 day 1 to 3.
		/// </summary>
		private static EmployeeTimeOffType GetEmployeeTimeOffTypeForTimeoffUser(string exceptionTypeName, DateTime asOfDate)
		{
			EmployeeTimeOffType timeOff = CreateDefaultEmployeeTimeoff();
			if (exceptionTypeName.ToLower().Equals("Vacation".ToLower()))
			{
				timeOff.AllowedDays = 0;
				timeOff.IsAllowedDaysBlank = 0;
				timeOff.AllowedAsOf = asOfDate;
				timeOff.DefaultAccrueType = (int)AccuralAndResetPeriodType.PeriodType.Monthly;
				timeOff.AccrueEffectiveDay = 1;
				timeOff.AccrueYearlyMonth = 0;
				timeOff.AccrueNumDays = 1;
				timeOff.DefaultResetType = (int)AccuralAndResetPeriodType.PeriodType.Yearly;
				timeOff.ResetEffectiveDay = 1;
				timeOff.ResetYearlyMonth = 1;
				timeOff.ResetNumDays = 0;
			}
			else if (exceptionTypeName.ToLower().Equals("Sick".ToLower()))
			{
				timeOff.AllowedDays = 3;
				timeOff.IsAllowedDaysBlank = 0;
                timeOff.AllowedAsOf = asOfDate;
				timeOff.DefaultResetType = (int)AccuralAndResetPeriodType.PeriodType.Yearly;
				timeOff.ResetEffectiveDay = 1;
				timeOff.ResetYearlyMonth = 1;
				timeOff.ResetNumDays = 3;
			}
			return timeOff;
		}
		
		/// <summary>
		/// Writes one employee allowance for the exception type. A non-empty allowedDaysValue,
		/// already converted to days by the caller, brings a parsed as-of date and balance type. A
		/// blank value stores 0 days at the minimum date with type FIXED and the blank flag set.
		/// </summary>
		private static void CreateEmployeeTimeoffs(Employee employee, string timeOffTypeName, string inputAsOfDate, string allowedDaysValue,ExceptionType exception, string initialBalanceType, DataLog importLog)
		{
			DateTime endDateOfAllowedAsOf;
			int isAllowedDaysBlank = 0;
			double allowedDays = 0;
			Constants.AllowedDaysType allowedDaysType;
			if (allowedDaysValue.Length > 0)
			{
				allowedDays = Convert.ToDouble(allowedDaysValue);
				endDateOfAllowedAsOf = Convert.ToDateTime(inputAsOfDate, DateTimeFormatInfo.InvariantInfo).Date;
				allowedDaysType = GetInitialBalanceType(initialBalanceType);
				isAllowedDaysBlank = 0;
				
			}
			else
			{
				allowedDays = 0;
				endDateOfAllowedAsOf = Constants.APP_MIN_DATE;
				allowedDaysType = Constants.AllowedDaysType.FIXED;
				isAllowedDaysBlank = 1;
			}
			// Prefers a record with the same employee, type and as-of date. Failing that, it
			// reuses the blank record dated at the minimum date and moves it to the new as-of
			// date. Failing both, it creates a new record.
			EmployeeTimeOffType employeeTimeOffType = EmployeeTimeOffTypeRepository.FindByAllowedAsOfDate(employee.Identity.ToString(), exception.Identity.ToString(), endDateOfAllowedAsOf);
			if (employeeTimeOffType == null)
			{
				employeeTimeOffType = EmployeeTimeOffTypeRepository.FindByAllowedAsOfDate(employee.Identity.ToString(), exception.Identity.ToString(), Constants.APP_MIN_DATE);
				if (employeeTimeOffType == null)
				{
					employeeTimeOffType = new EmployeeTimeOffType();					
					employeeTimeOffType.EmployeeId = employee.Identity.ToString();
					employeeTimeOffType.ExceptionTypeId = exception.Identity.ToString();
				}
				employeeTimeOffType.AllowedAsOf = endDateOfAllowedAsOf;
			}
			employeeTimeOffType.AllowedDays = allowedDays;
			employeeTimeOffType.AllowedDaysType =(int) allowedDaysType;
			employeeTimeOffType.AccrueEffectiveDay = exception.AccrueEffectiveDay;
			employeeTimeOffType.AccrueNumDays = exception.AccrueNumDays;
			employeeTimeOffType.AccrueYearlyMonth = exception.AccrueYearlyMonth;
			employeeTimeOffType.DefaultAccrueType = exception.DefaultAccrueType;
			employeeTimeOffType.DefaultResetType = exception.DefaultResetType;
			employeeTimeOffType.IsAllowedDaysBlank = isAllowedDaysBlank;
			employeeTimeOffType.ResetValueType = exception.ResetValueType;
			employeeTimeOffType.ResetEffectiveDay = exception.ResetEffectiveDay;
			employeeTimeOffType.ResetNumDays = exception.ResetNumDays;
			employeeTimeOffType.ResetYearlyMonth = exception.ResetYearlyMonth;
			// IsAllowed 1 marks the record as assigned by this row. ResetNotAssignedTimeOffs, run
			// afterwards by CreateTimeOffData, changes it to 2 only for types the row did not
			// name.
			employeeTimeOffType.IsAllowed = 1;
			employeeTimeOffType.LastChangedOn = DateTime.Now;
			BaseRepository.Save(employeeTimeOffType);
        }

		/// <summary>
		/// Saves a default allowance for every enabled exception type and every employee, choosing
		/// the defaults by the name of the user's first permission type. Each call saves new
		/// records without looking for existing ones.
		/// </summary>
		private static void CreateEmployeeTimeoffs (bool insertAll)
		{
			ExceptionType[] exceptions = ExceptionTypeRepository.FindAllEnabled ();
			Employee[] employees = EmployeeRepository.FindAll ();
			string administratorName = "Administrator";
			string supervisorName = "Supervisor";

			DateTime employeeJoiningDate;
			DateTime timeOffAsOfDate;
			DateTime employeeAsOfDate;
			EmployeeTimeOffType timeOff;
			DateTime endOfPreviousMonth = System.DateTime.Today;
			// These steps give January 1 of the current year. On the 20th of the fifth month,
			// AddMonths(-4) gives January 20, subtracting 20 days gives the last day of the
			// previous December, and adding one day gives January 1.
			endOfPreviousMonth = endOfPreviousMonth.AddMonths(-(System.DateTime.Today.Month - 1));
			endOfPreviousMonth = endOfPreviousMonth.AddDays(-System.DateTime.Today.Day);
			timeOffAsOfDate = endOfPreviousMonth.AddDays(1);

			foreach (ExceptionType exception in exceptions)
			{
				foreach (Employee employee in employees)
				{
					employeeJoiningDate = employee.JoiningDate;
					// The as-of date is the later of January 1 and the employee's joining date, so
					// employees who joined this year start from their joining day.
					if (timeOffAsOfDate.CompareTo(employeeJoiningDate.Date) > 0)
					{
						employeeAsOfDate = timeOffAsOfDate;
					}
					else
					{
						employeeJoiningDate = employee.JoiningDate;
						employeeAsOfDate = employeeJoiningDate.Date;
					}

					// Only the first permission type is consulted; a user with no permission types
					// makes this index throw.
					if (employee.User.PermissionTypes()[0].Name.Equals(administratorName))
					{
						timeOff = GetEmployeeTimeOffTypeForAdmin(exception.Name, employeeAsOfDate);
					}
					else if (employee.User.PermissionTypes()[0].Name.Equals(supervisorName))
					{
						timeOff = GetEmployeeTimeOffTypeForSupervisor(exception.Name, employeeAsOfDate);
					}
					else
					{
						timeOff = GetEmployeeTimeOffTypeForTimeoffUser(exception.Name, employeeAsOfDate);
					}
					timeOff.EmployeeId = employee.Identity.ToString();
					timeOff.ExceptionTypeId = exception.Identity.ToString();
					timeOff.IsAllowed = 1;
					timeOff.LastChangedOn = DateTime.Now;
					BaseRepository.Save(timeOff);
				}
			}
		}
		#endregion

		#region CREATE EMPLOYEE GROUPSET ASSOCIATION		
		/// <summary>
		/// Adds the employee to fixed groups chosen by role name, without removing existing
		/// memberships. Administrator joins every group named "Administration" or "New York" across
		/// all group sets. Time Off User and Supervisor join "Engineering", Manager joins "Human
		/// Resources", and both then join "New York". Any other role gets no groups.
		/// </summary>
		internal static void CreateEmployeeGroupAssociation(string employeeId, string roleName)
		{
			EmployeeGroupAssociation empGroupAssociation;
			if (roleName.Equals("Administrator"))
			{
				ArrayList groups = new ArrayList();
				groups.Add("Administration");
				groups.Add("New York");
				Group[] allgroups = GroupRepository.FindAll();
				foreach (Group group in allgroups)
				{
					if (groups.IndexOf(group.Name) >= 0)
					{
						empGroupAssociation = new EmployeeGroupAssociation();
						empGroupAssociation.GroupId = group.Identity.ToString();
						empGroupAssociation.GroupSetId = group.GroupSet.Identity.ToString();
						empGroupAssociation.EmployeeId = employeeId;
						BaseRepository.Save(empGroupAssociation);
					}
				}
			}
			else if (roleName.Equals("Time Off User") || roleName.Equals("Supervisor"))
			{
				Group group = GroupRepository.FindByName("Engineering");
				if (group != null)
				{
					empGroupAssociation = new EmployeeGroupAssociation();
					empGroupAssociation.GroupId = group.Identity.ToString();
					empGroupAssociation.GroupSetId = group.GroupSet.Identity.ToString();
					empGroupAssociation.EmployeeId = employeeId;
					BaseRepository.Save(empGroupAssociation);

					// "New York" is added only when the role's first group was found.
					group = GroupRepository.FindByName("New York");
					if (group != null)
					{
						empGroupAssociation = new EmployeeGroupAssociation();
						empGroupAssociation.GroupId = group.Identity.ToString();
						empGroupAssociation.GroupSetId = group.GroupSet.Identity.ToString();
						empGroupAssociation.EmployeeId = employeeId;
						BaseRepository.Save(empGroupAssociation);
					}
				}
			}
			else if (roleName.Equals("Manager"))
			{
				Group group = GroupRepository.FindByName("Human Resources");
				if (group != null)
				{
					empGroupAssociation = new EmployeeGroupAssociation();
					empGroupAssociation.GroupId = group.Identity.ToString();
					empGroupAssociation.GroupSetId = group.GroupSet.Identity.ToString();
					empGroupAssociation.EmployeeId = employeeId;
					BaseRepository.Save(empGroupAssociation);
					group = GroupRepository.FindByName("New York");
					if (group != null)
					{
						empGroupAssociation = new EmployeeGroupAssociation();
						empGroupAssociation.GroupId = group.Identity.ToString();
						empGroupAssociation.GroupSetId = group.GroupSet.Identity.ToString();
						empGroupAssociation.EmployeeId = employeeId;
						BaseRepository.Save(empGroupAssociation);
					}
				}
			}
		}
		#endregion

		#region CREATE EMPLOYEE EMAIL NOTIFICATIONS
		/// <summary>
		/// Replaces the employee's email notification settings. Existing ones are always deleted,
		/// and with isRemove nothing is recreated. roleName is read as '/'-separated permission
		/// type names: a supervisor-capable set gets every notification type, any other gets only
		/// ApproveTimesheet and ViewTimesheet.
		/// </summary>
		internal static void CreateEmployeeEmailNotifications(string employeeId, string roleName, bool isRemove)
		{
			EmailNotificationType[] notificationcollection = EmailNotificationType.GetAllNotifications();
			EmployeeEmailNotificationRepository.DeleteByEmployeeId(employeeId);
			if (!isRemove)
			{
				EmployeeEmailNotification employeeNotification;
				if (HasSupervisorPermission(roleName))
				{
					foreach (EmailNotificationType notification in notificationcollection)
					{
						employeeNotification = new EmployeeEmailNotification();
						employeeNotification.EmployeeId = employeeId;
						// NotificationId is converted to an int and cast to the enum, so every id
						// must parse as an integer.
						employeeNotification.EmailNotifications = (Constants.NotificationType)Convert.ToInt32(notification.NotificationId);
						BaseRepository.Save(employeeNotification);
					}
				}
				else
				{
					employeeNotification = new EmployeeEmailNotification();
					employeeNotification.EmployeeId = employeeId;
					employeeNotification.EmailNotifications = Constants.NotificationType.ApproveTimesheet;
					BaseRepository.Save(employeeNotification);
					employeeNotification = new EmployeeEmailNotification();
					employeeNotification.EmployeeId = employeeId;
					employeeNotification.EmailNotifications = Constants.NotificationType.ViewTimesheet;
					BaseRepository.Save(employeeNotification);
				}
			}
		}
		#endregion		

		#endregion
    }
}
