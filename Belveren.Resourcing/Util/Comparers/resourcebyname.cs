/*
 * Orders Resource objects by lowered last name, then by first name when last names tie; for
 * example, Smith Ann comes before smith Bob.
 */
using System.Collections;
using Belveren.Resourcing.Model;

namespace Belveren.Resourcing.Util.Comparers
{
	public class ResourceByName : IComparer
	{
		#region IComparer Members

		int IComparer.Compare(object o1, object o2)
		{
			Resource resource1 = (Resource)o1;
			Resource resource2 = (Resource)o2;

			int name = resource1.LastName.ToLower().CompareTo(resource2.LastName.ToLower());
			if (name == 0)
				name = resource1.FirstName.ToLower().CompareTo(resource2.FirstName.ToLower());
			return name;
		}

		#endregion
	}
}
