/*
 * Checks model rules through the repositories on the test database. Type names must be present and
 * unique, a user's permission types are saved and cleared with the user, and a permission type
 * cannot be deleted while a user holds it. Each test first deletes the rows it is about to create,
 * so reruns start from the same state.
 */
using Belveren.Platform.Util;
using Belveren.WTO.Model;
using Belveren.WTO.Persistence;
using Belveren.WTO.Util;
using Xunit;
using Action = Belveren.WTO.Security.Action;

namespace Belveren.Tests
{
    // The model rules that the administration pages rest on, through the repositories on the test database.
    [Collection("WTO database")]
    public class WtoModelTests
    {
        private readonly WtoDatabase database;

        public WtoModelTests(WtoDatabase database)
        {
            this.database = database;
        }

        [Fact]
        public void ATypeNeedsAName_AndNoOtherTypeMayHaveIt()
        {
            // Deleting first lets the save below insert a fresh row on every run.
            database.Execute("DELETE FROM employee_type WHERE name = 'Full time'");
            EmployeeType fullTime = new EmployeeType();
            fullTime.Name = "Full time";
            BaseRepository.Save(fullTime);
            Assert.Equal(fullTime.Identity, EmployeeTypeRepository.FindByName("Full time").Identity);
            // The saved type, reloaded, is valid even though its name is now taken, so the
            // uniqueness check does not count the type against itself.
            Assert.True(EmployeeTypeRepository.FindByName("Full time").Validate().IsValid);

            EmployeeType same = new EmployeeType();
            same.Name = "Full time";
            // A new, unsaved type with the same name fails, and the first message quotes the name.
            ValidationResult duplicate = same.Validate();
            Assert.True(duplicate.IsNotValid);
            Assert.Contains("Full time", duplicate.Messages[0]);

            EmployeeType unnamed = new EmployeeType();
            unnamed.Name = " ";
            // A name made only of whitespace counts as empty.
            Assert.Equal(new Belveren.WTO.Globalization.GlobalizationHelper().GetValidationString("NameEmpty"), unnamed.Validate().Messages[0]);
        }

        [Fact]
        public void AUsersRolesAreSavedWithTheUser_AndCleared()
        {
            // Both leftover rows are removed in one call; the user goes first.
            database.Execute("DELETE FROM security_user WHERE user_name = 'jdoe'; DELETE FROM security_permission_type WHERE permission_type_name = 'Supervisor test'");
            Action approve = Action.GetAction(Constants.ActionId.TimeOffApproveReject, Constants.ActionItemId.Supervisor);
            PermissionType supervisor = new PermissionType("Supervisor test", "Approves time off", true);
            // The same action is added twice, but only one is stored.
            supervisor.AddActions(new Action[] { approve, approve });
            BaseRepository.Save(supervisor);
            Assert.Single(PermissionTypeRepository.FindByName("Supervisor test").Actions);

            User user = new User("jdoe", "John", "Doe");
            user.AddPermissionType(supervisor);
            BaseRepository.Save(user);

            User found = UserRepository.FindByUserName("jdoe");
            Assert.True(found.ContainsAction(approve));
            Assert.True(found.Actions().IsInRole(approve));
            // Deleting the permission type is refused while the user holds it.
            Assert.True(PermissionTypeRepository.FindByName("Supervisor test").CanDelete().IsNotValid);

            found.ClearPermissionTypes();
            BaseRepository.Save(found);
            // Clearing and saving leaves the user with no permission types, after which the type
            // can be deleted.
            Assert.Empty(UserRepository.FindByUserName("jdoe").PermissionTypes());
            Assert.True(PermissionTypeRepository.FindByName("Supervisor test").CanDelete().IsValid);
        }
    }
}
