/*
 * Looks up, lists and deletes HolidayCalendarDetails records through Provider and BaseRepository.
 * Description and date lookups return one instance from Provider.RetrieveInstance. Calendar and
 * full listings copy Provider.RetrieveList results into typed arrays. Delete checks that the
 * record exists before removing it and reports failure in a ValidationResult instead of throwing.
 */
using System;
using System.Collections;
using Belveren.Platform.Model;
using Belveren.Platform.Persistence;
using Belveren.Platform.Util;
using Belveren.WTO.Model;

namespace Belveren.WTO.Persistence
{
	public class HolidayCalendarDetailsRepository : BaseRepository
	{
		public static HolidayCalendarDetails FindById(string id)
		{
			// Converts the string to a DomainIdentity and uses the overload below, which casts
			// BaseRepository's result to HolidayCalendarDetails.
			return FindById(new DomainIdentity(id));
		}

		public static HolidayCalendarDetails FindById(DomainIdentity id)
		{
			return (HolidayCalendarDetails)BaseRepository.FindById(id, typeof(HolidayCalendarDetails));
		}

		public static HolidayCalendarDetails FindByDescription(string description)
		{
			System.Object criteria = Provider.CreateSearchCriteria(typeof(HolidayCalendarDetails), "Description", description);
			HolidayCalendarDetails target_Object = (HolidayCalendarDetails)Provider.RetrieveInstance(typeof(HolidayCalendarDetails), criteria);
			return target_Object;
		}

		public static HolidayCalendarDetails FindByHolidayDate(System.DateTime holidayDate)
		{
			// The DateTime goes into the criteria exactly as passed, time component included, and
			// the result is a single instance rather than an array.
			System.Object criteria = Provider.CreateSearchCriteria(typeof(HolidayCalendarDetails), "HolidayDate", holidayDate);
			HolidayCalendarDetails target_Object = (HolidayCalendarDetails)Provider.RetrieveInstance(typeof(HolidayCalendarDetails), criteria);
			return target_Object;
		}

	
		public static HolidayCalendarDetails[] FindByHolidayCalendarId(string holidaySetId)
		{
			// The holidaySetId argument is matched against the HolidayCalendarId field.
			System.Object criteria = Provider.CreateSearchCriteria(typeof(HolidayCalendarDetails), "HolidayCalendarId", holidaySetId);
			IList target_ListObject = Provider.RetrieveList(typeof(HolidayCalendarDetails), criteria);
			ArrayList holidayCalendarDetailsList = new ArrayList(target_ListObject); 

			// ToArray(typeof(HolidayCalendarDetails)) gives callers a typed array; it throws if
			// the list holds an object of any other type.
			return (HolidayCalendarDetails[])holidayCalendarDetailsList.ToArray(typeof(HolidayCalendarDetails));
		}
		
		public static HolidayCalendarDetails[] FindAll()
		{
			
			IList target_ListObject = Provider.RetrieveList(typeof(HolidayCalendarDetails));
			ArrayList holidayCalendarDetailsList = new ArrayList(target_ListObject); 

			return (HolidayCalendarDetails[])holidayCalendarDetailsList.ToArray(typeof(HolidayCalendarDetails));
		}

		public static bool CanDelete(string id)
		{
			return true;
		}


		public static ValidationResult Delete(string id)
		{
			// Messages are collected here; a successful delete returns a new, empty
			// ValidationResult instead.
			ValidationResult result = new ValidationResult();
			HolidayCalendarDetails holidayCalendarDetails = FindById(id);
			// An unknown id gives an ObjectNotFound message, and no delete happens.
			if (holidayCalendarDetails == null) 
			{
				ValidationResult r = new ValidationResult("Holiday does not exist", ValidationResult.ErrorCode.ObjectNotFound);
				result.AddMessages(r);
				return result;
			}
			if (!CanDelete(id))
			{
				ValidationResult r = new ValidationResult("Holiday is used in some ", ValidationResult.ErrorCode.ObjectNotFound);
				result.AddMessages(r);
				return result;
			}
			BaseRepository.Delete(holidayCalendarDetails);
			return new ValidationResult();
		}

		public static bool CanDisable(string id)
		{
			return true;
		}

		public static void DeleteAll()
		{
			// Passes the type to BaseRepository.DeleteAll without the existence and CanDelete
			// checks that Delete performs.
			BaseRepository.DeleteAll(typeof(HolidayCalendarDetails));
		}
	}
}
