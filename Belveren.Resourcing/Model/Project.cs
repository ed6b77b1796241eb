/*
 * Holds projects, resource assignments and placeholders, each mapped to its table by Gentle
 * attributes. A project loads its assignments and placeholders from ProjectRepository on first
 * use, with none for a new project. AssignResource builds an assignment, and the assignment's
 * AssignSelf adds it to the project's and the resource's lists through
 * IResourceAssignmentAssignableObject. Both lists skip duplicates. UnassignResource takes it from
 * both. The allocation queries use Resource.Overlaps, which compares whole days.
 */
using System;
using System.Collections;
using Belveren.Platform.Model;
using Belveren.Platform.Util;
using Belveren.Resourcing.Persistence;
using Gentle.Framework;

namespace Belveren.Resourcing.Model
{
	/// <summary>A project: its dates, the resources assigned to it and the placeholders for resources still to find.</summary>
	[TableName("project")]
	public class Project : DomainObject, IResourceAssignmentAssignableObject, IResourceAssignmentFriend
	{
		private DomainCollection assignments;
		private DomainCollection placeholders;
		private bool enabled = true;

		public Project()
		{
			StartTime = DateTime.Today;
			EndTime = DateTime.Today;
		}

		/// <summary>The project of the id, or a new project when there is none.</summary>
		public static Project LoadInstance(DomainIdentity identity)
		{
			// Returns null for a missing identity or id, or for an id the repository can't find.
			// The ?? then turns that null into a new Project.
			return (identity == null || identity.ToString() == null ? null : ProjectRepository.FindById(identity.ToString())) ?? new Project();
		}

		[TableColumn("name", true)]
		public string Name { get; set; }

		[TableColumn("start_time", true)]
		public DateTime StartTime { get; set; }

		[TableColumn("end_time", true)]
		public DateTime EndTime { get; set; }

		[TableColumn("enabled", true)]
		public bool Enabled { get { return enabled; } set { enabled = value; } }

		#region Assignments
		private DomainCollection Assignments
		{
			get
			{
				// Loads once. A new project passes null instead of querying the repository.
				if (assignments == null)
					assignments = new DomainCollection(IsNew ? null : ProjectRepository.FindAssignmentsOfProject(IdString));
				return assignments;
			}
		}

		public ResourceAssignment[] GetAssignments()
		{
			return (ResourceAssignment[])Assignments.ToArray(typeof(ResourceAssignment));
		}

		public bool HasAssignment(DomainIdentity assignmentId)
		{
			return GetAssignment(assignmentId) != null;
		}

		public ResourceAssignment GetAssignment(DomainIdentity assignmentId)
		{
			return (ResourceAssignment)Assignments.Find(assignmentId);
		}

		public void AssignResource(Resource resource, DateTime start, DateTime end, int percentAllocated)
		{
			// Each call makes a new assignment with a fresh identity, so assigning the same
			// resource twice gives two assignments.
			ResourceAssignment assignment = new ResourceAssignment(new DomainIdentity());
			assignment.Project = this;
			assignment.Resource = resource;
			assignment.StartTime = start;
			assignment.EndTime = end;
			assignment.PercentAllocated = percentAllocated;
			// Links the assignment to this project and, if it has one, to the resource. Without
			// this step, neither side would list it.
			assignment.AssignSelf();
		}

		public void UnassignResource(ResourceAssignment assignment)
		{
			// Removes the assignment from both sides so the resource's list stays in step with the
			// project's.
			Assignments.Remove(assignment);
			if (assignment.Resource != null)
				((IResourceAssignmentAssignableObject)assignment.Resource).RemoveAssignment(assignment);
		}

		void IResourceAssignmentAssignableObject.AddAssignment(ResourceAssignment assignment)
		{
			// Matches on identity, so a repeated AssignSelf adds nothing.
			if (GetAssignment(assignment.Identity) == null)
				Assignments.Add(assignment);
		}

		void IResourceAssignmentAssignableObject.RemoveAssignment(ResourceAssignment assignment)
		{
			Assignments.Remove(assignment);
		}
		#endregion

		#region Placeholders
		private DomainCollection Placeholders
		{
			get
			{
				if (placeholders == null)
					placeholders = new DomainCollection(IsNew ? null : ProjectRepository.FindPlaceholders(IdString));
				return placeholders;
			}
		}

		public ResourcePlaceholder[] GetPlaceholders()
		{
			return (ResourcePlaceholder[])Placeholders.ToArray(typeof(ResourcePlaceholder));
		}

		public bool HasPlaceholderAssignment(DomainIdentity placeholderId)
		{
			return GetPlaceholder(placeholderId) != null;
		}

		public ResourcePlaceholder GetPlaceholder(DomainIdentity placeholderId)
		{
			return (ResourcePlaceholder)Placeholders.Find(placeholderId);
		}

		public void AssignPlaceholder(ResourcePlaceholder placeholder)
		{
			// Points the placeholder at this project every time, but adds it only if no
			// placeholder with its identity is held.
			placeholder.ProjectId = IdString;
			if (GetPlaceholder(placeholder.Identity) == null)
				Placeholders.Add(placeholder);
		}

		public void UnassignPlaceholder(ResourcePlaceholder placeholder)
		{
			Placeholders.Remove(placeholder);
		}
		#endregion

		/// <summary>The project's enabled assignments and its placeholders that overlap the range.</summary>
		public IAllocation[] GetEnabledAllocationsInRange(DateTime start, DateTime end)
		{
			ArrayList list = new ArrayList();
			// Assignments count only while both their project and their resource are enabled.
			// Placeholders always count.
			foreach (ResourceAssignment assignment in Assignments)
				if (assignment.Enabled && Resource.Overlaps(assignment, start, end))
					list.Add(assignment);
			foreach (ResourcePlaceholder placeholder in Placeholders)
				if (Resource.Overlaps(placeholder, start, end))
					list.Add(placeholder);
			return (IAllocation[])list.ToArray(typeof(IAllocation));
		}

		/// <summary>
		/// These do nothing on the project side; the assignment itself calls AddAssignment and
		/// UnassignResource.
		/// </summary>
		void IResourceAssignmentFriend.AssignSelf() { }
		void IResourceAssignmentFriend.UnassignSelf() { }
		void IResourceAssignmentFriend.UnassignSelf(DateTime start, DateTime end) { }

		public override DomainCollection[] DomainCollections
		{
			// Reading this loads both collections if they haven't been loaded yet.
			get { return new DomainCollection[] { Assignments, Placeholders }; }
		}

		/// <summary>A project has a name and ends on or after its start.</summary>
		public override ValidationResult Validate()
		{
			ValidationResult result = new ValidationResult();
			// A name of only spaces counts as missing. Both checks run, so the result can hold two
			// messages.
			if (string.IsNullOrEmpty(Name) || Name.Trim().Length == 0)
				result.AddMessage("The name of the project is required.", ValidationResult.ErrorCode.Required);
			// Compares dates only, so an end earlier in the day on the start date still passes.
			if (EndTime.Date < StartTime.Date)
				result.AddMessage("The project must end on or after its start.", ValidationResult.ErrorCode.InvalidArgument);
			return result;
		}
	}

	/// <summary>A resource assigned to a project for a time, at a percentage of its time.</summary>
	[TableName("resource_assignment")]
	public class ResourceAssignment : DomainObject, IAllocation, IResourceAssignmentFriend
	{
		/// <summary>
		/// The stored ids. The Project and Resource properties load and cache the objects from
		/// these.
		/// </summary>
		private string projectId;
		private string resourceId;

		public ResourceAssignment()
		{
		}

		public ResourceAssignment(DomainIdentity identity) : base(identity)
		{
		}

		/// <summary>
		/// Private column properties. Code outside the class changes the ids only through the
		/// Project and Resource setters.
		/// </summary>
		[TableColumn("project_id", true)]
		private string ProjectId { get { return projectId; } set { projectId = value; } }

		[TableColumn("resource_id", true)]
		private string ResourceId { get { return resourceId; } set { resourceId = value; } }

		[TableColumn("start_time", true)]
		public DateTime StartTime { get; set; }

		[TableColumn("end_time", true)]
		public DateTime EndTime { get; set; }

		[TableColumn("percent_allocated", true)]
		public int PercentAllocated { get; set; }


		private Project project;

		private Resource resource;

		public Project Project
		{
			get
			{
				// Loads from the repository once. Stays null when no id is set.
				if (project == null && projectId != null)
					project = ProjectRepository.FindById(projectId);
				return project;
			}
			// Keeps the id in step with the object; null clears both.
			set { project = value; projectId = value == null ? null : value.IdString; }
		}

		public Resource Resource
		{
			get
			{
				if (resource == null && resourceId != null)
					resource = ResourceRepository.FindById(resourceId);
				return resource;
			}
			set { resource = value; resourceId = value == null ? null : value.IdString; }
		}

		/// <summary>An assignment counts while its project and its resource are enabled.</summary>
		public bool Enabled
		{
			// May load the project and the resource from their repositories. A missing project or
			// resource makes the assignment disabled.
			get { return Project != null && Project.Enabled && Resource != null && Resource.Enabled; }
		}

		public string ActivityDescription
		{
			get { return Project == null ? string.Empty : Project.Name; }
		}

		public string ResourceDescription
		{
			get { return Resource == null ? string.Empty : Resource.FullName; }
		}

		/// <summary>Adds the assignment to its project and its resource.</summary>
		public void AssignSelf()
		{
			((IResourceAssignmentAssignableObject)Project).AddAssignment(this);
			// Without a resource, only the project gets the assignment.
			if (Resource != null)
				((IResourceAssignmentAssignableObject)Resource).AddAssignment(this);
		}

		void IResourceAssignmentFriend.UnassignSelf()
		{
			Project.UnassignResource(this);
		}

		/// <summary>
		/// Unassigns only when the assignment shares at least one day with the range.
		/// </summary>
		void IResourceAssignmentFriend.UnassignSelf(DateTime start, DateTime end)
		{
			if (Resource.Overlaps(this, start, end))
				Project.UnassignResource(this);
		}

		public override ValidationResult Validate()
		{
			// Compares whole days, as Project.Validate does.
			if (EndTime.Date < StartTime.Date)
				return new ValidationResult("The assignment must end on or after its start.", ValidationResult.ErrorCode.InvalidArgument);
			return new ValidationResult();
		}
	}

	/// <summary>A place in a project for a resource still to find.</summary>
	[TableName("resource_placeholder")]
	public class ResourcePlaceholder : DomainObject, IAllocation
	{
		public ResourcePlaceholder()
		{
		}

		/// <summary>
		/// Stores only the project's id; the placeholder is not added to the project's list here.
		/// </summary>
		public ResourcePlaceholder(Project project, string name, DateTime start, DateTime end)
		{
			ProjectId = project.IdString;
			Name = name;
			StartTime = start;
			EndTime = end;
		}

		public ResourcePlaceholder(DomainIdentity identity, Project project) : base(identity)
		{
			ProjectId = project.IdString;
		}

		[TableColumn("project_id", true)]
		internal string ProjectId { get; set; }

		[TableColumn("name", true)]
		public string Name { get; set; }

		[TableColumn("start_time", true)]
		public DateTime StartTime { get; set; }

		[TableColumn("end_time", true)]
		public DateTime EndTime { get; set; }

		public bool Enabled
		{
			// A placeholder is always enabled, so the project's range query always counts it when
			// it overlaps.
			get { return true; }
		}

		public string ResourceDescription
		{
			get { return Name; }
		}

		public string ActivityDescription
		{
			get
			{
				// Queries the repository on every read, unlike ResourceAssignment, which caches
				// its project.
				Project project = ProjectRepository.FindById(ProjectId);
				return project == null ? string.Empty : project.Name;
			}
		}
	}
}
