/*
 * Service operations over the repositories. One lists every project, enabled or not, as
 * TaskListDTO rows. Another deletes a project by id, ignoring unknown ids. A third deletes a
 * permission type only when no user association refers to it, and reports an unknown id as
 * NotFound.
 */
using System.Collections;
using Belveren.Platform.Util;
using Belveren.Resourcing.DTO;
using Belveren.Resourcing.Model;
using Belveren.Resourcing.Persistence;

namespace Belveren.Resourcing.Service
{
	public class ProjectService
	{
		public TaskListDTO[] FindAllProjects()
		{
			ArrayList list = new ArrayList();
			foreach (Project project in ProjectRepository.FindAll())
			{
				TaskListDTO dto = new TaskListDTO();
				dto.Id = project.IdString;
				dto.Name = project.Name;
				dto.StartDate = project.StartTime;
				dto.EndDate = project.EndTime;
				dto.Enabled = project.Enabled;
				list.Add(dto);
			}
			return (TaskListDTO[])list.ToArray(typeof(TaskListDTO));
		}

		/// <summary>Deletes the project with its assignments and placeholders.</summary>
		public void RemoveProject(string id)
		{
			Project project = ProjectRepository.FindById(id);
			// An id with no project is ignored without a message.
			if (project != null)
				BaseRepository.Delete(project);
		}
	}

	public static class PermissionTypeService
	{
		/// <summary>Deletes the permission type unless users have it.</summary>
		public static ValidationResult RemovePermissionType(string id)
		{
			PermissionType permissionType = PermissionTypeRepository.FindById(id);
			if (permissionType == null)
				return new ValidationResult("The permission type does not exist.", ValidationResult.ErrorCode.NotFound);
			// Any user association blocks the delete and returns FAILED with the type's name,
			// leaving the type in place.
			if (PermissionTypeRepository.FindUsers(id).Length > 0)
				return new ValidationResult("The permission type " + permissionType.Name + " can't be deleted: users have it.", ValidationResult.ErrorCode.FAILED);
			BaseRepository.Delete(permissionType);
			return new ValidationResult();
		}
	}
}
