/*
 * Holds one unread marker, mapped to timeoff_unread, that links a time-off request id to an
 * employee id with an int flag. Validate checks nothing.
 */
using Belveren.Platform.Model;
using Belveren.Platform.Util;
using Belveren.WTO.Persistence;
using Gentle.Framework;

namespace Belveren.WTO.Model
{
	/// <summary>Marks a time-off request as not yet seen by an employee who has to act on it.</summary>
	[TableName("timeoff_unread")]
	public class TimeoffUnread : DomainObject
	{
		/// <summary>
		/// Set by TimeoffRequest.AddTimeoffUnreadDetail to the request's id.
		/// </summary>
		private string timeoffId = string.Empty;
		private string employeeId = string.Empty;
		private int isUnread;

		[TableColumn("timeoff_id", true)]
		public string TimeoffId { get { return timeoffId; } set { timeoffId = value; } }

		[TableColumn("employee_id", true)]
		public string EmployeeId { get { return employeeId; } set { employeeId = value; } }

		[TableColumn("is_unread", false)]
		public int IsUnread { get { return isUnread; } set { isUnread = value; } }

		public TimeoffRequest TimeoffRequest
		{
			// Looked up through TimeoffRequestRepository on every access, and nothing is cached.
			get { return TimeoffRequestRepository.FindById(TimeoffId); }
		}

		public override ValidationResult Validate()
		{
			return new ValidationResult();
		}
	}
}
