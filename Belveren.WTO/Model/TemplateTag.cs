/*
 * Holds a mail template tag, mapped to template_tag: the notification type it belongs to, its
 * name, its definition and its place in the tag order.
 */
using Belveren.Platform.Model;
using Belveren.Platform.Util;
using Gentle.Framework;

namespace Belveren.WTO.Model
{
	/// <summary>A tag (such as $FIRSTNAME) that a notification's mail may hold, and what it stands for.</summary>
	[TableName("template_tag")]
	public class TemplateTag : DomainObject
	{
		private int notificationType;
		private string name = string.Empty;
		private string definition = string.Empty;
		private int tagOrder;

		[TableColumn("notification_type", true)]
		public int NotificationType { get { return notificationType; } set { notificationType = value; } }

		[TableColumn("name", true)]
		public string Name { get { return name; } set { name = value; } }

		[TableColumn("definition", false)]
		public string Definition { get { return definition; } set { definition = value; } }

		[TableColumn("tag_order", false)]
		public int TagOrder { get { return tagOrder; } set { tagOrder = value; } }

		/// <summary>
		/// No rule is checked, so every tag is valid.
		/// </summary>
		public override ValidationResult Validate()
		{
			return new ValidationResult();
		}
	}
}
