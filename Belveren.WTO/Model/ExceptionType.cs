/*
 * Maps a row of exception_type, adding a name, description, enabled flag, tracking type and reset
 * value type to what TimeOffTypeBase holds. Validate joins the name check with the accrual and
 * reset checks inherited from that base.
 */
using Belveren.Platform.Util;
using Belveren.WTO.Persistence;
using Gentle.Framework;

namespace Belveren.WTO.Model
{
	/// <summary>A time-off type (vacation, sick leave, ...) with its default accrual and reset rules.</summary>
	[TableName("exception_type")]
	public class ExceptionType : TimeOffTypeBase
	{
		private string name = string.Empty;
		private string description = string.Empty;
		private bool enabled = true;
		private int trackingType;
		private int resetValueType;

		[TableColumn("name", true)]
		public string Name { get { return name; } set { name = value; } }

		[TableColumn("description", false)]
		public string Description { get { return description; } set { description = value; } }

		[TableColumn("enabled", true)]
		public bool Enabled { get { return enabled; } set { enabled = value; } }

		[TableColumn("tracking_type", false)]
		public int TrackingType { get { return trackingType; } set { trackingType = value; } }

		[TableColumn("reset_value_type", false)]
		public int ResetValueType { get { return resetValueType; } set { resetValueType = value; } }

		public override ValidationResult Validate()
		{
			// The name check's result is the one returned, with the messages of both inherited
			// rule checks added, so one call gathers all three checks.
			ValidationResult result = NameValidation.Validate(Name, this, ExceptionTypeRepository.FindByName(Name));
			result.AddMessages(AccruedDaysValidation());
			result.AddMessages(ResetDaysValidation());
			return result;
		}
	}
}
