/*
 * Holds a role, mapped to security_permission_type, whose actions are stored as one '|'-joined
 * string of action names. Actions maps each name back through Action.MapActionString and skips
 * null results. Contains, AddAction and OverwriteActions read and rewrite that string directly.
 * Validate requires a unique non-blank name, and CanDelete refuses while any user association
 * carries this role's id.
 */
using System.Collections;
using Belveren.Platform.Model;
using Belveren.Platform.Util;
using Belveren.WTO.Globalization;
using Belveren.WTO.Persistence;
using Belveren.WTO.Security;
using Gentle.Framework;
using Action = Belveren.WTO.Security.Action;

namespace Belveren.WTO.Model
{
	/// <summary>
	/// A role: a named set of actions that users are given. The actions are kept as their names joined by '|'.
	/// </summary>
	[TableName("security_permission_type")]
	public class PermissionType : DomainObject
	{
		private string name = string.Empty;
		private string description = string.Empty;
		private bool enabled = true;
		private string actionString = string.Empty;

		public PermissionType()
		{
		}

		public PermissionType(string name, string description, bool enabled)
		{
			this.name = name;
			this.description = description;
			this.enabled = enabled;
		}

		[TableColumn("permission_type_name", true)]
		public string Name { get { return name; } set { name = value; } }

		[TableColumn("description", false)]
		public string Description { get { return description; } set { description = value; } }

		[TableColumn("enabled", true)]
		public bool Enabled { get { return enabled; } set { enabled = value; } }

		[TableColumn("actions", false)]
		public string ActionString
		{
			get { return actionString; }
			// A null is stored as empty, so values set through here give the Split calls below a
			// string.
			private set { actionString = value ?? string.Empty; }
		}

		public Action[] Actions
		{
			get
			{
				ArrayList list = new ArrayList();
				foreach (string actionName in ActionString.Split('|'))
				{
					Action action = Action.MapActionString(actionName);
					// A name that maps to null is skipped, so the array can be shorter than the
					// stored list of names.
					if (action != null)
						list.Add(action);
				}
				return (Action[])list.ToArray(typeof(Action));
			}
		}

		public bool Contains(Action action)
		{
			// Only whole names match, so "Edit" is not found in a string holding "EditAll".
			return System.Array.IndexOf(ActionString.Split('|'), action.Name) >= 0;
		}

		public void AddAction(Action action)
		{
			if (!Contains(action))
				ActionString = ActionString.Length == 0 ? action.Name : ActionString + "|" + action.Name;
		}

		public void AddActions(Action[] actions)
		{
			foreach (Action action in actions)
				AddAction(action);
		}

		public void OverwriteActions(Action[] actions)
		{
			// The string is cleared first, so the result holds exactly the given actions, with any
			// duplicates collapsed by AddAction.
			ActionString = string.Empty;
			AddActions(actions);
		}

		/// <summary>A role can't be deleted while users have it.</summary>
		public ValidationResult CanDelete()
		{
			// Every association is read, and the check stops at the first one that has this role's
			// id.
			foreach (UserPermissionTypeAssociation association in UserPermissionTypeAssociationRepository.FindAll())
				if (association.PermissionTypeId == IdString)
					return new ValidationResult(string.Format(new GlobalizationHelper().GetValidationString("CanNotDeleteInUse"), Name), ValidationResult.ErrorCode.CANNOT_UPDATE_CHILD_DATA);
			return new ValidationResult();
		}

		public override ValidationResult Validate()
		{
			return NameValidation.Validate(Name, this, PermissionTypeRepository.FindByName(Name));
		}
	}
}
