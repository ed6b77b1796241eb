/*
 * Models kinds of time off and the bookings of them for a resource. A kind needs a non-blank name
 * that no other stored kind has, and it can be deleted only while no booking refers to it. A
 * booking keeps the resource and kind as id strings and loads the Resource lazily, caching it. It
 * implements IAllocation and is always enabled, so reports can treat it like an assignment.
 */
using System;
using Belveren.Platform.Model;
using Belveren.Platform.Util;
using Belveren.Resourcing.Persistence;
using Gentle.Framework;

namespace Belveren.Resourcing.Model
{
	/// <summary>A kind of time off (vacation, training, ...).</summary>
	[TableName("time_off")]
	public class TimeOff : DomainObject
	{
		[TableColumn("name", true)]
		public string Name { get; set; }

		public override ValidationResult Validate()
		{
			if (string.IsNullOrEmpty(Name) || Name.Trim().Length == 0)
				return new ValidationResult("The name of the time off is required.", ValidationResult.ErrorCode.Required);
			// Every stored kind is read and compared; the identity check lets a saved kind pass
			// against its own row. The comparison is exact, so names that differ only in case or
			// in surrounding spaces count as different.
			foreach (TimeOff other in TimeOffRepository.FindAll())
				if (other.Name == Name && !other.Identity.Equals(Identity))
					return new ValidationResult("The time off " + Name + " exists already.", ValidationResult.ErrorCode.NameAlreadyTaken);
			return new ValidationResult();
		}

		/// <summary>A kind of time off can't be deleted while time off of it is booked.</summary>
		public ValidationResult CanDelete()
		{
			if (TimeOffRepository.FindBookingsOfTimeOff(IdString).Length > 0)
				return new ValidationResult("The time off " + Name + " can't be deleted: it is booked.", ValidationResult.ErrorCode.Timeoff);
			return new ValidationResult();
		}
	}

	/// <summary>Time off booked for a resource.</summary>
	[TableName("time_off_booking")]
	public class TimeOffBooking : DomainObject, IAllocation
	{
		/// <summary>
		/// resource caches the loaded Resource. Setting ResourceId from the column clears it, so
		/// the next read loads the matching resource.
		/// </summary>
		private string resourceId;
		private string timeOffId;
		private Resource resource;

		[TableColumn("resource_id", true)]
		private string ResourceId { get { return resourceId; } set { resourceId = value; resource = null; } }

		[TableColumn("time_off_id", true)]
		private string TimeOffId { get { return timeOffId; } set { timeOffId = value; } }

		[TableColumn("start_time", true)]
		public DateTime StartTime { get; set; }

		[TableColumn("end_time", true)]
		public DateTime EndTime { get; set; }

		public bool Enabled
		{
			// A booking has no enabled flag of its own, so it always counts among enabled
			// allocations.
			get { return true; }
		}

		public Resource Resource
		{
			get
			{
				if (resource == null && resourceId != null)
					resource = ResourceRepository.FindById(resourceId);
				return resource;
			}
			set
			{
				resource = value;
				resourceId = value == null ? null : value.IdString;
			}
		}

		public TimeOff TimeOff
		{
			// Unlike Resource, the kind is not cached: each read queries TimeOffRepository again.
			get { return timeOffId == null ? null : TimeOffRepository.FindById(timeOffId); }
			set { timeOffId = value == null ? null : value.IdString; }
		}

		public string ResourceName
		{
			get { return Resource == null ? string.Empty : Resource.FullName; }
		}

		public string ResourceDescription
		{
			get { return ResourceName; }
		}

		public string ActivityDescription
		{
			get { return TimeOff == null ? string.Empty : TimeOff.Name; }
		}

		/// <summary>A booking has a kind of time off and ends on or after its start.</summary>
		public override ValidationResult Validate()
		{
			ValidationResult result = new ValidationResult();
			if (timeOffId == null)
				result.AddMessage("Choose the kind of time off.", ValidationResult.ErrorCode.Required);
			// Only dates are compared, so a same-day booking whose end time is earlier than its
			// start still passes. Both messages can be added to the same result.
			if (EndTime.Date < StartTime.Date)
				result.AddMessage("The time off must end on or after its start.", ValidationResult.ErrorCode.InvalidArgument);
			return result;
		}
	}
}
