/*
 * Models a resource as a wrapper around a User. The user is loaded lazily by id, and names, email
 * and permissions are passed through to it. Capabilities are held as ResourceCapability link rows,
 * and time off as bookings. Both are loaded on first use and handed to the base class through
 * DomainCollections. Assignments are a plain list from ProjectRepository that Project keeps in
 * step through IResourceAssignmentAssignableObject. The static Overlaps, which compares whole
 * days, is the range test that Project uses too.
 */
using System;
using System.Collections;
using Belveren.Platform.Model;
using Belveren.Platform.Util;
using Belveren.Resourcing.Persistence;
using Belveren.Resourcing.Security;
using Gentle.Framework;
using Action = Belveren.Resourcing.Security.Action;

namespace Belveren.Resourcing.Model
{
	/// <summary>
	/// A user as a resource that projects use: whether time may be booked for the resource, the skills
	/// (capabilities) it has, its assignments to projects and its time off.
	/// </summary>
	[TableName("resource")]
	public class Resource : DomainObject, IUser, IResourceAssignmentAssignableObject, IResourceAssignmentFriend
	{
		private User user;
		private string userId;
		private bool bookable;
		private bool enabled = true;
		private bool showWelcomeMessage = true;
		private DomainCollection capabilities;
		private DomainCollection timeOffBookings;
		private ArrayList assignments;

		public Resource()
		{
		}

		public Resource(string userName, string firstName, string lastName)
		{
			user = new User(userName, firstName, lastName);
			// Takes the id of the user it has just built, so the user_id column refers to it.
			userId = user.IdString;
		}

		#region The user
		/// <summary>The id of the resource's user.</summary>
		[TableColumn("user_id", true)]
		public string UserIdString
		{
			get { return userId; }
			// Drops the cached user so the next read of User loads the one with the new id.
			set { userId = value; user = null; }
		}

		public User User
		{
			get
			{
				if (user == null)
					user = UserRepository.FindById(userId) ?? new User();
				return user;
			}
		}

		public string UserName { get { return User.UserName; } set { User.UserName = value; } }
		public string FirstName { get { return User.FirstName; } set { User.FirstName = value; } }
		public string LastName { get { return User.LastName; } set { User.LastName = value; } }
		public string Email { get { return User.Email; } set { User.Email = value; } }
		public string FullName { get { return User.FullName; } }

		public void AddPermissionType(PermissionType permissionType) { User.AddPermissionType(permissionType); }
		public void ClearPermissionTypes() { User.ClearPermissionTypes(); }
		public PermissionType[] PermissionTypes() { return User.PermissionTypes(); }
		public Actions Actions() { return User.Actions(); }
		public bool ContainsAction(Action action) { return User.ContainsAction(action); }
		#endregion

		[TableColumn("bookable", true)]
		public bool Bookable { get { return bookable; } set { bookable = value; } }

		[TableColumn("enabled", true)]
		public bool Enabled { get { return enabled; } set { enabled = value; } }

		[TableColumn("show_welcome_message", true)]
		public bool ShowWelcomeMessage { get { return showWelcomeMessage; } set { showWelcomeMessage = value; } }

		#region Capabilities
		private DomainCollection CapabilityLinks
		{
			get
			{
				if (capabilities == null)
					capabilities = new DomainCollection(IsNew ? null : ResourceRepository.FindCapabilityLinks(IdString));
				return capabilities;
			}
		}

		public Capability[] Capabilities
		{
			get
			{
				ArrayList list = new ArrayList();
				// Resolves each link row by its capability id and skips links whose capability is
				// no longer found.
				foreach (ResourceCapability link in CapabilityLinks)
				{
					Capability capability = CapabilityRepository.FindById(link.CapabilityId);
					if (capability != null)
						list.Add(capability);
				}
				return (Capability[])list.ToArray(typeof(Capability));
			}
		}

		public void AddCapability(Capability capability)
		{
			ResourceCapability link = new ResourceCapability();
			link.ResourceId = IdString;
			link.CapabilityId = capability.IdString;
			CapabilityLinks.Add(link);
		}

		public void ResetCapabilities(Capability[] newCapabilities)
		{
			// Replaces the whole set: all links go, then one is added per capability given.
			CapabilityLinks.RemoveAll();
			foreach (Capability capability in newCapabilities)
				AddCapability(capability);
		}
		#endregion

		#region Time off
		private DomainCollection TimeOffBookingList
		{
			get
			{
				if (timeOffBookings == null)
					timeOffBookings = new DomainCollection(IsNew ? null : TimeOffRepository.FindBookings(IdString));
				return timeOffBookings;
			}
		}

		public TimeOffBooking[] GetTimeOffBookings()
		{
			return (TimeOffBooking[])TimeOffBookingList.ToArray(typeof(TimeOffBooking));
		}

		public TimeOffBooking GetTimeOffBooking(DomainIdentity bookingId)
		{
			return (TimeOffBooking)TimeOffBookingList.Find(bookingId);
		}

		public TimeOffBooking BookTimeOff(TimeOff timeOff, DateTime start, DateTime end)
		{
			TimeOffBooking booking = new TimeOffBooking();
			booking.Resource = this;
			booking.TimeOff = timeOff;
			booking.StartTime = start;
			booking.EndTime = end;
			// The booking is added to the list and also returned so the caller can work on it.
			TimeOffBookingList.Add(booking);
			return booking;
		}

		public void UnbookTimeOff(TimeOffBooking booking)
		{
			// Removes by identity, so an equal booking loaded separately is still found.
			TimeOffBookingList.Remove(booking.Identity);
		}
		#endregion

		#region Assignments
		private ArrayList Assignments
		{
			get
			{
				if (assignments == null)
					assignments = new ArrayList(IsNew ? new ResourceAssignment[0] : ProjectRepository.FindAssignmentsOfResource(IdString));
				return assignments;
			}
		}

		public ResourceAssignment[] GetAssignments()
		{
			return (ResourceAssignment[])Assignments.ToArray(typeof(ResourceAssignment));
		}

		void IResourceAssignmentAssignableObject.AddAssignment(ResourceAssignment assignment)
		{
			// Contains compares with Equals, so adding the same assignment twice leaves one entry.
			if (!Assignments.Contains(assignment))
				Assignments.Add(assignment);
		}

		void IResourceAssignmentAssignableObject.RemoveAssignment(ResourceAssignment assignment)
		{
			Assignments.Remove(assignment);
		}

		/// <summary>The resource's enabled assignments (of enabled projects) and time off that overlap the range.</summary>
		public IAllocation[] GetEnabledAllocationsInRange(DateTime start, DateTime end)
		{
			ArrayList list = new ArrayList();
			// Assignments must be enabled, meaning their project and resource are enabled. Time
			// off bookings count whenever they overlap.
			foreach (ResourceAssignment assignment in Assignments)
				if (assignment.Enabled && Overlaps(assignment, start, end))
					list.Add(assignment);
			foreach (TimeOffBooking booking in TimeOffBookingList)
				if (Overlaps(booking, start, end))
					list.Add(booking);
			return (IAllocation[])list.ToArray(typeof(IAllocation));
		}

		internal static bool Overlaps(IAllocation allocation, DateTime start, DateTime end)
		{
			// Inclusive on both ends by date. For a range of March 1 to 31, an allocation of
			// February 20 to March 1 overlaps (Feb 20 ≤ Mar 31 and Mar 1 ≥ Mar 1), while one
			// ending February 28 does not.
			return allocation.StartTime.Date <= end.Date && allocation.EndTime.Date >= start.Date;
		}

		/// <summary>
		/// No-ops; assignments link themselves through AddAssignment.
		/// </summary>
		void IResourceAssignmentFriend.AssignSelf() { }
		void IResourceAssignmentFriend.UnassignSelf() { }
		void IResourceAssignmentFriend.UnassignSelf(DateTime start, DateTime end) { }
		#endregion

		public override DomainCollection[] DomainCollections
		{
			// Lists the capability links and time off bookings, loading them if they aren't loaded
			// yet.
			get { return new DomainCollection[] { CapabilityLinks, TimeOffBookingList }; }
		}

		public override ValidationResult Validate()
		{
			// Starts from the user's result and adds each booking's messages, so one result holds
			// all problems.
			ValidationResult result = User.Validate();
			foreach (TimeOffBooking booking in TimeOffBookingList)
				result.AddMessages(booking.Validate());
			return result;
		}
	}

	/// <summary>The link of a resource to one of its capabilities.</summary>
	[TableName("resource_capability")]
	public class ResourceCapability : DomainObject
	{
		[TableColumn("resource_id", true)]
		public string ResourceId { get; set; }

		[TableColumn("capability_id", true)]
		public string CapabilityId { get; set; }
	}
}
