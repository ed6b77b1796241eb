using System.Collections;
using Belveren.WTO.Model;
using Belveren.WTO.Util;
using Gentle.Framework;

namespace Belveren.WTO.Persistence
{
	/// <summary>
	/// This is a repository. It handles the time-off requests that employees have not yet seen.
	/// </summary>
	public class TimeoffUnreadRepository : BaseRepository
	{
		/// <summary>The requests the employee has not seen yet.</summary>
		public static TimeoffUnread[] FindByEmployee(string employeeId)
		{
			// Only rows still flagged unread are returned, so read rows never show up here.
			Key criteria = new Key(true);
			criteria.Add("EmployeeId", employeeId);
			criteria.Add("IsUnread", (int)Constants.UnReadYn.Yes);
			return Find(criteria);
		}

		public static TimeoffUnread FindByTimeoffAndEmployee(string timeoffId, string employeeId)
		{
			Key criteria = new Key(true);
			criteria.Add("TimeoffId", timeoffId);
			criteria.Add("EmployeeId", employeeId);
			TimeoffUnread[] found = Find(criteria);
			// If several rows match, only the first one returned by the provider is used; no match
			// gives null.
			return found.Length == 0 ? null : found[0];
		}

		public static void MarkAllRead(string employeeId)
		{
			// The list is fetched once before any row is saved, so the loop works on that
			// snapshot. An employee with no unread rows leaves nothing changed.
			foreach (TimeoffUnread unread in FindByEmployee(employeeId))
			{
				unread.IsUnread = (int)Constants.UnReadYn.No;
				// Each row is saved on its own, so a failure part way leaves the earlier rows
				// already marked read.
				SaveWithoutValidation(unread);
			}
		}

		private static TimeoffUnread[] Find(Key criteria)
		{
			// RetrieveList is copied into an ArrayList only to get a typed TimeoffUnread[] out of
			// it.
			ArrayList list = new ArrayList(Provider.RetrieveList(typeof(TimeoffUnread), criteria));
			return (TimeoffUnread[])list.ToArray(typeof(TimeoffUnread));
		}
	}
}
