using System;
using System.Collections;
using Belveren.Resourcing.Model;
using Belveren.Resourcing.Persistence;

namespace Belveren.Resourcing.Report
{
	/// <summary>
	/// The resources that are booked beyond their time: on some day their assignments add up to more than
	/// 100 percent, or they have time off while assigned to a project.
	/// </summary>
	public class ConflictReport
	{
		/// <summary>
		/// Address of the page that shows this report.
		/// </summary>
		public static string URL()
		{
			return "ConflictReport.aspx";
		}

		/// <summary>
		/// As built by GenerateConflictReport, OverBookedResources holds only resources with at
		/// least one conflict, and is empty rather than null when nobody is overbooked.
		/// </summary>
		public ConflictReport(DateTime generatedDate, OverBookedResource[] overBookedResources)
		{
			GeneratedDate = generatedDate;
			OverBookedResources = overBookedResources;
		}

		public DateTime GeneratedDate { get; private set; }
		public OverBookedResource[] OverBookedResources { get; private set; }
	}

	/// <summary>A resource of the conflict report, with the bookings that are in conflict.</summary>
	public class OverBookedResource
	{
		public OverBookedResource(Resource resource, BookingConflict[] bookingConflicts)
		{
			ResourceName = resource.FullName;
			BookingConflicts = bookingConflicts;
		}

		public string ResourceName { get; private set; }
		public BookingConflict[] BookingConflicts { get; private set; }
	}

	/// <summary>An assignment or time off that takes part in a conflict.</summary>
	public class BookingConflict
	{
		public BookingConflict(IAllocation allocation)
		{
			// The allocation is taken to be either an assignment or a time off booking; only those
			// two supply the project name.
			ResourceAssignment assignment = allocation as ResourceAssignment;
			TimeOffBooking booking = allocation as TimeOffBooking;
			ProjectName = assignment != null ? assignment.ActivityDescription : booking.ActivityDescription;
			StartDate = allocation.StartTime;
			EndDate = allocation.EndTime;
			// The load in percent: the assignment's share, or 100 for time off.
			Allocation = ReportRepository.Load(allocation);
		}

		public string ProjectName { get; private set; }
		public DateTime StartDate { get; private set; }
		public DateTime EndDate { get; private set; }
		public int Allocation { get; private set; }
	}
}

namespace Belveren.Resourcing.Persistence
{
	using Belveren.Resourcing.Report;

	public class ReportRepository
	{
		/// <summary>The share of a resource's time that an allocation takes: time off takes all of it.</summary>
		internal static int Load(IAllocation allocation)
		{
			// Example: a 60 percent assignment and a time off on the same day add up to 160, which
			// is a conflict.
			ResourceAssignment assignment = allocation as ResourceAssignment;
			return assignment != null ? assignment.PercentAllocated : 100;
		}

		public ConflictReport GenerateConflictReport()
		{
			ArrayList overBooked = new ArrayList();
			foreach (Resource resource in ResourceRepository.FindAllEnabled())
			{
				// The full date range takes every enabled allocation, past and future.
				IAllocation[] allocations = resource.GetEnabledAllocationsInRange(DateTime.MinValue, DateTime.MaxValue);
				ArrayList conflicts = new ArrayList();
				// The load is highest at some allocation's start: sum what covers each start.
				foreach (IAllocation start in allocations)
				{
					ArrayList covering = new ArrayList();
					int load = 0;
					// Coverage compares whole days, inclusive at both ends, so the allocation at
					// this start always counts itself. Example: 70 percent on days 1 to 10 and 50
					// percent on days 5 to 8 give 120 at day 5, and both are listed.
					foreach (IAllocation other in allocations)
						if (other.StartTime.Date <= start.StartTime.Date && other.EndTime.Date >= start.StartTime.Date)
						{
							covering.Add(other);
							load += Load(other);
						}
					// Exactly 100 percent is not a conflict. An allocation that covers several
					// overloaded starts is listed once.
					if (load > 100)
						foreach (IAllocation allocation in covering)
							if (!conflicts.Contains(allocation))
								conflicts.Add(allocation);
				}
				if (conflicts.Count > 0)
				{
					ArrayList rows = new ArrayList();
					foreach (IAllocation allocation in conflicts)
						rows.Add(new BookingConflict(allocation));
					overBooked.Add(new OverBookedResource(resource, (BookingConflict[])rows.ToArray(typeof(BookingConflict))));
				}
			}
			// The report is stamped with local time.
			return new ConflictReport(DateTime.Now, (OverBookedResource[])overBooked.ToArray(typeof(OverBookedResource)));
		}
	}
}
