/*
 * Maps a row of email_template through Gentle attributes. A row holds the notification type it
 * serves, the current subject, reply-to address and body, the stored default values next to them,
 * a body format, a send-date setting and an enabled flag. NotificationTypeString turns the stored
 * number back into a constant's name by reflection. Validate checks only the reply-to address.
 */
using Belveren.Platform.Model;
using Belveren.Platform.Util;
using Belveren.WTO.Globalization;
using Belveren.WTO.Util;
using Gentle.Framework;

namespace Belveren.WTO.Model
{
	/// <summary>The mail sent for a kind of notification: subject, reply-to address and body with tags.</summary>
	[TableName("email_template")]
	public class EmailTemplate : DomainObject
	{
		/// <summary>
		/// String fields start empty rather than null, and enabled starts true, so a new template
		/// reads as enabled with blank text.
		/// </summary>
		private int notificationType;
		private string description = string.Empty;
		private string subject = string.Empty;
		private string replyTo = string.Empty;
		private string body = string.Empty;
		private string defaultSubject = string.Empty;
		private string defaultReplyTo = string.Empty;
		private string defaultTemplate = string.Empty;
		private int bodyFormat;
		private int messageSendDate;
		private bool enabled = true;

		[TableColumn("notification_type", true)]
		public int NotificationType { get { return notificationType; } set { notificationType = value; } }

		[TableColumn("description", false)]
		public string Description { get { return description; } set { description = value; } }

		[TableColumn("subject", false)]
		public string Subject { get { return subject; } set { subject = value; } }

		[TableColumn("reply_to", false)]
		public string ReplyTo { get { return replyTo; } set { replyTo = value; } }

		[TableColumn("body", false)]
		public string Body { get { return body; } set { body = value; } }

		[TableColumn("default_subject", false)]
		public string DefaultSubject { get { return defaultSubject; } set { defaultSubject = value; } }

		[TableColumn("default_reply_to", false)]
		public string DefaultReplyTo { get { return defaultReplyTo; } set { defaultReplyTo = value; } }

		[TableColumn("default_template", false)]
		public string DefaultTemplate { get { return defaultTemplate; } set { defaultTemplate = value; } }

		[TableColumn("body_format", false)]
		public int BodyFormat { get { return bodyFormat; } set { bodyFormat = value; } }

		[TableColumn("message_send_date", false)]
		public int MessageSendDate { get { return messageSendDate; } set { messageSendDate = value; } }

		[TableColumn("enabled", true)]
		public bool Enabled { get { return enabled; } set { enabled = value; } }

		/// <summary>
		/// If no literal field of Constants.NotificationType has the stored value, Find returns
		/// null and reading Name throws a NullReferenceException.
		/// </summary>
		public string NotificationTypeString
		{
			// The first name declared for the value: later names are aliases of it.
			get { return System.Array.Find(typeof(Constants.NotificationType).GetFields(), f => f.IsLiteral && (int)f.GetValue(null) == NotificationType).Name; }
		}

		public override ValidationResult Validate()
		{
			// An invalid ReplyTo gives the localized UserEmailValid message with
			// VALIDATION_INVALID_FORMAT; the subject and body are not checked here.
			if (!EmailValidation.IsValidFormat(ReplyTo))
				return new ValidationResult(new GlobalizationHelper().GetValidationString("UserEmailValid"), ValidationResult.ErrorCode.VALIDATION_INVALID_FORMAT);
			return new ValidationResult();
		}
	}
}
