using Belveren.Platform.Model;
using Belveren.WTO.Model;

namespace Belveren.WTO.Persistence
{
	/// <summary>
	/// This is a repository. It handles retrieving the preferences of employees through Gentle.NET.
	/// </summary>
	public class UserPreferencesRepository : BaseRepository
	{
		public static UserPreferences FindByEmployeeId(string employeeId)
		{
			// Looks up by the EmployeeId column, unlike LoadInstance, which looks up by the
			// identity.
			object criteria = Provider.CreateSearchCriteria(typeof(UserPreferences), "EmployeeId", employeeId);
			return (UserPreferences)Provider.RetrieveInstance(typeof(UserPreferences), criteria);
		}

		/// <summary>
		/// Never returns null. If the preferences do not exist in the database,
		/// then new preferences with all default values are returned.
		/// </summary>
		public static UserPreferences LoadInstance(DomainIdentity identity)
		{
			UserPreferences preferences = (UserPreferences)FindById(identity, typeof(UserPreferences));
			// The fallback is built here but not saved, so nothing is written until the caller
			// stores it.
			return preferences ?? new UserPreferences(identity);
		}

		public static void DeleteAll()
		{
			// Removes the preferences of every employee, not of one.
			DeleteAll(typeof(UserPreferences));
		}
	}
}
