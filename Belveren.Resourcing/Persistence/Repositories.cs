/*
 * Gives each domain type a static repository of typed lookups built from a few helpers. Criteria
 * creates a condition on one property, Find returns the first match or null, and FindAll returns
 * every match as a typed array. A null criterion reads every row of the type. DomainIdentity
 * overloads convert to the id string. Resource save and delete run in a Transaction that is
 * committed only after every step returns.
 */
using System.Collections;
using Belveren.Platform.Model;
using Belveren.Platform.Persistence;
using Belveren.Resourcing.Model;
using Gentle.Framework;

namespace Belveren.Resourcing.Persistence
{
	/// <summary>
	/// The base of the Resourcing repositories: WTO's, which saves and deletes domain objects with their
	/// collections through the platform's data provider.
	/// </summary>
	public abstract class BaseRepository : Belveren.WTO.Persistence.BaseRepository
	{
		/// <summary>
		/// When several rows match, the first one the provider returns is used; no match gives
		/// null.
		/// </summary>
		protected static T Find<T>(object criteria) where T : class
		{
			IList list = Provider.RetrieveList(typeof(T), criteria);
			return list.Count == 0 ? null : (T)list[0];
		}

		protected static T[] FindAll<T>(object criteria)
		{
			// Copying into an ArrayList lets ToArray build an array of T whatever list the
			// provider returns; no match gives an empty array.
			return (T[])new ArrayList(Provider.RetrieveList(typeof(T), criteria)).ToArray(typeof(T));
		}

		protected static object Criteria<T>(string property, object value)
		{
			return Provider.CreateSearchCriteria(typeof(T), property, value);
		}

		protected static T FindById<T>(string id) where T : class
		{
			// A null id returns null without querying.
			return id == null ? null : Find<T>(Criteria<T>("IdString", id));
		}
	}

	public class UserRepository : BaseRepository
	{
		public static User FindById(string id) { return FindById<User>(id); }

		public static User FindByUserName(string userName) { return FindUser(userName); }

		internal static User FindUser(string userName) { return Find<User>(Criteria<User>("UserName", userName)); }

		internal static UserPermissionTypeAssociation[] FindPermissionTypeAssociations(string userId)
		{
			return FindAll<UserPermissionTypeAssociation>(Criteria<UserPermissionTypeAssociation>("UserId", userId));
		}

		public static void Delete(User user) { BaseRepository.Delete(user); }
	}

	public class AuthenticationRepository : BaseRepository
	{
		public static Authentication FindByUserId(string userId) { return Find<Authentication>(Criteria<Authentication>("UserName", userId)); }

		public static void Delete(Authentication authentication) { BaseRepository.Delete(authentication); }
	}

	public class ResourceRepository : BaseRepository
	{
		public static Resource FindById(string id) { return FindById<Resource>(id); }
		public static Resource FindById(DomainIdentity id) { return FindById<Resource>(id == null ? null : id.ToString()); }
		/// <summary>
		/// A null user gives null; otherwise the resource is matched on the user's id string.
		/// </summary>
		public static Resource FindByUser(User user) { return user == null ? null : Find<Resource>(Criteria<Resource>("UserIdString", user.IdString)); }
		/// <summary>
		/// An unknown user name gives a null user and so a null resource.
		/// </summary>
		public static Resource FindByUserName(string userName) { return FindByUser(UserRepository.FindUser(userName)); }
		public static Resource[] FindAll() { return FindAll<Resource>(null); }
		public static Resource[] FindAllEnabled() { return FindAll<Resource>(Criteria<Resource>("Enabled", true)); }

		public static Resource[] FindAllBookable()
		{
			// Combines the enabled and bookable conditions in one criterion, which the
			// single-property Criteria helper cannot express.
			Key criteria = new Key(true);
			criteria.Add("Enabled", true);
			criteria.Add("Bookable", true);
			return FindAll<Resource>(criteria);
		}

		internal static ResourceCapability[] FindCapabilityLinks(string resourceId)
		{
			return FindAll<ResourceCapability>(Criteria<ResourceCapability>("ResourceId", resourceId));
		}

		internal static bool IsCapabilityUsed(string capabilityId)
		{
			return FindAll<ResourceCapability>(Criteria<ResourceCapability>("CapabilityId", capabilityId)).Length > 0;
		}

		/// <summary>Saves the resource with its user, in one transaction.</summary>
		public static void Save(Resource resource)
		{
			// The user is saved first and the resource second. If either save throws, Commit is
			// never reached and the using block disposes the uncommitted transaction.
			using (Transaction transaction = new Transaction())
			{
				BaseRepository.Save(resource.User);
				BaseRepository.Save(resource);
				transaction.Commit();
			}
		}

		/// <summary>Deletes the resource with its assignments.</summary>
		public static void Delete(Resource resource)
		{
			using (Transaction transaction = new Transaction())
			{
				// Each assignment is deleted before the resource it refers to, inside the same
				// transaction.
				foreach (ResourceAssignment assignment in resource.GetAssignments())
					BaseRepository.Delete(assignment);
				BaseRepository.Delete(resource);
				transaction.Commit();
			}
		}
	}

	public class SkillRepository : BaseRepository
	{
		public static Skill FindById(string id) { return FindById<Skill>(id); }
		public static Skill FindById(DomainIdentity id) { return FindById<Skill>(id == null ? null : id.ToString()); }
		public static Skill[] FindAll() { return FindAll<Skill>(null); }
	}

	public class SkillLevelRepository : BaseRepository
	{
		public static SkillLevel FindById(DomainIdentity id) { return FindById<SkillLevel>(id == null ? null : id.ToString()); }
		public static SkillLevel[] FindAll() { return FindAll<SkillLevel>(null); }

		public static void Delete(DomainIdentity id)
		{
			// An id with no row deletes nothing.
			SkillLevel level = FindById(id);
			if (level != null)
				BaseRepository.Delete(level);
		}
	}

	public class CapabilityRepository : BaseRepository
	{
		public static Capability FindById(string id) { return FindById<Capability>(id); }

		public static Capability FindBySkill(string skillId, string levelId)
		{
			// Matches the capability that pairs one skill with one level; with several matches the
			// first is returned.
			Key criteria = new Key(true);
			criteria.Add("SkillIdString", skillId);
			criteria.Add("SkillLevelIdString", levelId);
			return Find<Capability>(criteria);
		}

		public static Capability FindBySkill(DomainIdentity skillId, DomainIdentity levelId)
		{
			// Both identities must be non-null, since ToString is called on each.
			return FindBySkill(skillId.ToString(), levelId.ToString());
		}

		internal static Capability[] FindBySkill(string skillId) { return FindAll<Capability>(Criteria<Capability>("SkillIdString", skillId)); }
		internal static Capability[] FindByLevel(string levelId) { return FindAll<Capability>(Criteria<Capability>("SkillLevelIdString", levelId)); }
	}

	public class TimeOffRepository : BaseRepository
	{
		public static TimeOff FindById(string id) { return FindById<TimeOff>(id); }
		public static TimeOff FindById(DomainIdentity id) { return FindById<TimeOff>(id == null ? null : id.ToString()); }
		public static TimeOff[] FindAll() { return FindAll<TimeOff>(null); }
		public static void Delete(TimeOff timeOff) { BaseRepository.Delete(timeOff); }

		internal static TimeOffBooking[] FindBookings(string resourceId) { return FindAll<TimeOffBooking>(Criteria<TimeOffBooking>("ResourceId", resourceId)); }
		internal static TimeOffBooking[] FindBookingsOfTimeOff(string timeOffId) { return FindAll<TimeOffBooking>(Criteria<TimeOffBooking>("TimeOffId", timeOffId)); }
	}

	public class ProjectRepository : BaseRepository
	{
		public static Project FindById(string id) { return FindById<Project>(id); }
		public static Project[] FindAll() { return FindAll<Project>(null); }
		public static Project[] FindAllEnabled() { return FindAll<Project>(Criteria<Project>("Enabled", true)); }

		internal static ResourceAssignment[] FindAssignmentsOfProject(string projectId) { return FindAll<ResourceAssignment>(Criteria<ResourceAssignment>("ProjectId", projectId)); }
		internal static ResourceAssignment[] FindAssignmentsOfResource(string resourceId) { return FindAll<ResourceAssignment>(Criteria<ResourceAssignment>("ResourceId", resourceId)); }
		internal static ResourcePlaceholder[] FindPlaceholders(string projectId) { return FindAll<ResourcePlaceholder>(Criteria<ResourcePlaceholder>("ProjectId", projectId)); }
	}

	public class PermissionTypeRepository : BaseRepository
	{
		public static PermissionType FindById(string id) { return FindById<PermissionType>(id); }
		public static PermissionType[] FindAll() { return FindAll<PermissionType>(null); }
		public static PermissionType[] FindByName(string name) { return FindAll<PermissionType>(Criteria<PermissionType>("Name", name)); }

		/// <summary>The users that have the permission type.</summary>
		internal static UserPermissionTypeAssociation[] FindUsers(string permissionTypeId)
		{
			return FindAll<UserPermissionTypeAssociation>(Criteria<UserPermissionTypeAssociation>("PermissionTypeId", permissionTypeId));
		}
	}

	public class SystemPreferenceRepository : BaseRepository
	{
		/// <summary>
		/// Null when the preference was never saved; SystemPreference then supplies the default.
		/// </summary>
		public static SystemPreference FindByName(string name) { return Find<SystemPreference>(Criteria<SystemPreference>("Name", name)); }
	}

	public class SystemRepository : BaseRepository
	{
		/// <summary>The installation's one row of system information.</summary>
		public static SystemInformation SystemInformation
		{
			// The null criterion reads every row and the first is returned, so the result relies
			// on the table holding one row; an empty table gives null.
			get { return Find<SystemInformation>(null); }
		}
	}
}
