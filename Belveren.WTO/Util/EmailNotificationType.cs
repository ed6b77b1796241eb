using System;
using System.Collections;
using Belveren.WTO.Model;
using Belveren.WTO.Persistence;

namespace Belveren.WTO.Util
{
	/// <summary>
	/// A kind of notification mail that an employee may subscribe to: one per e-mail template.
	/// </summary>
	public class EmailNotificationType
	{
		/// <summary>
		/// template must not be null. Description is copied as it stands.
		/// </summary>
		private EmailNotificationType(EmailTemplate template)
		{
			NotificationId = template.NotificationType.ToString();
			NotificationName = template.Description;
			Enabled = template.Enabled;
		}

		/// <summary>The Constants.NotificationType number, as text.</summary>
		public string NotificationId { get; private set; }
		public string NotificationName { get; set; }
		public bool Enabled { get; private set; }

		/// <summary>The notifications whose templates are enabled.</summary>
		public static EmailNotificationType[] GetAllNotifications()
		{
			ArrayList list = new ArrayList();
			foreach (EmailTemplate template in EmailTemplateRepository.FindAll())
				if (template.Enabled)
					list.Add(new EmailNotificationType(template));
			return (EmailNotificationType[])list.ToArray(typeof(EmailNotificationType));
		}

		/// <summary>
		/// Unlike GetAllNotifications, this also returns a disabled template, with Enabled false.
		/// </summary>
		public static EmailNotificationType GetEmailNotificationType(string notificationId)
		{
			// notificationId must be integer text: other text throws FormatException, and null
			// gives 0.
			EmailTemplate template = EmailTemplateRepository.FindByName((Constants.NotificationType)Convert.ToInt32(notificationId));
			return template == null ? null : new EmailNotificationType(template);
		}
	}

	/// <summary>Sorts notification kinds by name.</summary>
	public class EmailNotificationTypeSorter : IComparer
	{
		public int Compare(object x, object y)
		{
			// Names are compared ignoring case in the current culture, and a null name sorts
			// first. Both arguments must be EmailNotificationType or the cast throws.
			return string.Compare(((EmailNotificationType)x).NotificationName, ((EmailNotificationType)y).NotificationName, StringComparison.CurrentCultureIgnoreCase);
		}
	}
}
