#region Using

using System;
using System.Collections;
using System.Web;

using Belveren.Platform.Model;
using Belveren.Platform.Util;

using Belveren.WTO.Model;
using Belveren.WTO.Persistence;
using Belveren.WTO.Globalization;
using Gentle.Common;
using Gentle.Framework;

#endregion

namespace Belveren.WTO.Persistence
{
	/// <summary>
	/// Data access for exception (time off) types.
	/// </summary>
	public class ExceptionTypeRepository : BaseRepository
	{
		
		#region FindById

		/// <summary>
		/// Finds a record by id.
		/// </summary>
		/// <param name="id">The id of the exception type.</param>
		/// <returns>A WTO.Model.ExceptionType structure if the id is found, otherwise null.</returns>
		public static ExceptionType FindById(string id)
		{
			return FindById(new Belveren.Platform.Model.DomainIdentity(id));
		}
		public static ExceptionType FindById(DomainIdentity id)
		{			
			return (ExceptionType)FindById(id,typeof(ExceptionType));
		}

		#endregion

		#region FindByName
		/// <summary>
		/// Finds a record by name.
		/// </summary>
		/// <param name="name">Name of the exception type</param>
		/// <returns>A WTO.Model.ExceptionType if the name is found or null</returns>
		public static ExceptionType FindByName(string name)
		{			

			object fields = Provider.CreateSearchCriteria(typeof(ExceptionType),"Name",name);
			ExceptionType exceptionType = (ExceptionType) Provider.RetrieveInstance(typeof(ExceptionType),fields);
			
			return exceptionType;		
		}

		#endregion

		#region FindAll

		/// <summary>
		/// Finds all ExceptionType.
		/// </summary>
		/// <returns>A list of ExceptionType.</returns>
		public new static ExceptionType[] FindAll()
		{			
			IList resultset =  Provider.RetrieveList(typeof(ExceptionType));
			ArrayList returnList = new ArrayList(resultset);

			return (ExceptionType[])returnList.ToArray(typeof(ExceptionType));
		}
		
		#endregion

		#region FindAllEnabled

		/// <summary>
		/// Finds all enabled ExceptionType.
		/// </summary>
		/// <returns>A list of ExceptionType.</returns>
		public static ExceptionType[] FindAllEnabled()
		{			
			object fields = Provider.CreateSearchCriteria(typeof(ExceptionType),"Enabled",true);
			IList resultset =  Provider.RetrieveList(typeof(ExceptionType),fields);
			ArrayList returnList = new ArrayList(resultset);
			ExceptionType[] exec = (ExceptionType[])returnList.ToArray(typeof(ExceptionType));

			return exec;
		}
		
		#endregion

		#region DeleteAll

		/// <summary>
		/// Deletes all ExceptionType.
		/// </summary>
		public new static void DeleteAll()
		{
			BaseRepository.DeleteAll(typeof(ExceptionType));
		}
		
		#endregion

		#region Delete
		/// <summary>
		/// This method deletes the ExceptionType depending on the Exception Type Id passed
		/// </summary>
		/// <param name="id">Exception Type Id</param>
		public static void Delete(string id)
		{
			ExceptionType item = FindById(id);
			if ( item == null)
				return;
			Delete(item);
		}
		#endregion


		#region DeleteTimeOff

		/// <summary>
		/// Outside a web request, the default helper is used. Inside one, messages follow the
		/// languages the browser sent.
		/// </summary>
		private static GlobalizationHelper GetGlobalizationHelper()
		{
			if(HttpContext.Current == null)
				return new GlobalizationHelper();
			else
				return new GlobalizationHelper(HttpContext.Current.Request.UserLanguages);
		}
		/// <summary>
		/// This method deletes the Timeoff : That includes ExceptionType and
		/// EmployeeTimeOffType
		/// </summary>
		/// <param name="exceptionType">The timeoff to delete</param>
		/// <returns>A message if the timeoff is in use</returns>
		public static ValidationResult DeleteTimeOff(ExceptionType exceptionType)
		{
			GlobalizationHelper globalizationHelper = GetGlobalizationHelper();
			ValidationResult vresultTimeOffDel = new ValidationResult();
			// A null exceptionType returns an empty result and deletes nothing.
			if(exceptionType != null)
			{
			if(CanDelete(exceptionType))
			{
				string exceptionTypeId = exceptionType.Identity.ToString();	
				// Links to employees are removed first, so no EmployeeTimeOffType is left pointing
				// at the deleted type. CanDelete has already ensured that none of them is allowed.
				EmployeeTimeOffTypeRepository.DeleteByTimeoffTypeId(exceptionTypeId);
				Delete(exceptionType);													
				}
				else
					vresultTimeOffDel.AddMessages(new ValidationResult(string.Format(globalizationHelper.GetValidationString("CanNotDeletedTimeoffType"),exceptionType.Name),Belveren.Platform.Util.ValidationResult.ErrorCode.Timeoff));
			}

			return vresultTimeOffDel;

		}
		#endregion

		#region CanDisable and CanDelete: Exceptions
		
		/// <summary>
		/// Checks whether the exception can be made disabled or it is been used by some user
		/// </summary>
		/// <param name="exceptionType">exceptionType</param>
		/// <returns>Valid/Invalid</returns>
		public static Boolean CanDisable(ExceptionType exceptionType)
		{
			return true;
		}
		
		/// <summary>
		/// Checks whether the exception can be delete or it is been used by some user
		/// </summary>
		/// <param name="exceptionType">exceptionType</param>
		/// <returns>Valid/Invalid</returns>
		public static Boolean CanDelete(ExceptionType exceptionType)
		{
			//-------------------------------------------
			//check whether used in TimeoffRequest
			//-------------------------------------------
			TimeoffRequest[] timeoff = 
				TimeoffRequestRepository.FindByExceptionId(
				exceptionType.Identity.ToString());

			// Any time off request using this type blocks deletion.
			if(timeoff.Length > 0)        
				return false;
			

			//-------------------------------------------
			//check whether used in EmployeeTimeoffType
			//-------------------------------------------
			EmployeeTimeOffType[] empTimeoff = 
				EmployeeTimeOffTypeRepository.FindByTimeOffId(
					exceptionType.Identity.ToString());

			ArrayList allowedTimeoff = new ArrayList() ;
			foreach(EmployeeTimeOffType timeOffType in empTimeoff)
			{
				// Only links with IsAllowed equal to 1 block deletion. Disallowed links do not
				// block it, and DeleteTimeOff deletes them along with the type.
				if(timeOffType.IsAllowed.Equals(1))
					allowedTimeoff.Add(timeOffType);
			}

			if(allowedTimeoff.Count > 0)        
				return false;
			
			return true;
		}

		#endregion
	}
}
