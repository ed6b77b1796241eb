/*
 * Provides data access for holiday calendars on top of the platform Provider and BaseRepository.
 * Lookups by id, name or enabled flag, and listing all calendars, return typed objects; the list
 * methods drop the calendar named "Holidays for root". Deletion first checks CanDelete against
 * employees and system preferences, then removes the calendar's detail rows and the calendar
 * itself in one transaction. FindByDateRange resolves an employee's calendar and trims its
 * holidays to a date window. Validation messages are localized through GetGlobalizationHelper.
 */
using System;
using System.Collections;
using System.Web;
using Belveren.Platform.Model;
using Belveren.Platform.Util;
using Belveren.Platform.Persistence;
using Belveren.WTO.Globalization;
using Belveren.WTO.Model;


namespace Belveren.WTO.Persistence
{
	/// <summary>
	/// Repository for <see cref="HolidayCalendar"/> objects.
	/// </summary>
	public class HolidayCalendarRepository : BaseRepository
	{
		#region Methods

		#region Public Methods


		#region FindById

		/// <summary>
		/// Returns the holidayCalendar for the given id
		/// </summary>
		public static HolidayCalendar FindById( string id )
		{
			// Wraps the string in a DomainIdentity so both overloads share the typed lookup.
			return FindById( new DomainIdentity( id ) );
		}


		/// <summary>
		/// Returns the <see cref="HolidayCalendar"/> for the provided id or returns null.
		/// </summary>
		/// <param name="id"><see cref="DomainIdentity"/> of the <see cref="HolidayCalendar" /> parameters</param>
		/// <returns>the <see cref="HolidayCalendar"/> for the retreived id otherwise returns null </returns>	
		public static HolidayCalendar FindById( DomainIdentity id )
		{
			return ( HolidayCalendar )BaseRepository.FindById( id , typeof ( HolidayCalendar ) );
		}

		#endregion /*FindById Method*/

		public static HolidayCalendar FindByName( string name )
		{
			// Matches on the "Name" property and returns a single instance; unlike the list
			// methods, the root calendar is not filtered out here.
			object searchCriteria = Provider.CreateSearchCriteria( typeof ( HolidayCalendar ) , "Name" , name );
			HolidayCalendar holidayCalendar = ( HolidayCalendar )Provider.RetrieveInstance( typeof ( HolidayCalendar ) , searchCriteria );
			return holidayCalendar;
		}

		public static HolidayCalendar[] FindByEnabled( bool enabled )
		{
			// The enabled filter runs in the provider, and the root calendar is removed afterwards
			// by GetAllWithoutRoot.
			object searchCriteria = Provider.CreateSearchCriteria( typeof ( HolidayCalendar ) , "Enabled" , enabled );
			IList holidayCalendarList = Provider.RetrieveList( typeof ( HolidayCalendar ) , searchCriteria );
			ArrayList holidayCalendarListValid = new ArrayList( holidayCalendarList );
			return GetAllWithoutRoot( holidayCalendarListValid );
		}

		public static DomainCollection GetHolidays( HolidayCalendar holidayCalendar )
		{
			DomainCollection holidays = new DomainCollection();
			// Details are read by the calendar's identity string rather than from its Holidays
			// property; a null or empty result yields an empty collection.
			HolidayCalendarDetails[] holidaysInHolidayCalendar = HolidayCalendarDetailsRepository.FindByHolidayCalendarId( holidayCalendar.Identity.ToString() );
			if ( ( holidaysInHolidayCalendar != null ) && ( holidaysInHolidayCalendar.Length > 0 ) )
				foreach ( HolidayCalendarDetails holiday in holidaysInHolidayCalendar )
					holidays.Add( holiday );
			return holidays;
		}

		/// <summary>
		/// Returns all the holidayCalendars in an array or returns an empty array.
		/// </summary>
		/// <returns>all the holidayCalendars in an array </returns>
		public static HolidayCalendar[] FindAll()
		{
			// FindByDateRange relies on element 0 of this result, so if no calendar other than the
			// root exists, the returned array is empty.
			IList holidayCalendarList = Provider.RetrieveList( typeof ( HolidayCalendar ) );
			ArrayList holidayCalendarListValid = new ArrayList( holidayCalendarList );
			return GetAllWithoutRoot( holidayCalendarListValid );
		}


		/// <summary>
		/// Returns whether the holidayCalendar has any holiday in the year 2007
		/// </summary>
		public static bool HasHolidaysForYear2007( HolidayCalendar holidayCalendar )
		{
			bool status = false;
			// Returns as soon as one holiday falls in 2007; a calendar with no holidays gives
			// false.
			foreach ( HolidayCalendarDetails holidayCalendarDetail in holidayCalendar.Holidays )
				if ( holidayCalendarDetail.HolidayDate.Year == 2007 )
				{
					status = true;
					break;
				}
			return status;
		}

		/// <summary>
		/// Returns the given holidayCalendars, except the root one, in an array
		/// </summary>
		/// <param name="holidayCalendars"></param>
		/// <returns>the holidayCalendars without the root one in an array </returns>
		private static HolidayCalendar[] GetAllWithoutRoot( ArrayList holidayCalendars )
		{
			ArrayList arrHolidayCalendars = new ArrayList();
			foreach ( HolidayCalendar holiday in holidayCalendars )
			{
				// Case-sensitive exact comparison, so a calendar named "holidays for root" is
				// kept. Name must be non-null.
				if ( !holiday.Name.Equals( "Holidays for root" ) )
					arrHolidayCalendars.Add( holiday );
			}
			return ( HolidayCalendar[] )arrHolidayCalendars.ToArray( typeof ( HolidayCalendar ) );
		}

		public static bool CanDelete( string id )
		{
			Employee[] employees = EmployeeRepository.FindByHolidayCalendarId( id );
			SystemPreferences systemPreferences = SystemPreferencesRepository.GetCurrentPreferences();
			// Deletion is refused if any employee references the calendar or if it is the system
			// default. Both ids are lower-cased, so "AB1" matches "ab1". employees must be
			// non-null.
			if ( ( ( employees.Length > 0 ) || ( id.ToString().ToLower().Equals( systemPreferences.HolidayCalendarId.ToLower() ) ) ) )
				return false;
			return true;
		}

		public static ValidationResult SaveHolidayCalendar( HolidayCalendar holidayCalendarToBeSaved )
		{
			// Saves only when validation passes; the result is returned either way so callers can
			// show its messages.
			ValidationResult vr = holidayCalendarToBeSaved.Validate();
			if ( vr.IsValid )
				BaseRepository.Save( holidayCalendarToBeSaved );
			return vr;
		}

		public static ValidationResult Delete( string id )
		{
			GlobalizationHelper globalizationHelper = GetGlobalizationHelper();
			ValidationResult result = new ValidationResult();

			HolidayCalendar holidayCalendar = FindById( id );
			// An unknown id produces a result carrying one message instead of throwing.
			if ( holidayCalendar == null )
			{
				ValidationResult vr = new ValidationResult( globalizationHelper.GetValidationString( "HolidayCalendarNotExists" ) , ValidationResult.ErrorCode.LOCATION_DOES_NOT_EXIST );
				result.AddMessages( vr );
				return result;
			}

			if ( !CanDelete( id ) )
			{
				ValidationResult vr = new ValidationResult( string.Format( globalizationHelper.GetValidationString( "UsedHolidayCalendar" ) , holidayCalendar.Name ) , ValidationResult.ErrorCode.LOCATION_DOES_NOT_EXIST );
				result.AddMessages( vr );
				return result;
			}
			else
			{
				// Detail rows are deleted before the calendar itself, and Commit is reached only
				// after every delete has returned without throwing.
				using ( Transaction tx = new Transaction() )
				{
					HolidayCalendarDetails[] holidayCalendarDetails = HolidayCalendarDetailsRepository.FindByHolidayCalendarId( id );
					if ( ( holidayCalendarDetails != null ) && ( holidayCalendarDetails.Length > 0 ) )
					{
						foreach ( HolidayCalendarDetails holidayCalendarDetail in holidayCalendarDetails )
							BaseRepository.Delete( holidayCalendarDetail );
					}
					BaseRepository.Delete( holidayCalendar );
					tx.Commit();

					return new ValidationResult();
				}
			}
		}


		/// <summary>
		/// Finds the holiday calendar and removes holidays that are out of range
		/// </summary>
		/// <param name="dateRange"></param>
		/// <param name="employeeId"></param>
		/// <returns></returns>
		public static HolidayCalendar FindByDateRange( DateTime[] dateRange , string employeeId )
		{
			Employee employee = EmployeeRepository.FindById( employeeId );
			HolidayCalendar holidayCalendar;
			// An employee with an empty calendar id falls back to the first non-root calendar from
			// FindAll.
			if ( !employee.HolidayCalendarId.Equals( string.Empty ) )
				holidayCalendar = HolidayCalendarRepository.FindById( employee.HolidayCalendarId );
			else
				holidayCalendar = FindAll()[0];

			foreach ( HolidayCalendarDetails holidayCalendarDetail in holidayCalendar.Holidays )
			{
				// The window is inclusive at both ends and compares dates only. For example, with
				// the range Mar 1 to Mar 31, a holiday on Mar 31 at 18:00 is kept. dateRange needs
				// at least two elements. The calendar is trimmed in memory and is not saved here.
				if ( holidayCalendarDetail.HolidayDate.Date >= dateRange[0].Date && holidayCalendarDetail.HolidayDate.Date <= dateRange[1].Date )
					continue;
				holidayCalendar.RemoveHoliday( holidayCalendarDetail );
			}
			return holidayCalendar;
		}

		public static bool CanDisable( string id )
		{
			return true;
		}

		public static void DeleteAll()
		{
			// Removes every calendar of this type, including the root, without the CanDelete
			// checks.
			BaseRepository.DeleteAll( typeof ( HolidayCalendar ) );
		}
		#endregion //Public Methods

		#region Private Methods

		static GlobalizationHelper GetGlobalizationHelper()
		{
			// Outside a web request the default helper is used; otherwise the request's user
			// languages choose the message culture.
			if ( HttpContext.Current == null )
				return new GlobalizationHelper();

			return new GlobalizationHelper( HttpContext.Current.Request.UserLanguages );
		}

	
		#endregion //Private Methods
				
		#endregion //Methods

	}
}
