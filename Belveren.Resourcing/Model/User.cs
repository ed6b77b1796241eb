/*
 * Models users, their links to permission types, the permission types themselves and the password
 * record. A user's permission types are kept as association rows in a DomainCollection that is
 * loaded on first use. That collection is exposed through DomainCollections so it is saved with
 * the user. A user's actions are found by going from associations to PermissionType rows, then to
 * the '|'-joined names each type stores, which are mapped back to the fixed Action set. Each
 * type's Validate checks required names and, through the repositories, that names are unique.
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
	/// <summary>A person who signs in, with the permission types that give the actions the person may do.</summary>
	[TableName("security_user")]
	public class User : DomainObject, IUser
	{
		private string userName;
		private string firstName;
		private string lastName;
		private string email;
		private DomainCollection permissionTypes;

		public User()
		{
		}

		public User(string userName, string firstName, string lastName)
		{
			UserName = userName;
			FirstName = firstName;
			LastName = lastName;
		}

		/// <summary>
		/// Each name setter trims, so " ann " is stored as "ann" and an all-blank value becomes
		/// empty, which Validate reports as missing.
		/// </summary>
		[TableColumn("user_name", true)]
		public string UserName { get { return userName; } set { userName = value == null ? null : value.Trim(); } }

		[TableColumn("first_name", true)]
		public string FirstName { get { return firstName; } set { firstName = value == null ? null : value.Trim(); } }

		[TableColumn("last_name", true)]
		public string LastName { get { return lastName; } set { lastName = value == null ? null : value.Trim(); } }

		[TableColumn("email", false)]
		public string Email { get { return email; } set { email = value == null ? null : value.Trim(); } }

		public string FullName
		{
			// A null part adds nothing: first name Ann with no last name gives "Ann ".
			get { return FirstName + " " + LastName; }
		}

		private DomainCollection PermissionTypeAssociations
		{
			get
			{
				// For a new user nothing is read from the database. Otherwise the user's
				// association rows are read on first use and reused afterwards.
				if (permissionTypes == null)
					permissionTypes = new DomainCollection(IsNew ? null : UserRepository.FindPermissionTypeAssociations(IdString));
				return permissionTypes;
			}
		}

		public void AddPermissionType(PermissionType permissionType)
		{
			UserPermissionTypeAssociation association = new UserPermissionTypeAssociation();
			association.UserId = IdString;
			association.PermissionTypeId = permissionType.IdString;
			// The link is only added to the collection; it is stored when the user is saved
			// together with its DomainCollections.
			PermissionTypeAssociations.Add(association);
		}

		public void ClearPermissionTypes()
		{
			PermissionTypeAssociations.RemoveAll();
		}

		public PermissionType[] PermissionTypes()
		{
			ArrayList list = new ArrayList();
			foreach (UserPermissionTypeAssociation association in PermissionTypeAssociations)
			{
				PermissionType permissionType = PermissionTypeRepository.FindById(association.PermissionTypeId);
				// An association whose permission type no longer exists is skipped.
				if (permissionType != null)
					list.Add(permissionType);
			}
			return (PermissionType[])list.ToArray(typeof(PermissionType));
		}

		public Actions Actions()
		{
			ArrayList list = new ArrayList();
			// Actions of all the user's types are gathered with repeats; the Actions constructor
			// drops repeats and nulls.
			foreach (PermissionType permissionType in PermissionTypes())
				list.AddRange(permissionType.Actions);
			return new Actions((Action[])list.ToArray(typeof(Action)));
		}

		public bool ContainsAction(Action action)
		{
			// Every call rebuilds the whole action set from the database. To check several
			// actions, call Actions() once and ask it each time.
			return Actions().IsInRole(action);
		}

		public override DomainCollection[] DomainCollections
		{
			get { return new DomainCollection[] { PermissionTypeAssociations }; }
		}

		/// <summary>A user has a user name, first and last names, and no other user has the user name.</summary>
		public override ValidationResult Validate()
		{
			ValidationResult result = new ValidationResult();
			if (string.IsNullOrEmpty(UserName))
				result.AddMessage("The user name is required.", ValidationResult.ErrorCode.Required);
			if (string.IsNullOrEmpty(FirstName))
				result.AddMessage("The first name is required.", ValidationResult.ErrorCode.Required);
			if (string.IsNullOrEmpty(LastName))
				result.AddMessage("The last name is required.", ValidationResult.ErrorCode.Required);
			if (!string.IsNullOrEmpty(Email) && !EmailValidation.IsValidFormat(Email))
				result.AddMessage("The e-mail address is not valid.", ValidationResult.ErrorCode.InvalidEmail);
			// The lookup is skipped for an empty name, and the identity check keeps a saved user
			// from clashing with itself.
			User sameName = string.IsNullOrEmpty(UserName) ? null : UserRepository.FindUser(UserName);
			if (sameName != null && !sameName.Identity.Equals(Identity))
				result.AddMessage("The user name " + UserName + " is taken.", ValidationResult.ErrorCode.NameAlreadyTaken);
			return result;
		}
	}

	/// <summary>The link of a user to one of the user's permission types.</summary>
	[TableName("security_user_permission_type")]
	public class UserPermissionTypeAssociation : DomainObject
	{
		[TableColumn("user_id", true)]
		public string UserId { get; set; }

		[TableColumn("permission_type_id", true)]
		public string PermissionTypeId { get; set; }
	}

	/// <summary>A named set of actions that users are given.</summary>
	[TableName("security_permission_type")]
	public class PermissionType : DomainObject
	{
		/// <summary>
		/// Starts empty rather than null, so Split and Length always work. An empty string splits
		/// into one empty name, which MapActionString maps to null and Actions skips.
		/// </summary>
		private string actionString = string.Empty;

		public PermissionType()
		{
		}

		public PermissionType(string name)
		{
			Name = name;
		}

		[TableColumn("permission_type_name", true)]
		public string Name { get; set; }

		[TableColumn("description", false)]
		public string Description { get; set; }

		/// <summary>The names of the actions, joined by '|'.</summary>
		[TableColumn("actions", false)]
		private string ActionString
		{
			get { return actionString; }
			set { actionString = value ?? string.Empty; }
		}

		public Action[] Actions
		{
			get
			{
				ArrayList list = new ArrayList();
				foreach (string name in ActionString.Split('|'))
				{
					// Names outside the fixed set, including an empty one, map to null and are
					// left out.
					Action action = Action.MapActionString(name);
					if (action != null)
						list.Add(action);
				}
				return (Action[])list.ToArray(typeof(Action));
			}
		}

		public bool Contains(Action action)
		{
			// Matches whole names only: with "VIEW_SKILL|EDIT_SKILL", VIEW_SKILL is found but VIEW
			// is not.
			return Array.IndexOf(ActionString.Split('|'), action.Name) >= 0;
		}

		public void AddActions(Action[] actions)
		{
			foreach (Action action in actions)
				if (!Contains(action))
					ActionString = ActionString.Length == 0 ? action.Name : ActionString + "|" + action.Name;
		}

		public void OverwriteActions(Action[] actions)
		{
			// Clearing first makes AddActions rebuild the string in the order of the given array,
			// without repeats.
			ActionString = string.Empty;
			AddActions(actions);
		}

		public override ValidationResult Validate()
		{
			if (string.IsNullOrEmpty(Name) || Name.Trim().Length == 0)
				return new ValidationResult("The name of the permission type is required.", ValidationResult.ErrorCode.Required);
			PermissionType[] sameName = PermissionTypeRepository.FindByName(Name);
			// Only the first row with the name is compared with this object's identity.
			if (sameName.Length > 0 && !sameName[0].Identity.Equals(Identity))
				return new ValidationResult("The name " + Name + " is taken.", ValidationResult.ErrorCode.NameAlreadyTaken);
			return new ValidationResult();
		}
	}

	/// <summary>The password of a user, kept with the user's id (WTO's authentication, keyed by the id here).</summary>
	public class Authentication : Belveren.WTO.Model.Authentication
	{
		public Authentication()
		{
		}

		public Authentication(string userId, string password) : base(userId, password)
		{
		}

		/// <summary>Under Windows authentication the product keeps no password, so none is required.</summary>
		public override ValidationResult Validate()
		{
			// The preference is read on each validation. With any method other than BuiltIn an
			// empty password is accepted, but a given password still goes through the base rules.
			if (string.IsNullOrEmpty(Password) && !SystemPreference.AuthenticationMethod.Value.Equals("BuiltIn"))
				return new ValidationResult();
			return base.Validate();
		}
	}
}
