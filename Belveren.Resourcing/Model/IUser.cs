/*
 * Contract for a user record: identity, name and e-mail properties, a read-only full name, a set
 * of permission types with action lookups, and validation that returns a ValidationResult.
 */
using Belveren.Platform.Model;
using Belveren.Platform.Util;
using Belveren.Resourcing.Security;


namespace Belveren.Resourcing.Model
{
	/// <summary>
	/// Summary description for IUser.
	/// </summary>
	public interface IUser
	{

		DomainIdentity Identity
		{
			get;
			set;
		}
		string UserName { get; set; }
		string FirstName { get; set; }
		string LastName { get; set; }
		string Email { get; set; }

		string FullName { get; }

		void AddPermissionType(PermissionType permissionType);
		Actions Actions();
		bool ContainsAction(Action action);
		void ClearPermissionTypes();
		PermissionType[] PermissionTypes();
		ValidationResult Validate();
	}
}
