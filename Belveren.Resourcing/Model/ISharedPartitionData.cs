using Belveren.Platform.Model;
using Belveren.Platform.Util;
using Belveren.Resourcing.Model;
using Belveren.Resourcing.Security;

namespace Belveren.Resourcing.Model
{
	/// <summary>
	/// Classes that implement this interface can found allocations, <see cref="ResourceAssignment"/>, to assign resources <see cref="Services.DTO.Resource"/>.
	/// </summary>
	internal interface IResourceAssignmentAssignableObject
	{
		/// <summary>
		/// Adds the given resource allocation to this object.
		/// </summary>
		/// <param name="assignment">The assignment to add.</param>
		void AddAssignment(ResourceAssignment assignment);

		/// <summary>
		/// Removes the given resource allocation to this object.
		/// </summary>
		/// <param name="assignment">The assignment to remove.</param>
		void RemoveAssignment(ResourceAssignment assignment);
	}
}
