/*
 * Drives the administration pages through the in-process page host as a signed-in admin, then
 * checks both the rendered HTML and what the repositories hold afterwards. xUnit builds a new
 * instance for each test, so the constructor signs in anew each time. All tests share the one
 * ResourcingDatabase of the collection, and xUnit runs the collection's tests one after another,
 * so data one test leaves behind is seen by the next. Most expected error texts come from calling
 * the model or service validation directly, or from the UI resources through Text, rather than
 * from copied strings. Form changes go through PageForm.Post, which replays the rendered form with
 * the given edits.
 */
using System;
using System.Linq;
using Belveren.Resourcing.Model;
using Belveren.Resourcing.Persistence;
using Belveren.Resourcing.Service;
using Belveren.Resourcing.Util;
using Belveren.Tests.PageHost;
using Xunit;
using Action = Belveren.Resourcing.Security.Action;

namespace Belveren.Tests
{
    // UserList.aspx, User.aspx, PermissionTypeList.aspx, PermissionType.aspx, SystemPreference.aspx, Welcome.aspx,
    // NotaResource.aspx and the pages of errors: resources, rights, settings and what a user sees first.
    [Collection("Resourcing database")]
    public class AdminPageTests
    {
        private readonly ResourcingDatabase database;
        /// <summary>
        /// Host whose requests carry the admin's sign-in; it is rebuilt for every test along with
        /// the instance.
        /// </summary>
        private readonly PageHost.PageHost host;

        public AdminPageTests(ResourcingDatabase database)
        {
            this.database = database;
            host = database.SignedIn("admin", "password");
        }

        /// <summary>
        /// Creates and saves a resource named Zoe with the given user name and last name, holding
        /// the first permission type named Resource, plus an Authentication with password
        /// "password" so that SignedIn can log in as it. FindByName(...)[0] throws if the seeded
        /// data lacks that type. The Authentication is keyed by the UserIdString read after the
        /// resource is saved.
        /// </summary>
        private static Resource NewResource(string userName, string lastName, bool bookable)
        {
            Resource resource = new Resource(userName, "Zoe", lastName);
            resource.Bookable = bookable;
            resource.AddPermissionType(PermissionTypeRepository.FindByName("Resource")[0]);
            ResourceRepository.Save(resource);
            BaseRepository.Save(new Authentication(resource.UserIdString, "password"));
            return resource;
        }

        [Fact]
        public void TheResourceListShowsTheResources_AndDeletesOne_WhosePageThenOpensEmpty()
        {
            // The last name Aabel gives the row a text that RowButton can find; the user name is
            // unique to this test.
            Resource quinn = NewResource("zquinn", "Aabel", true);
            PageResponse list = host.Run("UserList.aspx", null);
            // Checks the seeded admin row: the first and last names as links, then the user name
            // in a plain cell, with only whitespace between the cells.
            Assert.Matches(">Doug</a></td>\\s*<td><a [^>]*>Brown</a></td>\\s*<td>admin</td>", list.Html);

            // Clicks the delete image button in the row that contains Aabel; a successful delete
            // redirects back to the list.
            PageResponse response = host.Post("UserList.aspx", list, SkillPageTests.RowButton(list, "Aabel", "deleteButton"));
            Assert.Equal("/UserList.aspx", response.Location);
            // Both the user and the resource record are gone, and opening the deleted id on
            // User.aspx still renders without an error.
            Assert.Null(UserRepository.FindByUserName("zquinn"));
            Assert.Null(ResourceRepository.FindById(quinn.IdString));
            Assert.Null(host.Run("User.aspx?id=" + quinn.IdString, null).Error);
        }

        [Fact]
        public void TheResourcePageAddsASkillRow_ButSavesNothingWithoutALicence_NorWithPasswordsThatDiffer()
        {
            Resource sam = ResourceRepository.FindByUserName("sam");
            // Needs a skill with at least one level, because its first level is posted below;
            // First throws if the seeded data has none.
            Skill skill = SkillRepository.FindAll().First(s => s.SkillLevels.Length > 0);
            string page = "User.aspx?id=" + sam.IdString;
            // Setting __EVENTTARGET to cboSkill replays the drop-down's automatic postback after
            // the skill is chosen; the next post then picks the first level and clicks
            // btnAddSkill.
            PageResponse shown = host.Post(page, "cboSkill=" + skill.IdString, "__EVENTTARGET=cboSkill");
            shown = host.Post(page, shown, "cboLevel=" + skill.SkillLevels[0].IdString, "btnAddSkill");
            Assert.Null(shown.Error);
            Assert.Contains(">" + skill.Name + "</span>", shown.Html);

            PageResponse response = host.Post(page, shown, "txtFirstName=Samuel", "submitButton");
            Assert.Null(response.Error);
            // Without a valid licence the save is refused: the page shows the licence check's
            // messages joined by <br>, and the stored first name stays Sam.
            Assert.Contains(new ResourcingLicense().ValidateLicense().AllMessagesAsString("<br>"), response.Html);
            Assert.Equal("Sam", ResourceRepository.FindByUserName("sam").FirstName);

            // Posts from the same shown page again, so the first-name change is not carried; only
            // the confirm password now differs from the password.
            response = host.Post(page, shown, "txtConfirmPassword=other", "submitButton");
            Assert.Contains("The Confirm Password must match the Password.", response.Html);
        }

        [Fact]
        public void APermissionTypeIsAddedEditedAndDeleted_ThenItsPageOpensEmpty_ButNotWithoutANameNorWhileUsersHaveIt()
        {
            // The six-hex-digit suffix keeps the name unique across runs against the shared
            // database.
            string name = "Aa auditors " + Guid.NewGuid().ToString("N").Substring(0, 6);
            // LOGIN and VIEW_CONFLICT_REPORT are posted as ticked checkboxes; the saved Actions
            // must come back in that order.
            PageResponse response = host.Post("PermissionType.aspx", "txtName=" + name, "LOGIN=on", "VIEW_CONFLICT_REPORT=on", "submitButton");
            Assert.Equal("/PermissionTypeList.aspx", response.Location);
            PermissionType added = PermissionTypeRepository.FindByName(name).Single();
            Assert.Equal(new[] { Action.Login, Action.ViewConflictReport }, added.Actions);

            PageResponse list = host.Run("PermissionTypeList.aspx", null);
            response = host.Post("PermissionTypeList.aspx", list, SkillPageTests.RowButton(list, name, "editButton"));
            Assert.Equal("/PermissionType.aspx?id=" + added.IdString, response.Location);
            // This Post overload first fetches the page, so the form holds the saved values;
            // !LOGIN drops the box as an unticked browser would, which leaves only
            // ViewConflictReport.
            response = host.Post("PermissionType.aspx?id=" + added.IdString, "txtDescription=Reads the reports", "!LOGIN", "submitButton");
            Assert.Equal("/PermissionTypeList.aspx", response.Location);
            added = PermissionTypeRepository.FindById(added.IdString);
            Assert.Equal("Reads the reports", added.Description);
            Assert.Equal(new[] { Action.ViewConflictReport }, added.Actions);

            list = host.Run("PermissionTypeList.aspx", null);
            response = host.Post("PermissionTypeList.aspx", list, SkillPageTests.RowButton(list, "Admin", "deleteButton"));
            // Deleting Admin must fail: the list shows the same messages that RemovePermissionType
            // returns when the test calls it for Admin directly, a case the test name ties to
            // users still holding the type.
            Assert.Contains(PermissionTypeService.RemovePermissionType(PermissionTypeRepository.FindByName("Admin")[0].IdString).AllMessagesAsString("<br>"), response.Html);
            // Reuses the list rendered before the failed Admin delete, so the new type's row
            // button is still in its form.
            response = host.Post("PermissionTypeList.aspx", list, SkillPageTests.RowButton(list, name, "deleteButton"));
            Assert.Equal("/PermissionTypeList.aspx", response.Location);
            Assert.Null(PermissionTypeRepository.FindById(added.IdString));
            Assert.Null(host.Run("PermissionType.aspx?id=" + added.IdString, null).Error);

            // An empty name must show the messages that PermissionType.Validate gives for an empty
            // name.
            response = host.Post("PermissionType.aspx", "txtName=", "submitButton");
            Assert.Contains(new PermissionType("").Validate().AllMessagesAsString("<br>"), response.Html);
        }

        [Fact]
        public void ThePreferencesAreSaved_ButNotAnEmptyNorANonNumberOfRows()
        {
            // Radio buttons are posted as group=value; these choices must be stored as 12,
            // Monthly, 3 and true.
            PageResponse response = host.Post("SystemPreference.aspx", "txtListingRows=12", "granularity=radioYearMonth", "dropListNumSelections=3", "showWeekends=radioShowWeekendsYes", "btnSave");
            Assert.Null(response.Error);
            Assert.Contains("Preferences Saved.", response.Html);
            Assert.Equal(new[] { "12", "Monthly", "3", "true" }, new[] { SystemPreference.ListingRows.Value, SystemPreference.CalendarGranularity.Value,
                SystemPreference.CalendarNumSections.Value, SystemPreference.CalendarShowWeekends.Value });
            // Sets the row count back to 10, the value the later checks expect to survive the
            // invalid posts.
            response = host.Post("SystemPreference.aspx", "txtListingRows=10", "granularity=radioMonthWeek", "dropListNumSelections=4", "showWeekends=radioShowWeekendsNo", "btnSave");
            Assert.Equal("10", SystemPreference.ListingRows.Value);

            response = host.Post("SystemPreference.aspx", "txtListingRows=", "btnSave");
            // An empty field yields the messages of a blank SystemPreference, here joined with
            // <br/> rather than <br>.
            Assert.Contains(new SystemPreference().Validate().AllMessagesAsString("<br/>"), response.Html);
            response = host.Post("SystemPreference.aspx", "txtListingRows=abc", "btnSave");
            Assert.Contains("The rows per list must be a whole number of at least 1.", response.Html);
            // Neither invalid post changed the stored row count.
            Assert.Equal("10", SystemPreference.ListingRows.Value);
        }

        [Fact]
        public void TheWelcomePageShowsTheCurrentProjects_AndHidesItsMessageOnRequest()
        {
            // Needs an admin assignment that has not ended yet; First throws if the seeded data
            // holds none.
            ResourceAssignment current = ResourceRepository.FindByUserName("admin").GetAssignments().First(a => a.EndTime >= DateTime.Today);
            PageResponse shown = host.Run("Welcome.aspx", null);
            Assert.Contains(current.Project.Name + " (", shown.Html);
            Assert.Contains("id=\"welcomePanel\"", shown.Html);

            // !showWelcomeMessage unticks the box, and __EVENTTARGET replays its automatic
            // postback; the panel disappears and the choice is saved on the admin's resource.
            PageResponse response = host.Post("Welcome.aspx", shown, "!showWelcomeMessage", "__EVENTTARGET=showWelcomeMessage");
            Assert.DoesNotContain("id=\"welcomePanel\"", response.Html);
            Assert.False(ResourceRepository.FindByUserName("admin").ShowWelcomeMessage);
            // Ticks the box again, so the admin's setting is back to true for the other tests that
            // share the database.
            host.Post("Welcome.aspx", response, "showWelcomeMessage=on", "__EVENTTARGET=showWelcomeMessage");
            Assert.True(ResourceRepository.FindByUserName("admin").ShowWelcomeMessage);
        }

        [Fact]
        public void AUserWhoIsNoResourceIsSentToNotaResource_AndFromThereToTheProfileWhereAllowed()
        {
            // Nora is not bookable, and she is the case that the booking pages below send to
            // NotaResource.aspx.
            NewResource("znora", "Nora", false);
            PageHost.PageHost nora = database.SignedIn("znora", "password");
            Assert.Equal("/NotaResource.aspx", nora.Run("BookTimeOff.aspx", null).Location);
            Assert.Equal("/NotaResource.aspx", nora.Run("TimeOffBookings.aspx", null).Location);
            PageResponse page = nora.Run("NotaResource.aspx", null);
            Assert.Contains(database.Text("ResourceErrorMessage"), page.Html);
            // lnkUserProfile is a postback link; for Nora it leads to Welcome.aspx, while the
            // admin host below is sent to the admin's own User.aspx.
            Assert.Equal("/Welcome.aspx", nora.Post("NotaResource.aspx", page, "__EVENTTARGET=lnkUserProfile").Location);

            Resource admin = ResourceRepository.FindByUserName("admin");
            Assert.Equal("/User.aspx?id=" + admin.IdString, host.Post("NotaResource.aspx", "__EVENTTARGET=lnkUserProfile").Location);
        }

        [Fact]
        public void APageTheUserMayNotSeeLeadsToForbidden_AndTheInformationPagesSayWhatTheyAreFor()
        {
            PageHost.PageHost sam = database.SignedIn("sam", "password");
            // Sam is redirected to Forbidden.aspx when he opens SkillList.aspx.
            Assert.Equal("/Forbidden.aspx", sam.Run("SkillList.aspx", null).Location);
            // The information pages must contain their en-US resource strings, which Text reads
            // from the UI assembly.
            Assert.Contains(database.Text("ForbiddenMessage"), sam.Run("Forbidden.aspx", null).Html);
            Assert.Contains(database.Text("PageNotFoundMessage"), host.Run("PageNotFound.aspx", null).Html);
            Assert.Contains(database.Text("FatalErrorMessage"), host.Run("FatalError.aspx", null).Html);
            Assert.Contains(database.Text("AboutWarning"), host.Run("About.aspx", null).Html);
            // SystemError.aspx only has to render without an error.
            Assert.Null(host.Run("SystemError.aspx", null).Error);
        }
    }
}
