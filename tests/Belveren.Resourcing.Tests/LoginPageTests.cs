/*
 * Signs in through Login.aspx on fresh page hosts that have no sign-in, and checks where each user
 * is sent, how the licence page handles uploads, and which menu links each user sees. The users
 * and permission types the tests need are created in the shared ResourcingDatabase. Expected
 * messages come from CustomIdentity constants, from the licence check itself or from fixed page
 * text.
 */
using System.IO;
using System.Text;
using Belveren.Resourcing.Model;
using Belveren.Resourcing.Persistence;
using Belveren.Resourcing.Util;
using Belveren.Tests.PageHost;
using Xunit;
using Action = Belveren.Resourcing.Security.Action;

namespace Belveren.Tests
{
    // Login.aspx, Logout.aspx, LicenseKey.aspx and the menu: signing in and out, the licence page, the menu by rights.
    [Collection("Resourcing database")]
    public class LoginPageTests
    {
        private readonly ResourcingDatabase database;

        public LoginPageTests(ResourcingDatabase database)
        {
            this.database = database;
        }

        private PageResponse SignIn(string user, string password)
        {
            // NewPageHost(null) starts without a sign-in; the bare RiButton1 is clicked as an
            // image button, which PageForm posts as RiButton1.x and RiButton1.y.
            return database.NewPageHost(null).Post("Login.aspx", "userName=" + user, "password=" + password, "RiButton1");
        }

        [Fact]
        public void TheAdminIsSentToTheLicencePage_AndAWrongPasswordIsRefused()
        {
            PageResponse response = SignIn("admin", "password");
            Assert.Null(response.Error);
            // A correct admin sign-in redirects to the licence page.
            Assert.Equal("/LicenseKey.aspx", response.Location);

            response = SignIn("admin", "wrong");
            Assert.Null(response.Error);
            // A wrong password gives no redirect, only the page again with status 200 and the
            // message.
            Assert.Equal(200, response.Status);
            Assert.Contains(CustomIdentity.IncorrectPasswordMessage, response.Html);
        }

        [Fact]
        public void AUserWithoutTheLoginRightIsRefused()
        {
            // The Guid keeps the type's name unique. Its only action is MyCalendar, without Login,
            // so the sign-in is refused with DoesNotHaveLoginActionMessage even though the
            // password is right.
            PermissionType viewer = new PermissionType("Viewer " + System.Guid.NewGuid());
            viewer.OverwriteActions(new Action[] { Action.MyCalendar });
            PermissionTypeRepository.Save(viewer);
            Resource resource = new Resource("viewer", "Vera", "Viewer");
            resource.AddPermissionType(viewer);
            ResourceRepository.Save(resource);
            BaseRepository.Save(new Authentication(resource.UserIdString, "password"));

            PageResponse response = SignIn("viewer", "password");
            Assert.Null(response.Error);
            Assert.Contains(CustomIdentity.DoesNotHaveLoginActionMessage, response.Html);
        }

        [Fact]
        public void LogoutLeadsBackToTheLoginPage()
        {
            PageResponse response = database.SignedIn("admin", "password").Run("Logout.aspx", null);
            Assert.Null(response.Error);
            Assert.Equal("/Login.aspx", response.Location);
        }

        [Fact]
        public void TheLicencePageRefusesAFileThatIsNoLicence_AndKeepsALicenceFileThatTheCheckStillRefuses()
        {
            PageHost.PageHost host = database.SignedIn("admin", "password");
            PageResponse page = host.Run("LicenseKey.aspx", null);
            // The expected text is the licence check's current messages, computed in the test by
            // ValidateLicense.
            Assert.Contains(new ResourcingLicense().ValidateLicense().AllMessagesAsString("<br>"), page.Html);

            // This Run takes the form plus a file field name, a file name and the content; the
            // form holds only the page's hidden fields and the save-button click.
            PageResponse response = host.Run("LicenseKey.aspx", SaveClicked(page), "fileLicenseKeyLocation", "key.txt", Encoding.UTF8.GetBytes("key"));
            Assert.Null(response.Error);
            // A file name that does not end in .lic is refused with the page's message.
            Assert.Contains("Must be a valid license file name ending with a .lic extension.", response.Html);

            // A .lic file is stored under license in the site folder, and the page redirects to
            // itself, even though its content is no valid licence.
            response = host.Run("LicenseKey.aspx", SaveClicked(page), "fileLicenseKeyLocation", "resourcing.lic", Encoding.UTF8.GetBytes("<License />"));
            Assert.Equal("/LicenseKey.aspx", response.Location);
            Assert.True(File.Exists(Path.Combine(database.Site, "license", "resourcing.lic")));
            // The licence check runs again after the file is stored, and the page still shows its
            // messages.
            Assert.Contains(new ResourcingLicense().ValidateLicense().AllMessagesAsString("<br>"), host.Run("LicenseKey.aspx", null).Html);
        }

        /// <summary>
        /// Builds the upload form from the hidden fields only and adds the btnSave image-button
        /// coordinates.
        /// </summary>
        private static System.Collections.Generic.Dictionary<string, string> SaveClicked(PageResponse page)
        {
            System.Collections.Generic.Dictionary<string, string> form = page.HiddenFields();
            form["btnSave.x"] = form["btnSave.y"] = "1";
            return form;
        }

        [Fact]
        public void TheMenuOffersWhatTheUserMayDo()
        {
            // The admin's menu has the admin links; sam's menu has his own booking and calendar
            // links but none of the admin's.
            string admin = database.SignedIn("admin", "password").Run("Welcome.aspx", null).Html;
            Assert.Contains("href=\"PermissionTypeList.aspx\"", admin);
            Assert.Contains("href=\"BookTimeOffAdmin.aspx\"", admin);
            Assert.Contains("href=\"Logout.aspx\"", admin);

            string resource = database.SignedIn("sam", "password").Run("Welcome.aspx", null).Html;
            Assert.Contains("href=\"BookTimeOff.aspx\"", resource);
            Assert.Contains("href=\"CalendarView.aspx?id=loggedInUser\"", resource);
            Assert.DoesNotContain("href=\"PermissionTypeList.aspx\"", resource);
            Assert.DoesNotContain("href=\"BookTimeOffAdmin.aspx\"", resource);
        }
    }
}
