/*
 * Maps two tables to domain objects: the installation record, whose instance id is stored as text
 * but read and written as a DomainIdentity, and name and value settings. Each static preference
 * property asks SystemPreferenceRepository for the row of its name on every read. When there is no
 * row, it returns an unsaved preference holding the default, so callers always get an object.
 * Validate requires a value, and for ListingRows only, a whole number of at least 1.
 */
using Belveren.Platform.Model;
using Belveren.Platform.Util;
using Belveren.Resourcing.Persistence;
using Gentle.Framework;

namespace Belveren.Resourcing.Model
{
	/// <summary>The installation: the product's id, the release of its database and the id of this installation.</summary>
	[TableName("system_information")]
	public class SystemInformation : DomainObject
	{
		/// <summary>
		/// Both the column property and InstanceIdentity read and write this text. An empty column
		/// value is stored as null, so InstanceIdentity then reports no identity.
		/// </summary>
		private string instanceId;

		[TableColumn("build_number", true)]
		public string BuildNumber { get; private set; }

		[TableColumn("instance_id", false)]
		private string InstanceIdString { get { return instanceId; } set { instanceId = string.IsNullOrEmpty(value) ? null : value; } }

		public DomainIdentity InstanceIdentity
		{
			// Null when no id is stored; otherwise a new identity is built from the text on every
			// read.
			get { return instanceId == null ? null : new DomainIdentity(instanceId); }
			set { instanceId = value == null ? null : value.ToString(); }
		}
	}

	/// <summary>A setting of the application: a name and its value.</summary>
	[TableName("system_preference")]
	public class SystemPreference : DomainObject
	{
		[TableColumn("preference_name", true)]
		public string Name { get; set; }

		[TableColumn("preference_value", false)]
		public string Value { get; set; }

		/// <summary>The preference of the name, or a new one holding the default value.</summary>
		private static SystemPreference Get(string name, string defaultValue)
		{
			SystemPreference preference = SystemPreferenceRepository.FindByName(name);
			if (preference == null)
			{
				// The default is not saved here; the object stays new until a caller saves it, so
				// each read repeats the lookup and builds a fresh object.
				preference = new SystemPreference();
				preference.Name = name;
				preference.Value = defaultValue;
			}
			return preference;
		}

		/// <summary>
		/// Each property queries the database on every access, so a caller that changes Value must
		/// keep and save the same instance it got.
		/// </summary>
		public static SystemPreference ListingRows { get { return Get("ListingRows", "10"); } }
		public static SystemPreference CalendarGranularity { get { return Get("CalendarGranularity", "Weekly"); } }
		public static SystemPreference CalendarNumSections { get { return Get("CalendarNumSections", "4"); } }
		public static SystemPreference CalendarShowWeekends { get { return Get("CalendarShowWeekends", "false"); } }
		public static SystemPreference AuthenticationMethod { get { return Get("AuthenticationMethod", "BuiltIn"); } }
		public static SystemPreference ActivationKey { get { return Get("ActivationKey", "false"); } }
		public static SystemPreference ActivationEmail { get { return Get("ActivationEmail", "false"); } }

		public override ValidationResult Validate()
		{
			if (string.IsNullOrEmpty(Value))
				return new ValidationResult("A value is required.", ValidationResult.ErrorCode.Required);
			int rows;
			// Example: ListingRows with "0" or "ten" fails and "25" passes. Other names only need
			// a non-empty value, so "Weekly" or "false" get no further check.
			if (Name == "ListingRows" && (!int.TryParse(Value, out rows) || rows < 1))
				return new ValidationResult("The rows per list must be a whole number of at least 1.", ValidationResult.ErrorCode.InvalidArgument);
			return new ValidationResult();
		}
	}
}
