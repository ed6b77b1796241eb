using System;

namespace Belveren.Resourcing.Model
{
	/// <summary>
	/// All <see cref="IResourceAssignmentAssignableObject"/>s and <see cref="ResourceAssignmentAssignableObject"/>s also
	/// implement this interface.
	/// It is private to this model assembly, which means it cannot be used outside.  It provides for
	/// messages to all <see cref="ResourceAssignmentAssignableObject"/> which are used to interact with this assembly's 
	/// other interfaces like <see cref="IResourceAssignmentAssignableObject"/> and the base classes it refers to.
	/// </summary>
	interface IResourceAssignmentFriend
	{
		/// <summary>
		/// This method currently is used as a "preinsert" hook for objects.  It should be called 
		/// just before the itself is to be added to the database.  If there is an application of objects 
		/// that links other objects together, this is a great convenient place to put logic that 
		/// uses a links together with the object itself to find linked items on allocations that 
		/// should also have a link to the object.  
		/// An example of this logic: a <see cref="Resource"/> is added to the system.  When added, this 
		/// assumes that the <see cref="Resource"/> is also assigned to the system user for which it 
		/// represents.  It uses a <see cref="ResourceAssignment"/> to assign itself to this system 
		/// user's current resource assignment.
		/// </summary>
		void AssignSelf();

		/// <summary>
		/// This method currently is used as a "predelete" hook for objects.  It
		/// should be called just before the thing is to be deleted from the
		/// database.  If there is an application of objects that link objects
		/// and their children together, this is a convenient place to put logic that
		/// uses a link to delete assignments.  Typically the logic is as 
		/// follows.  For children of the implemented object that link assignments 
		/// to objects, these children are searched for first.  These found children 
		/// call different <see cref="UnassignSelf"/> overloads depending on the size of
		/// the operation.  The small-scope ones unassign only the object, since the
		/// children will delete their own links automatically.
		/// </summary>
		void UnassignSelf();

		/// <summary>
		/// Similar as <see cref="UnassignSelf"/> but it specifies a particular span
		/// of time to optimize the operation's size.  If an object's linkage spans
		/// many (hundred of thousands) of allocations, in the large-scoped case
		/// deleting just the allocation span of the deleted object optimizes system
		/// performance.
		/// </summary>
		/// <param name="start">start of scope of allocations considered for deletion.</param>
		/// <param name="end">end of scope of allocations considered for deletion</param>
		void UnassignSelf(DateTime start, DateTime end);

	}

}
