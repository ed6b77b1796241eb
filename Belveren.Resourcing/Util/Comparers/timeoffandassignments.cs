/*
 * Orders IAllocation items so a TimeOffBooking always precedes a ResourceAssignment. Any other
 * pair, including two of the same kind, is ordered by ActivityDescription ascending through a
 * ReflectingPropertyComparer built on each call.
 */
using System.Collections;
using Belveren.Resourcing.Model;
using Belveren.Platform.Util.Comparers;

namespace Belveren.Resourcing.Util.Comparers
{
	public class TimeOffAndAssignments : IComparer
	{
		#region IComparer Members

		int IComparer.Compare(object o1, object o2)
		{
			IAllocation alloc1 = (IAllocation)o1;
			IAllocation alloc2 = (IAllocation)o2;

			// give preference to timeoff
			if (alloc1 is TimeOffBooking && alloc2 is ResourceAssignment)
				return -1;
			if (alloc1 is ResourceAssignment && alloc2 is TimeOffBooking)
				return 1;

			return new ReflectingPropertyComparer("ActivityDescription", PropertyComparerDirection.Ascending).Compare(o1, o2);

		}

		#endregion
	}
}
