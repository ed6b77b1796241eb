/*
 * Models an application user stored in security_user, the permission types assigned to it through
 * security_user_permission_type rows, and a comparer that orders users by formatted name. Name and
 * email setters trim their input. The associations and the matching Authentication record are
 * loaded lazily from repositories on first access and then cached on the instance.
 * AddPermissionType and ClearPermissionTypes only change the cached DomainCollection, which
 * BaseRepository.Save reaches through IDomainCollectionsAccess to write the added and removed
 * rows. Validate collects the messages of every individual check, including a database lookup for
 * duplicate user names, into one result.
 */
using System;
using Belveren.Platform.Model;
using Belveren.Platform.Persistence;
using Belveren.Platform.Util;
using Gentle.Framework;
using Belveren.WTO.Persistence;
using System.Web;
using Belveren.WTO.Util;
using Belveren.WTO.Globalization;
using Belveren.WTO.Security;
using System.Text.RegularExpressions;
using System.Collections;
using Action = Belveren.WTO.Security.Action;

namespace Belveren.WTO.Model
{
    /// <summary>
    /// Summary description for User.
    /// </summary>
    [TableName("security_user")]
    public class User : DomainObject, IDomainCollectionsAccess
    {
        /// <summary>
        /// Cache for the user's permission type links; it stays null until the property below first
        /// loads it.
        /// </summary>
        private DomainCollection userPermissionTypeAssociations = null;

        public DomainCollection UserPermissionTypeAssociations
        {
            get
            {
                // Loaded once per instance from UserRepository; later reads and edits all work on
                // this same collection object, so pending additions and removals survive until a
                // save persists them.
                if (userPermissionTypeAssociations == null)
                {
                    userPermissionTypeAssociations = UserRepository.GetUserPermissionTypeAssociations(this);
                }
                return userPermissionTypeAssociations;
            }
        }

        private string email;
        private string firstName;
        private string lastName;
        private string userName;
        private Authentication authentication;

        [TableColumn("email", false)]
        public string Email { get { return email; } set { email = (value == null) ? value : value.Trim(); } }
        [TableColumn("first_name", true)]
        public string FirstName { get { return firstName; } set { firstName = (value == null) ? value : value.Trim(); } }
        [TableColumn("last_name", true)]
        public string LastName { get { return lastName; } set { lastName = (value == null) ? value : value.Trim(); } }
        [TableColumn("user_name", true)]
        public string UserName { get { return userName; } set { userName = (value == null) ? value : value.Trim(); } }

        /// <summary>
        /// Joins last and first name with a comma, so "Doe" and "Jane" give "Doe, Jane"; a null
        /// part concatenates as an empty string, so the result is never null.
        /// </summary>
        public string EmployeeNameFormatted { get { return (LastName + ", " + FirstName); } }

        /// <summary>
        /// Exposes the permission collection to BaseRepository, which persists its added and
        /// removed objects in the same transaction as the user row.
        /// </summary>
        DomainCollection[] IDomainCollectionsAccess.DomainCollections
        {
            get
            {
                return new DomainCollection [] { UserPermissionTypeAssociations };
            }
        }

        /// <summary>
        /// These constructors assign the fields directly and bypass the trimming setters, which is
        /// why the validators trim again before testing.
        /// </summary>
        public User(string userName, string firstName, string lastName)
        {
            this.userName = userName;
            this.firstName = firstName;
            this.lastName = lastName;
        }

        public User()
        {
        }
        public User(string userName)
        {
            this.userName = userName;
        }

        #region Public Methods
        /// <summary>
        /// get all Actions belonged the user
        /// </summary>
        /// <returns></returns>
        public Actions Actions()
        {
            // Actions from every assigned permission type are appended in association order; an
            // action shared by two types is added twice here.
            ArrayList list = new ArrayList();
            foreach (UserPermissionTypeAssociation association in UserPermissionTypeAssociations)
            {
                list.AddRange(association.PermissionType.Actions);
            }
            return new Actions((Action[])list.ToArray(typeof(Action)));
        }
        /// <summary>
        /// Assign the permission type to user
        /// </summary>
        /// <param name="permissionType"></param>
        public void AddPermissionType(PermissionType permissionType)
        {
            UserPermissionTypeAssociation association = new UserPermissionTypeAssociation();
            // The link records this user's identity as text, so the user should already have its
            // identity when a type is added.
            association.UserId = Identity.ToString();
            association.PermissionType = permissionType;
            // Only the in-memory collection changes; nothing is written until the user is saved
            // through a repository.
            UserPermissionTypeAssociations.Add(association);
        }
        /// <summary>
        /// Remove all assigned permission type of the user
        /// </summary>
        public void ClearPermissionTypes()
        {
            // The associations are dropped from the cached collection; the database rows are
            // affected only when that collection is next persisted.
            UserPermissionTypeAssociations.RemoveAll();
        }
        /// <summary>
        /// Checks to see if the user contains the specified action
        /// </summary>
        /// <param name="action"></param>
        /// <returns></returns>
        public bool ContainsAction(Belveren.WTO.Security.Action action)
        {
            // Stops at the first permission type that contains the action; a user with no
            // associations always gets false.
            foreach (UserPermissionTypeAssociation association in UserPermissionTypeAssociations)
            {
                if (association.PermissionType.Contains(action))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Returns all the permission types associated with the user
        /// </summary>
        /// <returns></returns>
        public PermissionType[] PermissionTypes()
        {
            ArrayList list = new ArrayList();
            foreach (UserPermissionTypeAssociation association in UserPermissionTypeAssociations)
            {
                list.Add(association.PermissionType);
            }
            return (PermissionType[])list.ToArray(typeof(PermissionType));
        }
        #endregion

        public Authentication Authentication
        {
            get
            {
                // The lookup is skipped for a null or empty user name; if the repository finds
                // nothing, the field stays null and the lookup is retried on the next read.
                if (authentication == null && UserName != null && !UserName.Equals(string.Empty))
                {
                    authentication = AuthenticationRepository.FindByUserName(UserName);
                }
                return authentication;
            }
            set
            {
                // Replaces the cached record without saving it.
                authentication = value;
            }
        }

        #region Validation
        public override ValidationResult Validate()
        {
            // Every check runs and adds its messages, so one call can report several problems at
            // once instead of stopping at the first.
            ValidationResult result = new ValidationResult();
            result.AddMessages(FirstnameValidation());
            result.AddMessages(LastnameValidation());
            result.AddMessages(UsernameValidation());
            result.AddMessages(UserNameDuplicationValidation());
            result.AddMessages(CheckEmailValidation());
            result.AddMessages(CheckForSlashes());
            return result;
        }
        /// <summary>
        /// checks for name
        /// </summary>
        public ValidationResult FirstnameValidation()
        {
            GlobalizationHelper globalizationHelper = GetGlobalizationHelper();
            if (FirstName == null)
            {
                return new ValidationResult(globalizationHelper.GetValidationString("UserFirstNameEmpty"), ValidationResult.ErrorCode.RequiredAndCannotBeNull);
            }
            else
            {
                if (FirstName.Trim().Length == 0)
                {
                    return new ValidationResult(globalizationHelper.GetValidationString("UserFirstNameEmpty"), ValidationResult.ErrorCode.CannotBeEmpty);
                }
                else
                {
                    // The pattern requires at least one character and no comma anywhere, so
                    // "Smith, Jr" is rejected while "Mary Ann" passes.
                    Match match = Regex.Match(FirstName, @"^[^,]+$");
                    if (match.Equals(Match.Empty))
                    {
                        return new ValidationResult(globalizationHelper.GetValidationString("FirstNameCharacterValidation"), ValidationResult.ErrorCode.DataInvalid);
                    }
                }
            }
            return new ValidationResult();
        }
        /// <summary>
        /// checks for name
        /// </summary>
        public ValidationResult LastnameValidation()
        {
            GlobalizationHelper globalizationHelper = GetGlobalizationHelper();
            if (LastName == null)
            {
                return new ValidationResult(globalizationHelper.GetValidationString("UserLastNameEmpty"), ValidationResult.ErrorCode.RequiredAndCannotBeNull);
            }
            else
            {
                if (LastName.Trim().Length == 0)
                {
                    return new ValidationResult(globalizationHelper.GetValidationString("UserLastNameEmpty"), ValidationResult.ErrorCode.CannotBeEmpty);
                }
                else
                {
                    // Same rule as the first name: any comma makes the last name invalid.
                    Match match = Regex.Match(LastName, @"^[^,]+$");
                    if (match.Equals(Match.Empty))
                    {
                        return new ValidationResult(globalizationHelper.GetValidationString("LastNameCharacterValidation"), ValidationResult.ErrorCode.DataInvalid);
                    }
                }
            }
            return new ValidationResult();
        }
        /// <summary>
        /// checks for username
        /// </summary>
        public ValidationResult UsernameValidation()
        {

            GlobalizationHelper globalizationHelper = GetGlobalizationHelper();
            // Null, empty and whitespace-only names are told apart by their error codes but share
            // the same message.
            if (UserName == null)
            {
                return new ValidationResult(globalizationHelper.GetValidationString("UserNameEmpty"), ValidationResult.ErrorCode.RequiredAndCannotBeNull);
            }
            else
                if (UserName.Trim().Length == 0)
                {
                    return new ValidationResult(globalizationHelper.GetValidationString("UserNameEmpty"), ValidationResult.ErrorCode.CannotBeEmpty);
                }
                else if (UserName.Trim().IndexOf(" ") > 0)
                {
                    return new ValidationResult(globalizationHelper.GetValidationString("UserNameSpace"), ValidationResult.ErrorCode.CannotBeEmpty);
                }
        
            return new ValidationResult();
        }
        /// <summary>
        /// checks for slashes
        /// </summary>
        /// <returns></returns>
        public ValidationResult CheckForSlashes()
        {
            GlobalizationHelper globalizationHelper = GetGlobalizationHelper();

            // Either a backslash or a forward slash fails the check, so both "corp\jdoe" and
            // "corp/jdoe" are refused; a null name passes here because UsernameValidation reports
            // it.
            if (UserName != null && ((!UserName.ToString().IndexOf("\\").Equals(-1)) || (!UserName.ToString().IndexOf("/").Equals(-1))))
            {
                // The localized message is filled with the literal label "User Name".
                return new ValidationResult(string.Format(globalizationHelper.GetValidationString("ContainsSlashes"), "User Name"), ValidationResult.ErrorCode.NameNotAllowed);
            }
            return new ValidationResult();
        }
        /// <summary>
        /// checks whether the username already exists while creating the user
        /// </summary>
        /// <returns></returns>
        public ValidationResult UserNameDuplicationValidation()
        {
            GlobalizationHelper globalizationHelper = GetGlobalizationHelper();
            // Looks up any stored user with the same name; finding this very user does not count
            // as a clash.
            User userWithUserName = UserRepository.FindByUserName(UserName);
            if (userWithUserName != null)
            {
                // A stored user whose name is empty is never treated as a duplicate.
                if (userWithUserName.UserName != string.Empty)
                {
                    // Editing an existing user keeps the same identity, so re-saving its own name
                    // passes; only a different user holding the name gives NameAlreadyTaken.
                    if (isANewUserName(userWithUserName))
                    {
                        return new ValidationResult(string.Format(globalizationHelper.GetValidationString("UserDuplicate"), this.UserName), ValidationResult.ErrorCode.NameAlreadyTaken);
                    }
                    else
                    {
                        return new ValidationResult();
                    }
                }
            }
            return new ValidationResult();
        }
        /// <summary>
        /// Checks for Permission Type validation
        /// </summary>
        /// <param name="PermissionTypeIdList"></param>
        /// <returns></returns>
        public ValidationResult PermissionTypeValidation(ArrayList PermissionTypeIdList)
        {
            // Starts as an empty result, which is what the caller gets whenever no rule below
            // fails.
            ValidationResult vr = new ValidationResult();
            GlobalizationHelper globalizationHelper = GetGlobalizationHelper();
            string PermissionName = string.Empty;

                // An empty id list means no role at all was chosen and is refused outright.
                if (PermissionTypeIdList.Count < 1)
                {
                    vr = new ValidationResult(globalizationHelper.GetValidationString("UserAssignRole"), ValidationResult.ErrorCode.Required);
                }
                else
                {
                    // The supervisor rule applies only when this user is linked to an employee
                    // record and that employee has people reporting to them; otherwise any
                    // non-empty list passes.
                    Employee employee = EmployeeRepository.FindByUserId(this.Identity.ToString());
                    if (employee != null)
                    {
                        Employee[] allReportingEmp = EmployeeRepository.GetAllReportingEmployees(employee.Identity.ToString());
                        if (allReportingEmp.Length > 0)
                        {
                            // The time-off approve or reject action at supervisor level is the
                            // permission a manager of reporting employees has to keep.
                            Action supervisorAction = Action.GetAction(Constants.ActionId.TimeOffApproveReject, Constants.ActionItemId.Supervisor);
                            Action allAction = Action.GetAction(Constants.ActionId.TimeOffApproveReject, Constants.ActionItemId.AllEmployee);

                            // Finds the name of a currently assigned type that grants the
                            // supervisor action, only for use in the error message; it stays empty
                            // if none is assigned now.
                            foreach (PermissionType permionType in this.PermissionTypes())
                            {
                                if (permionType.Contains(supervisorAction))
                                {
                                    PermissionName = permionType.Name;
                                    break;
                                }
                            }
                            bool hasSupervisorPermission = false;
                            PermissionType permissionType;
                            // Scans the proposed ids until one of their types holds an action with
                            // the same name as the supervisor action; ids that resolve to no
                            // permission type are skipped.
                            foreach (string ID in PermissionTypeIdList)
                            {
                                permissionType = PermissionTypeRepository.FindById(ID);
                                if (permissionType != null)
                                {
                                    foreach (Action action in permissionType.Actions)
                                    {
                                        if (action.Name == supervisorAction.Name)
                                        {
                                            hasSupervisorPermission = true;
                                            break;
                                        }
                                    }
                                    if (hasSupervisorPermission)
                                    {
                                        break;
                                    }
                                }                            
                            }
                            // Example: a user with three reporting employees who is given only
                            // types lacking the supervisor action gets this error, naming the type
                            // currently granting it.
                            if (!hasSupervisorPermission)
                            {
                                vr = new ValidationResult(string.Format(globalizationHelper.GetValidationString("UserEmployeeReporting"), PermissionName), ValidationResult.ErrorCode.CannotBeEmpty);
                            }
                        }
                    }
                }
             
            return vr;
        }
        /// <summary>
        /// function to check whether the user is new while editing the username
        /// </summary>
        /// <param name="userWithUserName"></param>
        /// <returns></returns>
        private bool isANewUserName(User userWithUserName)
        {
            // True when the stored user with the same name is a different record from this one.
            return !(userWithUserName.Identity.Equals(this.Identity));
        }
        /// <summary>
        /// Check the email format
        /// </summary>
        /// <returns>Result of the validation</returns>
        public ValidationResult CheckEmailValidation()
        {
            // Email is optional: only a non-blank value is checked against
            // EmailValidation.IsValidFormat.
            GlobalizationHelper globalizationHelper = GetGlobalizationHelper();
            //if email is null then treat as valid 
            if (Email == null) 
                return new ValidationResult();
            //if email is empty then treat as valid
            else if (Email.Trim() == string.Empty)
                return new ValidationResult();
            else if (!EmailValidation.IsValidFormat(Email))
                return new ValidationResult(globalizationHelper.GetValidationString("UserEmailValid"), ValidationResult.ErrorCode.InvalidEmail );
            return new ValidationResult();      
        }
        #endregion
        #region Private Methods
        private GlobalizationHelper GetGlobalizationHelper()
        {
            // Outside a web request there is no browser language list, so the helper's default is
            // used; inside one, the request's preferred languages select the message strings.
            if (HttpContext.Current == null) return new GlobalizationHelper();
            return new GlobalizationHelper(HttpContext.Current.Request.UserLanguages);
        }
        #endregion
    }
    /// <summary>
    /// Link row between a user and one permission type, identified by id strings.
    /// </summary>
    [TableName("security_user_permission_type")]
    public class UserPermissionTypeAssociation : DomainObject
    {
        private string userId;
        private string permissionTypeId;
        private PermissionType permissionType;

        [TableColumn("user_id")]
        public string UserId
        {
            get { return userId; }
            set { userId = value; }
        }
        [TableColumn("permission_type_id")]
        public string PermissionTypeId
        {
            get { return permissionTypeId; }
            set { permissionTypeId = value; }
        }
        /// <summary>
        /// Kept in step with PermissionTypeId: reading loads the type by id on first use and caches
        /// it, and assigning sets the id from the type's identity, or to an empty string for null.
        /// </summary>
        public PermissionType PermissionType
        {
            get
            {
                if (permissionType == null)
                {
                    permissionType = PermissionTypeRepository.FindById(new DomainIdentity(PermissionTypeId));
                }
                return permissionType;
            }
            set
            {
                permissionType = value;
                if (permissionType == null)
                {
                    PermissionTypeId = "";
                }
                else
                {
                    PermissionTypeId = permissionType.Identity.ToString();
                }
            }
        }
        public UserPermissionTypeAssociation()
        {
        }

        /// <summary>
        /// No rules apply to a link row, so it always validates.
        /// </summary>
        public override ValidationResult Validate()
        {
            ValidationResult result = new ValidationResult();
            return result;
        }
    }

    #region EmployeeFullNameSorter
    /// <summary>
    /// Orders User objects by their "Last, First" text, so "Adams, Zoe" sorts before "Brown, Amy";
    /// passing anything that is not a User throws an InvalidCastException from the casts.
    /// </summary>
    public class EmployeeFullNameSorter : System.Collections.IComparer
    {
        public int Compare
                        (
                        object x,
                        object y
                        )
        {
            User userX = (User)x;
            User userY = (User)y;
            string employeeX = userX.EmployeeNameFormatted;
            string employeeY = userY.EmployeeNameFormatted;
            // String.CompareTo compares using the current culture.
            return employeeX.CompareTo(employeeY);
        }
    }
    #endregion
}
