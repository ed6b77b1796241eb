/*
 * Holds one lifecycle step of a time-off request, mapped to timeoff_lifecycle and tied to the
 * request by TimeoffRequestId. It records the status at that step, the approver's comments, the
 * current and next handler, the workflow path detail and when the step was handled. Validate
 * checks nothing.
 */
using System;
using Belveren.Platform.Model;
using Belveren.Platform.Util;
using Belveren.WTO.Util;
using Gentle.Framework;

namespace Belveren.WTO.Model
{
	/// <summary>
	/// One step in the life of a time-off request: its status then, who handled it, when, and who acts next.
	/// The last step has LastRecord set to Yes.
	/// </summary>
	[TableName("timeoff_lifecycle")]
	public class TimeoffRequestLifecycle : DomainObject
	{
		public enum ApprovalStatus
		{
			APPROVED,
			REJECTED
		}

		public enum RecordType
		{
			CURRENT_RECORD
		}

		private string timeoffRequestId = string.Empty;
		/// <summary>
		/// A new step starts marked as the last record, with Constants.LastRecordYn.Yes.
		/// </summary>
		private int lastRecord = (int)Constants.LastRecordYn.Yes;
		private int status;
		private string approverComments = string.Empty;
		private string currentHandlerId = string.Empty;
		private string nextHandlerId = string.Empty;
		/// <summary>
		/// Defaults to the moment the object is created, and TimeOffLifecycleSorter orders steps by
		/// this value.
		/// </summary>
		private DateTime handledDate = DateTime.Now;
		private string workflowPathDetailsId = string.Empty;

		/// <summary>
		/// The id of the owning request, set by TimeoffRequest.AddTimeoffLifecycleDetail.
		/// </summary>
		[TableColumn("timeoff_id", true)]
		public string TimeoffRequestId { get { return timeoffRequestId; } set { timeoffRequestId = value; } }

		[TableColumn("last_record", false)]
		public int LastRecord { get { return lastRecord; } set { lastRecord = value; } }

		[TableColumn("status", false)]
		public int Status { get { return status; } set { status = value; } }

		[TableColumn("approver_comments", false)]
		public string ApproverComments { get { return approverComments; } set { approverComments = value; } }

		[TableColumn("current_handler_id", false)]
		public string CurrentHandlerId { get { return currentHandlerId; } set { currentHandlerId = value; } }

		[TableColumn("next_handler_id", false)]
		public string NextHandlerId { get { return nextHandlerId; } set { nextHandlerId = value; } }

		[TableColumn("handled_date", false)]
		public DateTime HandledDate { get { return handledDate; } set { handledDate = value; } }

		[TableColumn("workflow_path_details_id", false)]
		public string WorkflowPathDetailsId { get { return workflowPathDetailsId; } set { workflowPathDetailsId = value; } }

		public override ValidationResult Validate()
		{
			return new ValidationResult();
		}
	}
}
