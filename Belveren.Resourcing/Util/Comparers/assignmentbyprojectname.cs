/*
 * Orders ResourceAssignment objects by project name after lowering both names, so "alpha" sorts
 * before "Beta"; any other type throws on the cast.
 */
using System.Collections;
using Belveren.Resourcing.Model;

namespace Belveren.Resourcing.Util.Comparers
{
	public class AssignmentByProjectName : IComparer
	{
		#region IComparer Members

		int IComparer.Compare(object o1, object o2)
		{
			ResourceAssignment assignment1 = (ResourceAssignment)o1;
			ResourceAssignment assignment2 = (ResourceAssignment)o2;

			return assignment1.Project.Name.ToLower().CompareTo(assignment2.Project.Name.ToLower());
		}

		#endregion
	}
}
