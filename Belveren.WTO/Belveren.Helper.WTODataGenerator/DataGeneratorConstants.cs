/*
 * Holds three embedded XML documents as string constants: a set of sample user accounts, a set of
 * named holiday calendars, and a set of notification e-mail templates. Nothing here parses or
 * writes the data; the strings are only declared, and any reader must load them as XML elsewhere
 * in the same assembly. The documents are linked only by text values. A user's supervisor names
 * another entry's userName, and a user's holidayCalendar names a Holiday's name element. Editing
 * one document can therefore break those matches in another without any compile-time error.
 */
#region Using Directives

using System;

#endregion Using Directives

namespace Belveren.Helper.WTODataGenerator
{
	/// <summary>
	/// Has a public constructor but no instance state, because every data member is static.
	/// Creating an instance gives callers nothing the static fields do not already give. The static
	/// fields are set by their initializers before the class's statics are first used, so a reader
	/// in the same assembly always sees the full strings.
	/// </summary>
	public class DataGeneratorConstants
	{
		/// <summary>
		/// Empty constructor: it sets nothing and calls nothing, because all content lives in
		/// static fields that are initialised independently of any instance.
		/// </summary>
		public DataGeneratorConstants()
		{
		}

		/// <summary>
		/// A users document whose root holds one user element per sample account. Each user repeats
		/// the same child elements in the same order, and slNo counts up from zero. The supervisor
		/// values reuse userName values from other entries, so renaming a userName also means
		/// updating every supervisor that points at it. Some elements, such as e-mail, department,
		/// employeeId and holidayCalendar, appear with no text rather than being left out, so a
		/// lookup by element name still finds a node and its text is empty. The XML declaration is
		/// the first thing in the string because a parser rejects whitespace before it.
		/// Verbatim-string quotes inside the declaration are doubled.
		/// </summary>
		internal static string SampleUsers = 
			@"<?xml version=""1.0"" encoding=""utf-8"" ?>
		<users>
		<user>
		<slNo>0</slNo>
		<firstName>Doug</firstName>
		<lastName>Brown</lastName>
		<userName>admin</userName>
		<password>password</password>
		<e-mail>doug@yourcompany.com</e-mail>
		<supervisor>admin</supervisor>
		<department>Human Resources</department>
		<employeeType>Full-time Salaried</employeeType>
		<dateHired>1/16/2005</dateHired>
		<timeOffApprovalPath>default</timeOffApprovalPath>
		<permissionType>Administrator</permissionType>
		<timeOffPeriodType>System</timeOffPeriodType>
		<hoursPerDay>8</hoursPerDay>
		<employeeId>100</employeeId>
		<enabled>true</enabled>
		<holidayCalendar></holidayCalendar>
		<daysOff>Saturday/Sunday</daysOff>
		<costPerHour>100</costPerHour>
		</user>
		<user>
		<slNo>1</slNo>
		<firstName>Rob</firstName>
		<lastName>Jones</lastName>
		<userName>rob</userName>
		<password>password</password>
		<e-mail>rob@yourcompany.com</e-mail>
		<supervisor>admin</supervisor>
		<department>Human Resources</department>
		<employeeType>Full-time Salaried</employeeType>
		<dateHired>1/16/2005</dateHired>
		<timeOffApprovalPath>default</timeOffApprovalPath>
		<permissionType>Supervisor</permissionType>
		<timeOffPeriodType>System</timeOffPeriodType>
		<hoursPerDay>8</hoursPerDay>
		<employeeId>101</employeeId>
		<enabled>true</enabled>
		<holidayCalendar></holidayCalendar>
		<daysOff>Saturday/Sunday</daysOff>
		<costPerHour>80</costPerHour>
		</user>
		<user>
		<slNo>2</slNo>
		<firstName>Sally</firstName>
		<lastName>Green</lastName>
		<userName>sally</userName>
		<password>password</password>
		<e-mail>sally@yourcompany.com</e-mail>
		<supervisor>admin</supervisor>
		<department>Human Resources</department>
		<employeeType>Full-time Salaried</employeeType>
		<dateHired>1/16/2005</dateHired>
		<timeOffApprovalPath>default</timeOffApprovalPath>
		<permissionType>Manager</permissionType>
		<timeOffPeriodType>System</timeOffPeriodType>
		<hoursPerDay>8</hoursPerDay>
		<employeeId>102</employeeId>
		<enabled>true</enabled>
		<holidayCalendar></holidayCalendar>
		<daysOff>Saturday/Sunday</daysOff>
		<costPerHour>80</costPerHour>
		</user>
		<user>
		<slNo>3</slNo>
		<firstName>Mark</firstName>
		<lastName>Robbins</lastName>
		<userName>mark</userName>
		<password>password</password>
		<e-mail>mark@yourcompany.com</e-mail>
		<supervisor>rob</supervisor>
		<department>Development</department>
		<employeeType>Full-time Salaried</employeeType>
		<dateHired>1/16/2005</dateHired>
		<timeOffApprovalPath>default</timeOffApprovalPath>
		<permissionType>Time Off User</permissionType>
		<timeOffPeriodType>System</timeOffPeriodType>
		<hoursPerDay>8</hoursPerDay>
		<employeeId>200</employeeId>
		<enabled>true</enabled>
		<holidayCalendar></holidayCalendar>
		<daysOff>Saturday/Sunday</daysOff>
		<costPerHour>50</costPerHour>
		</user>
		<user>
		<slNo>4</slNo>
		<firstName>Tom</firstName>
		<lastName>Hill</lastName>
		<userName>tom</userName>
		<password>password</password>
		<e-mail>tom@yourcompany.com</e-mail>
		<supervisor>rob</supervisor>
		<department>Development</department>
		<employeeType>Full-time Salaried</employeeType>
		<dateHired>1/16/2005</dateHired>
		<timeOffApprovalPath>default</timeOffApprovalPath>
		<permissionType>Time Off User</permissionType>
		<timeOffPeriodType>System</timeOffPeriodType>
		<hoursPerDay>8</hoursPerDay>
		<employeeId>201</employeeId>
		<enabled>true</enabled>
		<holidayCalendar></holidayCalendar>
		<daysOff>Saturday/Sunday</daysOff>
		<costPerHour>50</costPerHour>
		</user>
		<user>
		<slNo>5</slNo>
		<firstName>Sam</firstName>
		<lastName>Pole</lastName>
		<userName>sam</userName>
		<password>password</password>
		<e-mail>sam@yourcompany.com</e-mail>
		<supervisor>rob</supervisor>
		<department>Development</department>
		<employeeType>Full-time Salaried</employeeType>
		<dateHired>1/16/2005</dateHired>
		<timeOffApprovalPath>default</timeOffApprovalPath>
		<permissionType>Time Off User</permissionType>
		<timeOffPeriodType>System</timeOffPeriodType>
		<hoursPerDay>8</hoursPerDay>
		<employeeId>203</employeeId>
		<enabled>true</enabled>
		<holidayCalendar></holidayCalendar>
		<daysOff>Saturday/Sunday</daysOff>
		<costPerHour>50</costPerHour>
		</user>
		<user>
		<slNo>6</slNo>
		<firstName>Frank</firstName>
		<lastName>Young</lastName>
		<userName>frank</userName>
		<password>password</password>
		<e-mail>frank@yourcompany.com</e-mail>
		<supervisor>admin</supervisor>
		<department>Development</department>
		<employeeType>Full-time Salaried</employeeType>
		<dateHired>1/16/2005</dateHired>
		<timeOffApprovalPath>default</timeOffApprovalPath>
		<permissionType>Time Off User</permissionType>
		<timeOffPeriodType>System</timeOffPeriodType>
		<hoursPerDay>8</hoursPerDay>
		<employeeId>204</employeeId>
		<enabled>true</enabled>
		<holidayCalendar></holidayCalendar>
		<daysOff>Saturday/Sunday</daysOff>
		<costPerHour>50</costPerHour>
		</user>
		<user>
		<slNo>7</slNo>
		<firstName>Admin</firstName>
		<lastName>Admin</lastName>
		<userName>admin</userName>
		<password>password</password>
		<e-mail></e-mail>
		<supervisor>admin</supervisor>
		<department></department>
		<employeeType>Full-time Salaried</employeeType>
		<dateHired>1/16/2005</dateHired>
		<timeOffApprovalPath>default</timeOffApprovalPath>
		<permissionType>Administrator</permissionType>
		<timeOffPeriodType>System</timeOffPeriodType>
		<hoursPerDay>8</hoursPerDay>
		<employeeId></employeeId>
		<enabled>true</enabled>
		<holidayCalendar></holidayCalendar>
		<daysOff></daysOff>
		<costPerHour>100</costPerHour>
		</user>
		<user>
		<slNo>8</slNo>
		<firstName>Root</firstName>
		<lastName>Root</lastName>
		<userName>root</userName>
		<password>password</password>
		<e-mail></e-mail>
		<supervisor>root</supervisor>
		<department></department>
		<employeeType>Full-time Salaried</employeeType>
		<dateHired>1/16/2005</dateHired>
		<timeOffApprovalPath>default</timeOffApprovalPath>
		<permissionType>root</permissionType>
		<timeOffPeriodType>System</timeOffPeriodType>
		<hoursPerDay>8</hoursPerDay>
		<employeeId></employeeId>
		<enabled>true</enabled>
		<holidayCalendar>Holidays for root</holidayCalendar>
		<daysOff>Saturday/Sunday</daysOff>
		<costPerHour>0</costPerHour>
		</user>
		</users>";

		/// <summary>
		/// A HolidayCalendars document in which each Holiday element has a name and any number of
		/// HolidayDetails children, each with a date, a display name and an image file name. Dates
		/// use year-month-day without zero padding, which differs from the slash-separated
		/// dateHired form in the users document, so each needs its own parse pattern. Entries are
		/// not strictly sorted within a calendar, so code must not assume ascending dates. The
		/// final Holiday has a name and no details, and its name matches one user's holidayCalendar
		/// value, so that user resolves to a calendar with no holidays at all.
		/// </summary>
		internal static string HolidayCalendarsXML = 
			@"<?xml version=""1.0"" encoding=""utf-8"" ?> 
		<HolidayCalendars>
		<Holiday>
		<name>Holidays for Australia</name>
		<HolidayDetails>
		<date>2004-1-1</date>
		<name>New Year's Day</name>
		<image>NewYear.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2004-1-26</date>
		<name>Australia Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2004-4-9</date>
		<name>Good Friday</name>
		<image>Easter.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2004-4-25</date>
		<name>Anzac Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2004-12-25</date>
		<name>Christmas Day</name>
		<image>Christmas.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2004-12-26</date>
		<name>Boxing Day</name>
		<image>BoxingDayGiftIcon.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-1-1</date>
		<name>New Year's Day</name>
		<image>NewYear.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-1-26</date>
		<name>Australia Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-3-25</date>
		<name>Good Friday</name>
		<image>Easter.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-3-26</date>
		<name>Easter Saturday</name>
		<image>Easter.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-3-28</date>
		<name>Easter Monday</name>
		<image>Easter.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-4-25</date>
		<name>Anzac Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-12-25</date>
		<name>Christmas Day</name>
		<image>Christmas.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-12-26</date>
		<name>Boxing Day</name>
		<image>BoxingDayGiftIcon.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2006-1-3</date>
		<name>New Year's Day</name>
		<image>NewYear.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2006-1-26</date>
		<name>Australia Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2006-4-14</date>
		<name>Good Friday</name>
		<image>Easter.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2006-4-15</date>
		<name>Easter Saturday</name>
		<image>Easter.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2006-4-17</date>
		<name>Easter Monday</name>
		<image>Easter.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2006-4-25</date>
		<name>Anzac Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2006-12-25</date>
		<name>Christmas Day</name>
		<image>Christmas.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2006-12-26</date>
		<name>Boxing Day</name>
		<image>BoxingDayGiftIcon.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2007-1-2</date>
		<name>New Year's Day</name>
		<image>NewYear.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2007-1-26</date>
		<name>Australia Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2007-4-6</date>
		<name>Good Friday</name>
		<image>Easter.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2007-4-7</date>
		<name>Easter Saturday</name>
		<image>Easter.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2007-4-9</date>
		<name>Easter Monday</name>
		<image>Easter.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2007-4-25</date>
		<name>Anzac Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2007-12-25</date>
		<name>Christmas Day</name>
		<image>Christmas.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2007-12-26</date>
		<name>Boxing Day</name>
		<image>BoxingDayGiftIcon.gif</image>
		</HolidayDetails>
		</Holiday>
		<Holiday>
		<name>Holidays for Canada</name>
		<HolidayDetails>
		<date>2004-1-1</date>
		<name>New Year's Day</name>
		<image>NewYear.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2004-4-9</date>
		<name>Good Friday</name>
		<image>Easter.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2004-4-24</date>
		<name>Victoria Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2004-7-1</date>
		<name>Canada Day</name>
		<image>CanadianFlag.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2004-8-2</date>
		<name>Civic or Provincial Holiday</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2004-9-6</date>
		<name>Labor Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2004-10-11</date>
		<name>Thanksgiving Day</name>
		<image>Turkey.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2004-11-11</date>
		<name>Remembrance Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2004-12-25</date>
		<name>Christmas Day</name>
		<image>Christmas.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2004-12-26</date>
		<name>Boxing Day</name>
		<image>BoxingDayGiftIcon.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-1-1</date>
		<name>New Year's Day</name>
		<image>NewYear.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-3-25</date>
		<name>Good Friday</name>
		<image>Easter.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-3-26</date>
		<name>Easter Saturday</name>
		<image>Easter.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-3-28</date>
		<name>Easter Monday</name>
		<image>Easter.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-5-23</date>
		<name>Victoria Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-7-1</date>
		<name>Canada Day</name>
		<image>CanadianFlag.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-9-5</date>
		<name>Labour Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-10-10</date>
		<name>Thanksgiving Day</name>
		<image>Turkey.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-11-11</date>
		<name>Remembrance Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-12-25</date>
		<name>Christmas Day</name>
		<image>Christmas.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-12-26</date>
		<name>Boxing Day</name>
		<image>BoxingDayGiftIcon.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2006-1-1</date>
		<name>New Year's Day</name>
		<image>NewYear.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2006-4-14</date>
		<name>Good Friday</name>
		<image>Easter.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2006-4-17</date>
		<name>Easter Monday</name>
		<image>Easter.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2006-5-22</date>
		<name>Victoria Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2006-7-1</date>
		<name>Canada Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2006-9-4</date>
		<name>Labour Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2006-10-9</date>
		<name>Thanksgiving Day</name>
		<image>Turkey.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2006-11-11</date>
		<name>Remembrance Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2006-12-25</date>
		<name>Christmas Day</name>
		<image>Christmas.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2006-12-26</date>
		<name>Boxing Day</name>
		<image>BoxingDayGiftIcon.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2007-1-1</date>
		<name>New Year's Day</name>
		<image>NewYear.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2007-4-6</date>
		<name>Good Friday</name>
		<image>Easter.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2007-4-9</date>
		<name>Easter Monday</name>
		<image>Easter.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2007-5-21</date>
		<name>Victoria Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2007-7-1</date>
		<name>Canada Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2007-9-3</date>
		<name>Labour Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2007-10-8</date>
		<name>Thanksgiving Day</name>
		<image>Turkey.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2007-11-11</date>
		<name>Remembrance Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2007-12-25</date>
		<name>Christmas Day</name>
		<image>Christmas.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2007-12-26</date>
		<name>Boxing Day</name>
		<image>BoxingDayGiftIcon.gif</image>
		</HolidayDetails>
		</Holiday>
		<Holiday>
		<name>Holidays for France</name>
		<HolidayDetails>
		<date>2004-1-1</date>
		<name>New Year's Day</name>
		<image>NewYear.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2004-4-12</date>
		<name>Easter Monday</name>
		<image>Easter.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2004-5-1</date>
		<name>Labor Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2004-5-8</date>
		<name>World War II Victory Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2004-5-20</date>
		<name>Ascension Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2004-5-31</date>
		<name>Whit Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2004-7-14</date>
		<name>Bastille Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2004-8-15</date>
		<name>Assumption Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2004-11-1</date>
		<name>All Saints Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2004-11-11</date>
		<name>Armistice Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2004-12-25</date>
		<name>Christmas Day</name>
		<image>Christmas.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-1-1</date>
		<name>New Year's Day</name>
		<image>NewYear.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-3-28</date>
		<name>Easter Monday</name>
		<image>Easter.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-5-1</date>
		<name>Labor Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-5-8</date>
		<name>World War II Victory Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-5-5</date>
		<name>Ascension Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-5-16</date>
		<name>Whit Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-7-14</date>
		<name>Bastille Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-8-15</date>
		<name>Assumption Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-11-1</date>
		<name>All Saints Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-11-11</date>
		<name>Armistice Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-12-25</date>
		<name>Christmas Day</name>
		<image>Christmas.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2006-1-1</date>
		<name>New Year's Day</name>
		<image>NewYear.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2006-4-17</date>
		<name>Easter Monday</name>
		<image>Easter.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2006-5-1</date>
		<name>Labor Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2006-5-8</date>
		<name>World War II Victory Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2006-5-25</date>
		<name>Ascension Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2006-7-14</date>
		<name>Bastille Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2006-8-15</date>
		<name>Assumption Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2006-11-1</date>
		<name>All Saints Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2006-11-11</date>
		<name>Armistice Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2006-12-25</date>
		<name>Christmas Day</name>
		<image>Christmas.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2007-1-1</date>
		<name>New Year's Day</name>
		<image>NewYear.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2007-4-9</date>
		<name>Easter Monday</name>
		<image>Easter.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2007-5-1</date>
		<name>Labor Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2007-5-8</date>
		<name>World War II Victory Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2007-5-17</date>
		<name>Ascension Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2007-7-14</date>
		<name>Bastille Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2007-8-15</date>
		<name>Assumption Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2007-11-1</date>
		<name>All Saints Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2007-11-11</date>
		<name>Armistice Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2007-12-25</date>
		<name>Christmas Day</name>
		<image>Christmas.gif</image>
		</HolidayDetails>
		</Holiday>
		<Holiday>
		<name>Holidays for Germany</name>
		<HolidayDetails>
		<date>2004-1-1</date>
		<name>New Year's Day</name>
		<image>NewYear.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2004-4-9</date>
		<name>Good Friday</name>
		<image>Easter.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2004-4-12</date>
		<name>Easter Monday</name>
		<image>Easter.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2004-5-1</date>
		<name>May Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2004-5-20</date>
		<name>Ascension Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2004-5-31</date>
		<name>Whit Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2004-10-3</date>
		<name>Day of German Unity</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2004-12-25</date>
		<name>Christmas Day</name>
		<image>Christmas.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2004-12-26</date>
		<name>Second Day Christmas</name>
		<image>Christmas.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-1-1</date>
		<name>New Year's Day</name>
		<image>NewYear.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-3-25</date>
		<name>Good Friday</name>
		<image>Easter.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-3-27</date>
		<name>Easter Sunday</name>
		<image>Easter.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-3-28</date>
		<name>Easter Monday</name>
		<image>Easter.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-5-1</date>
		<name>May Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-5-5</date>
		<name>Ascension Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-5-15</date>
		<name>Pentecost Sunday</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-5-16</date>
		<name>Pentecost Monday</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-10-3</date>
		<name>Day of German Unity</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-12-24</date>
		<name>Christmas Eve</name>
		<image>Christmas.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-12-25</date>
		<name>Christmas Day</name>
		<image>Christmas.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-12-26</date>
		<name>Second Day Christmas</name>
		<image>Christmas.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-12-31</date>
		<name>New Year's Eve</name>
		<image>NewYear.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2006-1-1</date>
		<name>New Year's Day</name>
		<image>NewYear.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2006-4-14</date>
		<name>Good Friday</name>
		<image>Easter.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2006-4-16</date>
		<name>Easter Sunday</name>
		<image>Easter.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2006-4-17</date>
		<name>Easter Monday</name>
		<image>Easter.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2006-5-1</date>
		<name>May Day (Labor Day)</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2006-5-25</date>
		<name>Ascension Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2006-6-5</date>
		<name>Pentecost Monday</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2006-10-3</date>
		<name>Day of German Unity</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2006-12-25</date>
		<name>Christmas Day</name>
		<image>Christmas.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2006-12-26</date>
		<name>Second Day Christmas</name>
		<image>Christmas.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2007-1-1</date>
		<name>New Year's Day</name>
		<image>NewYear.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2007-4-6</date>
		<name>Good Friday</name>
		<image>Easter.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2007-4-8</date>
		<name>Easter Sunday</name>
		<image>Easter.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2007-4-9</date>
		<name>Easter Monday</name>
		<image>Easter.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2007-5-1</date>
		<name>May Day (Labor Day)</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2007-5-17</date>
		<name>Ascension Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2007-5-28</date>
		<name>Pentecost Monday</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2007-10-3</date>
		<name>Day of German Unity</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2007-12-25</date>
		<name>Christmas Day</name>
		<image>Christmas.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2007-12-26</date>
		<name>Second Day Christmas</name>
		<image>Christmas.gif</image>
		</HolidayDetails>
		</Holiday>
		<Holiday>
		<name>Holidays for Singapore</name>
		<HolidayDetails>
		<date>2004-1-1</date>
		<name>New Year's Day</name>
		<image>NewYear.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2004-1-22</date>
		<name>Chinese New Year</name>
		<image>NewYear.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2004-1-23</date>
		<name>Chinese New Year</name>
		<image>NewYear.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2004-2-2</date>
		<name>Hari Raya Haji</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2004-4-9</date>
		<name>Good Friday</name>
		<image>Easter.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2004-5-1</date>
		<name>Labor Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2004-6-2</date>
		<name>Vesak Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2004-8-9</date>
		<name>National Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2004-11-11</date>
		<name>Deepavali</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2004-11-15</date>
		<name>Hari Raya Puasa</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2004-12-25</date>
		<name>Christmas Day</name>
		<image>Christmas.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-1-1</date>
		<name>New Year's Day</name>
		<image>NewYear.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-1-23</date>
		<name>Hari Raya Haji</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-2-9</date>
		<name>Chinese New Year</name>
		<image>NewYear.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-2-10</date>
		<name>Chinese New Year</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-3-25</date>
		<name>Good Friday</name>
		<image>Easter.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-5-2</date>
		<name>Labor Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-5-23</date>
		<name>Vesak Day (22/5/2005)</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-8-9</date>
		<name>National Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-11-1</date>
		<name>Deepavali</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-11-3</date>
		<name>Hari Raya Puasa</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-11-4</date>
		<name>Hari Raya Puasa</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-11-5</date>
		<name>Hari Raya Puasa</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-12-25</date>
		<name>Christmas Day</name>
		<image>Christmas.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2006-1-1</date>
		<name>New Year's Day</name>
		<image>NewYear.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2006-1-10</date>
		<name>Hari Raya Haji (Feast of Sacrifice)</name>
		<image>NewYear.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2006-1-29</date>
		<name>Chinese New Year</name>
		<image>NewYear.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2006-1-30</date>
		<name>Chinese New Year</name>
		<image>NewYear.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2006-4-14</date>
		<name>Good Friday</name>
		<image>Easter.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2006-5-1</date>
		<name>Labour Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2006-5-12</date>
		<name>Vesak Day (Buddha Day)</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2006-8-9</date>
		<name>National Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2006-10-21</date>
		<name>Deepavali</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2006-10-24</date>
		<name>Hari Raya Puasa (End of Ramadan)</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2006-12-25</date>
		<name>Christmas Day</name>
		<image>Christmas.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2006-4-16</date>
		<name>Easter</name>
		<image>Easter.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2006-12-31</date>
		<name>Hari Raya Haji</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2007-1-1</date>
		<name>New Year's Day</name>
		<image>NewYear.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2007-12-20</date>
		<name>Hari Raya Haji (Feast of Sacrifice)</name>
		<image>NewYear.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2007-2-18</date>
		<name>Chinese New Year</name>
		<image>NewYear.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2007-2-19</date>
		<name>Chinese New Year</name>
		<image>NewYear.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2007-4-6</date>
		<name>Good Friday</name>
		<image>Easter.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2007-5-2</date>
		<name>Labour Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2007-5-31</date>
		<name>Vesak Day (Buddha Day)</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2007-8-9</date>
		<name>National Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2007-11-9</date>
		<name>Deepavali</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2007-10-13</date>
		<name>Hari Raya Puasa (End of Ramadan)</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2007-12-25</date>
		<name>Christmas Day</name>
		<image>Christmas.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2007-4-8</date>
		<name>Easter</name>
		<image>Easter.gif</image>
		</HolidayDetails>
		</Holiday>
		<Holiday>
		<name>Holidays for Netherlands</name>
		<HolidayDetails>
		<date>2004-1-1</date>
		<name>New Year's Day</name>
		<image>NewYear.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2004-4-9</date>
		<name>Good Friday</name>
		<image>Easter.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2004-4-12</date>
		<name>Easter Monday</name>
		<image>Easter.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2004-4-30</date>
		<name>Queen's Birthday</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2004-5-20</date>
		<name>Ascension Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2004-5-30</date>
		<name>Whit Sunday</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2004-5-31</date>
		<name>Whit Monday</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2004-12-25</date>
		<name>Christmas Day</name>
		<image>Christmas.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2004-12-26</date>
		<name>Second Day Christmas</name>
		<image>Christmas.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-1-1</date>
		<name>New Year's Day</name>
		<image>NewYear.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-3-25</date>
		<name>Good Friday</name>
		<image>Easter.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-3-28</date>
		<name>Easter Monday</name>
		<image>Easter.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-5-1</date>
		<name>Labor Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-5-5</date>
		<name>Ascension Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-5-15</date>
		<name>Whit Sunday</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-5-16</date>
		<name>Whit Monday</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-12-25</date>
		<name>Christmas Day</name>
		<image>Christmas.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-12-26</date>
		<name>Second Day Christmas</name>
		<image>Christmas.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2006-1-1</date>
		<name>New Year's Day</name>
		<image>NewYear.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2006-4-14</date>
		<name>Good Friday</name>
		<image>Easter.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2006-4-16</date>
		<name>Easter Sunday</name>
		<image>Easter.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2006-4-17</date>
		<name>Easter Monday</name>
		<image>Easter.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2006-4-30</date>
		<name>Queen's Birthday</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2006-5-25</date>
		<name>Ascension Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2006-6-4</date>
		<name>Whit Sunday (Pentecost)</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2006-6-5</date>
		<name>Whit Monday</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2006-12-25</date>
		<name>Christmas Day</name>
		<image>Christmas.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2006-12-26</date>
		<name>Second Day Christmas</name>
		<image>Christmas.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2006-5-5</date>
		<name>Liberation Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2007-1-1</date>
		<name>New Year's Day</name>
		<image>NewYear.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2007-4-6</date>
		<name>Good Friday</name>
		<image>Easter.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2007-4-8</date>
		<name>Easter Sunday</name>
		<image>Easter.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2007-4-9</date>
		<name>Easter Monday</name>
		<image>Easter.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2007-4-30</date>
		<name>Queen's Birthday</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2007-5-17</date>
		<name>Ascension Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2007-5-27</date>
		<name>Whit Sunday (Pentecost)</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2007-5-28</date>
		<name>Whit Monday</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2007-12-25</date>
		<name>Christmas Day</name>
		<image>Christmas.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2007-12-26</date>
		<name>Second Day Christmas</name>
		<image>Christmas.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2007-5-5</date>
		<name>Liberation Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		</Holiday>
		<Holiday>
		<name>Holidays for United Kingdom</name>
		<HolidayDetails>
		<date>2004-1-1</date>
		<name>New Year's Day</name>
		<image>NewYear.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2004-4-9</date>
		<name>Easter</name>
		<image>Easter.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2004-4-12</date>
		<name>Easter Monday</name>
		<image>Easter.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2004-5-3</date>
		<name>May Day Bank Holiday</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2004-5-31</date>
		<name>Spring Bank Holiday</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2004-8-30</date>
		<name>Summer Bank Holiday</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2004-12-25</date>
		<name>Christmas Day</name>
		<image>Christmas.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2004-12-26</date>
		<name>Boxing Day</name>
		<image>BoxingDayGiftIcon.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-1-1</date>
		<name>New Year's Day</name>
		<image>NewYear.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-1-3</date>
		<name>New Year's Day Holiday</name>
		<image>NewYear.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-3-25</date>
		<name>Good Friday</name>
		<image>Easter.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-3-27</date>
		<name>Easter Sunday</name>
		<image>Easter.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-3-28</date>
		<name>Easter Monday</name>
		<image>Easter.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-5-2</date>
		<name>May Day Bank Holiday</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-5-30</date>
		<name>Spring Bank Holiday</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-8-29</date>
		<name>Summer Bank Holiday</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-10-31</date>
		<name>Halloween</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-11-5</date>
		<name>Guy Fawkes Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-12-25</date>
		<name>Christmas Day</name>
		<image>Christmas.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-12-26</date>
		<name>Boxing Day</name>
		<image>BoxingDayGiftIcon.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-12-27</date>
		<name>Bank Holiday</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2006-1-2</date>
		<name>New Year's Day</name>
		<image>NewYear.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2006-4-14</date>
		<name>Good Friday</name>
		<image>Easter.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2006-4-17</date>
		<name>Easter Monday</name>
		<image>Easter.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2006-5-1</date>
		<name>Early May Bank Holiday</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2006-5-29</date>
		<name>Spring Bank Holiday</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2006-8-28</date>
		<name>Summer Bank Holiday</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2006-12-25</date>
		<name>Christmas Day</name>
		<image>Christmas.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2006-12-26</date>
		<name>Boxing Day</name>
		<image>BoxingDayGiftIcon.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2007-1-1</date>
		<name>New Year's Day</name>
		<image>NewYear.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2007-4-6</date>
		<name>Good Friday</name>
		<image>NewYear.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2007-4-9</date>
		<name>Easter Monday</name>
		<image>Easter.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2007-5-7</date>
		<name>Early May Bank Holiday</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2007-5-28</date>
		<name>Spring Bank Holiday</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2007-8-27</date>
		<name>Summer Bank Holiday</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2007-12-25</date>
		<name>Christmas Day</name>
		<image>Christmas.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2007-12-26</date>
		<name>Boxing Day</name>
		<image>BoxingDayGiftIcon.gif</image>
		</HolidayDetails>
		</Holiday>
		<Holiday>
		<name>Holidays for United States</name>
		<HolidayDetails>
		<date>2004-1-1</date>
		<name>New Year's Day</name>
		<image>NewYear.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2004-1-19</date>
		<name>Martin Luther King- Jr</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2004-2-16</date>
		<name>President's Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2004-4-9</date>
		<name>Good Friday</name>
		<image>Easter.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2004-5-31</date>
		<name>Memorial Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2004-7-4</date>
		<name>Independence Day</name>
		<image>USAFlag.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2004-9-6</date>
		<name>Labor Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2004-10-11</date>
		<name>Columbus Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2004-11-11</date>
		<name>Veteran's Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2004-11-25</date>
		<name>Thanksgiving Day</name>
		<image>Turkey.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2004-12-25</date>
		<name>Christmas Day</name>
		<image>Christmas.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-1-1</date>
		<name>New Year's Day</name>
		<image>NewYear.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-1-17</date>
		<name>Martin Luther King's Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-2-21</date>
		<name>President's Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-3-25</date>
		<name>Good Friday</name>
		<image>Easter.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-3-27</date>
		<name>Easter Sunday</name>
		<image>Easter.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-3-28</date>
		<name>Easter Monday</name>
		<image>Easter.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-5-30</date>
		<name>Memorial Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-7-4</date>
		<name>Independence Day</name>
		<image>USAFlag.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-9-5</date>
		<name>Labor Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-10-10</date>
		<name>Columbus Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-11-11</date>
		<name>Veterans Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-11-24</date>
		<name>Thanksgiving Day</name>
		<image>Turkey.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-12-25</date>
		<name>Christmas Day</name>
		<image>Christmas.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2005-12-26</date>
		<name>Christmas Day Observed</name>
		<image>Christmas.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2006-1-2</date>
		<name>New Year's Day</name>
		<image>NewYear.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2006-1-16</date>
		<name>Martin Luther King's Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2006-2-20</date>
		<name>President's Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2006-5-29</date>
		<name>Memorial Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2006-7-4</date>
		<name>Independence Day</name>
		<image>USAFlag.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2006-9-4</date>
		<name>Labor Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2006-10-9</date>
		<name>Columbus Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2006-11-10</date>
		<name>Veterans Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2006-11-23</date>
		<name>Thanksgiving Day</name>
		<image>Turkey.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2006-12-25</date>
		<name>Christmas Day</name>
		<image>Christmas.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2007-1-1</date>
		<name>New Year's Day</name>
		<image>NewYear.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2007-1-15</date>
		<name>Martin Luther King's Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2007-2-19</date>
		<name>President's Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2007-5-28</date>
		<name>Memorial Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2007-7-4</date>
		<name>Independence Day</name>
		<image>USAFlag.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2007-9-3</date>
		<name>Labor Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2007-10-8</date>
		<name>Columbus Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2007-11-12</date>
		<name>Veterans Day</name>
		<image>Generic.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2007-11-22</date>
		<name>Thanksgiving Day</name>
		<image>Turkey.gif</image>
		</HolidayDetails>
		<HolidayDetails>
		<date>2007-12-25</date>
		<name>Christmas Day</name>
		<image>Christmas.gif</image>
		</HolidayDetails>
		</Holiday>
		<Holiday>
		<name>Holidays for root</name>
		</Holiday>
		</HolidayCalendars>";

		/// <summary>
		/// An EmailTemplates document with one EmailTemplate per notification. Each template has a
		/// numeric NotificationType, a description, an enabled flag, a subject, a reply-to address
		/// and a Body containing dollar-prefixed placeholders. Each template then lists Tag
		/// elements giving a placeholder's name, a human-readable definition and an Order number.
		/// The HTML in the bodies is written as escaped entities, so the XML stays well-formed and
		/// a parser hands back real angle brackets in the body text. A raw angle bracket would end
		/// parsing. Indentation and line breaks inside Body are part of its text content. Adding a
		/// placeholder to a Body does not register it, so add a matching Tag as well.
		/// </summary>
		internal static string EmailTemplateXML =
			@"<?xml version=""1.0"" encoding=""utf-8"" ?>
		<EmailTemplates>
		<EmailTemplate>
		<NotificationType>0</NotificationType>
		<Description>This e-mail will be sent to the supervisor whenever an employee submits a time off request for his/her approval.</Description>
		<Enabled>true</Enabled>
		<Subject>Time off request waiting for your approval</Subject>
		<ReplyTo>wto@yourcompany.com</ReplyTo>
		<Body>
        
        $EMPLOYEE has requested a time off for $FIRSTNAME $LASTNAME's approval.

		Time off request information
		
		Time Off Type : $TIMEOFFTYPE
		Start Date : $STARTDATE
		End Date : $ENDDATE
		Duration : $DURATION
		Employee Comments : $COMMENTS
		
		Click here to access Web TimeOff &lt;a href='$URL'&gt;$URL&lt;/a&gt;

		Thanks,
		Web TimeOff Administrator
		</Body>
		<Tag>
			<Name>$FIRSTNAME</Name>
			<Definition>First name</Definition>
			<Order>0</Order>
		</Tag>
		<Tag>
			<Name>$LASTNAME</Name>
			<Definition>Last name</Definition>
			<Order>1</Order>
		</Tag>
		<Tag>
			<Name>$EMPLOYEE</Name>
			<Definition>Employee name</Definition>
			<Order>2</Order>
		</Tag>
		<Tag>
			<Name>$STARTDATE</Name>
			<Definition>Time off request start date</Definition>
			<Order>3</Order>
		</Tag>
		<Tag>
			<Name>$ENDDATE</Name>
			<Definition>Time off request end date</Definition>
			<Order>4</Order>
		</Tag>
		<Tag>
			<Name>$DURATION</Name>
			<Definition>Time off request duration</Definition>
			<Order>5</Order>
		</Tag>
		<Tag>
			<Name>$TIMEOFFTYPE</Name>
			<Definition>Time off type</Definition>
			<Order>6</Order>
		</Tag>
		<Tag>
			<Name>$COMMENTS</Name>
			<Definition>Employee comments</Definition>
			<Order>7</Order>
		</Tag>
		<Tag>
			<Name>$URL</Name>
			<Definition>URL</Definition>
			<Order>8</Order>
		</Tag>
		</EmailTemplate>
		<EmailTemplate>
		<NotificationType>1</NotificationType>
		<Description>This e-mail will be sent to the employee whenever his/her time off request is approved.</Description>
		<Enabled>true</Enabled>
		<Subject>Your time off request has been approved</Subject>
		<ReplyTo>wto@yourcompany.com</ReplyTo>
		<Body>
        
        $FIRSTNAME $LASTNAME's time off request has been approved by $APPROVER. 
		
		Time off request information
		
		Time Off Type : $TIMEOFFTYPE
		Start Date : $STARTDATE
		End Date : $ENDDATE
		Duration : $DURATION
		Approver Comments : $COMMENTS
		
		Click here to access Web TimeOff &lt;a href='$URL'&gt;$URL&lt;/a&gt;

		Thanks,
		Web TimeOff Administrator
		</Body>
		<Tag>
			<Name>$FIRSTNAME</Name>
			<Definition>First name</Definition>
			<Order>0</Order>
		</Tag>
		<Tag>
			<Name>$LASTNAME</Name>
			<Definition>Last name</Definition>
			<Order>1</Order>
		</Tag>
		<Tag>
			<Name>$APPROVER</Name>
			<Definition>Approver name</Definition>
			<Order>2</Order>
		</Tag>
		<Tag>
			<Name>$STARTDATE</Name>
			<Definition>Time off request start date</Definition>
			<Order>3</Order>
		</Tag>
		<Tag>
			<Name>$ENDDATE</Name>
			<Definition>Time off request end date</Definition>
			<Order>4</Order>
		</Tag>
		<Tag>
			<Name>$DURATION</Name>
			<Definition>Time off request duration</Definition>
			<Order>5</Order>
		</Tag>
		<Tag>
			<Name>$TIMEOFFTYPE</Name>
			<Definition>Time off type</Definition>
			<Order>6</Order>
		</Tag>
		<Tag>
			<Name>$COMMENTS</Name>
			<Definition>Approver comments</Definition>
			<Order>7</Order>
		</Tag>
		<Tag>
			<Name>$URL</Name>
			<Definition>URL</Definition>
			<Order>8</Order>
		</Tag>
		</EmailTemplate>
		<EmailTemplate>
		<NotificationType>2</NotificationType>
		<Description>This e-mail will be sent to the employee whenever his/her time off request is rejected.</Description>
		<Enabled>true</Enabled>
		<Subject>Your time off request has been rejected</Subject>
		<ReplyTo>wto@yourcompany.com</ReplyTo>
		<Body>
        
        $FIRSTNAME $LASTNAME's time off request has been rejected by $APPROVER. 
		
		Time off request information
		
		Time Off Type : $TIMEOFFTYPE
		Start Date : $STARTDATE
		End Date : $ENDDATE
        Duration : $DURATION
		Approver Comments : $COMMENTS
		
		Click here to access Web TimeOff &lt;a href='$URL'&gt;$URL&lt;/a&gt;

		Thanks,
		Web TimeOff Administrator
		</Body>
		<Tag>
			<Name>$FIRSTNAME</Name>
			<Definition>First name</Definition>
			<Order>0</Order>
		</Tag>
		<Tag>
			<Name>$LASTNAME</Name>
			<Definition>Last name</Definition>
			<Order>1</Order>
		</Tag>
		<Tag>
			<Name>$APPROVER</Name>
			<Definition>Approver name</Definition>
			<Order>2</Order>
		</Tag>
		<Tag>
			<Name>$STARTDATE</Name>
			<Definition>Time off request start date</Definition>
			<Order>3</Order>
		</Tag>
		<Tag>
			<Name>$ENDDATE</Name>
			<Definition>Time off request end date</Definition>
			<Order>4</Order>
		</Tag>
		<Tag>
			<Name>$DURATION</Name>
			<Definition>Time off request end date</Definition>
			<Order>5</Order>
		</Tag>
		<Tag>
			<Name>$TIMEOFFTYPE</Name>
			<Definition>Time off type</Definition>
			<Order>6</Order>
		</Tag>
		<Tag>
			<Name>$COMMENTS</Name>
			<Definition>Approver comments</Definition>
			<Order>7</Order>
		</Tag>
		<Tag>
			<Name>$URL</Name>
			<Definition>URL</Definition>
			<Order>8</Order>
		</Tag>
		</EmailTemplate>
		<EmailTemplate>
		<NotificationType>3</NotificationType>
		<Description>This e-mail will be sent to the supervisor whenever an employee withdraws his/her approved time off request.</Description>
		<Enabled>true</Enabled>
		<Subject>Time off request has been withdrawn</Subject>
		<ReplyTo>wto@yourcompany.com</ReplyTo>
		<Body>
        
        $EMPLOYEE's time off request has been withdrawn. 
		
		Time off request information
		
		Time Off Type : $TIMEOFFTYPE
		Start Date : $STARTDATE
		End Date : $ENDDATE
		Duration : $DURATION
				
		Click here to access Web TimeOff &lt;a href='$URL'&gt;$URL&lt;/a&gt;

		Thanks,
		Web TimeOff Administrator
		</Body>
		<Tag>
			<Name>$FIRSTNAME</Name>
			<Definition>First name</Definition>
			<Order>0</Order>
		</Tag>
		<Tag>
			<Name>$LASTNAME</Name>
			<Definition>Last name</Definition>
			<Order>1</Order>
		</Tag>
		<Tag>
			<Name>$EMPLOYEE</Name>
			<Definition>Employee name</Definition>
			<Order>2</Order>
		</Tag>
		<Tag>
			<Name>$STARTDATE</Name>
			<Definition>Time off request start date</Definition>
			<Order>3</Order>
		</Tag>
		<Tag>
			<Name>$ENDDATE</Name>
			<Definition>Time off request end date</Definition>
			<Order>4</Order>
		</Tag>
		<Tag>
			<Name>$DURATION</Name>
			<Definition>Time off request duration</Definition>
			<Order>5</Order>
		</Tag>
		<Tag>
			<Name>$TIMEOFFTYPE</Name>
			<Definition>Time off type</Definition>
			<Order>6</Order>
		</Tag>
		<Tag>
			<Name>$URL</Name>
			<Definition>URL</Definition>
			<Order>8</Order>
		</Tag>
		</EmailTemplate>
		<EmailTemplate>
		<NotificationType>4</NotificationType>
		<Description>This e-mail will be sent to a newly added employee with his/her username and password.</Description>
		<Enabled>true</Enabled>
		<ReplyTo>wto@yourcompany.com</ReplyTo>
		<Subject>Welcome to Belveren Web TimeOff</Subject>
		<Body>Welcome to Belveren Web TimeOff, $FIRSTNAME $LASTNAME.

		You can access Web TimeOff at : &lt;a href='$URL'&gt;$URL&lt;/a&gt;
		using the following user name and password: 
		
		&lt;b&gt;User Name:&lt;/b&gt; $LOGINNAME
		&lt;b&gt;Password:&lt;/b&gt; $PASSWORD

		Thanks,
		Web TimeOff Administrator
		</Body>
		<Tag>
			<Name>$FIRSTNAME</Name>
			<Definition>First name</Definition>
			<Order>0</Order>
		</Tag>
		<Tag>
			<Name>$LASTNAME</Name>
			<Definition>Last name</Definition>
			<Order>1</Order>
		</Tag>
		<Tag>
			<Name>$LOGINNAME</Name>
			<Definition>Login name</Definition>
			<Order>2</Order>
		</Tag>
		<Tag>
			<Name>$PASSWORD</Name>
			<Definition>Password</Definition>
			<Order>3</Order>
		</Tag>
		<Tag>
			<Name>$URL</Name>
			<Definition>URL</Definition>
			<Order>4</Order>
		</Tag>
		</EmailTemplate>
		<EmailTemplate>
		<NotificationType>5</NotificationType>
		<Description>This e-mail will be sent to a newly added employee for Windows Authentication</Description>
		<Enabled>true</Enabled>
		<ReplyTo>wto@yourcompany.com</ReplyTo>
		<Subject>Welcome to Belveren Web TimeOff</Subject>
		<Body>Welcome to Belveren Web TimeOff, $FIRSTNAME $LASTNAME.

		You can access Web TimeOff at : &lt;a href='$URL'&gt;$URL&lt;/a&gt;
		
		You will be automatically logged in, using the same user name and password used to log in to the Windows account.
		
		Thanks,
		Web TimeOff Administrator
		</Body>
		<Tag>
			<Name>$FIRSTNAME</Name>
			<Definition>First name</Definition>
			<Order>0</Order>
		</Tag>
		<Tag>
			<Name>$LASTNAME</Name>
			<Definition>Last name</Definition>
			<Order>1</Order>
		</Tag>
		<Tag>
			<Name>$URL</Name>
			<Definition>URL</Definition>
			<Order>4</Order>
		</Tag>
		</EmailTemplate>
		</EmailTemplates>";
	}
}
