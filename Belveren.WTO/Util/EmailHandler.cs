/*
 * Two overloads form one path: the first looks up the template of a notification type and passes
 * it on only when it exists and is enabled; the second fills in the tags and sends. Only
 * SmtpException is caught and logged, so other errors reach the caller.
 */
using System.Collections;
using System.Net.Mail;
using Belveren.Platform.Util;
using Belveren.WTO.Model;
using Belveren.WTO.Persistence;

namespace Belveren.WTO.Util
{
	/// <summary>
	/// Sends notification mails: the template's subject and body with each tag replaced by its value,
	/// through the mail server and from the address of the system preferences.
	/// </summary>
	public static class EmailHandler
	{
		public static void ComposeEmailContentAndSend(Constants.NotificationType notificationType, Hashtable tagValues, string to)
		{
			EmailTemplate template = EmailTemplateRepository.FindByName(notificationType);
			if (template != null && template.Enabled)
				ComposeEmailContentAndSend(template, tagValues, to);
		}

		public static void ComposeEmailContentAndSend(EmailTemplate template, Hashtable tagValues, string to)
		{
			SystemPreferences preferences = SystemPreferencesRepository.GetCurrentPreferences();
			// Returns silently, logging nothing, when there is no template, recipient, preferences
			// or mail server.
			if (template == null || string.IsNullOrEmpty(to) || preferences == null || string.IsNullOrEmpty(preferences.MailServer))
				return;
			string subject = template.Subject;
			string body = template.Body;
			// Each key is replaced wherever it occurs, case-sensitively, and a null value becomes
			// empty text; for example, key "[Days]" with value 3 turns "Days left: [Days]" into
			// "Days left: 3".
			foreach (DictionaryEntry tag in tagValues)
			{
				subject = subject.Replace((string)tag.Key, System.Convert.ToString(tag.Value));
				body = body.Replace((string)tag.Key, System.Convert.ToString(tag.Value));
			}
			using (MailMessage message = new MailMessage(preferences.ETTMailAddress, to, subject, body))
			{
				if (!string.IsNullOrEmpty(template.ReplyTo))
					message.ReplyToList.Add(template.ReplyTo);
				message.IsBodyHtml = template.BodyFormat == (int)Constants.EmailbodyFormat.Html;
				try
				{
					// A port of 0 or below falls back to 25.
					using (SmtpClient client = new SmtpClient(preferences.MailServer, preferences.MailServerPort > 0 ? preferences.MailServerPort : 25))
						client.Send(message);
				}
				catch (SmtpException e)
				{
					BelverenLogger.Error(typeof(EmailHandler), "The mail to " + to + " could not be sent.", e);
				}
			}
		}
	}
}
