/*
 * Tests the administrator's settings pages, the menu and a few pages without forms. Preference and
 * template saves are posted through BrowserForm and confirmed by an SQL count or the repository.
 * Links are read from a page that renders the menu, and the plain pages are only checked to render
 * with status 200.
 */
using Belveren.Tests.PageHost;
using Belveren.WTO.Model;
using Belveren.WTO.Persistence;
using Belveren.WTO.Util;
using Xunit;

namespace Belveren.Tests
{
    // SystemPreferences.aspx, EmailNotification(List).aspx, RegisterInstallation.aspx, the menu and the plain pages (About, Redirect, ScriptAttack, WinAuthUserNotFound, PageUnderConst).
    [Collection("WTO database")]
    public class AdminSettingsPageTests
    {
        private readonly WtoDatabase database;

        public AdminSettingsPageTests(WtoDatabase database)
        {
            this.database = database;
        }

        [Fact]
        public void TheSystemPreferencesAreSaved_ButNotWithoutRecordsPerPage()
        {
            PageHost.PageHost admin = database.SignedIn("admin", WtoDatabase.AdminPassword);
            PageResponse page = admin.Run("SystemPreferences.aspx", null);
            // An empty records-per-page value is refused with the EmptyRecordsPerPage message.
            Assert.Contains(AdminUserPageTests.Message("EmptyRecordsPerPage"), BrowserForm.Click(admin, "SystemPreferences.aspx", page, "btnSave", "TbxRecordsPerPage", "").Html);
            // The finally block sets items per list back to 50 even if an assert fails, because
            // the database is shared with the other tests.
            try
            {
                BrowserForm.Click(admin, "SystemPreferences.aspx", page, "btnSave", "TbxItemsPerList", "40");
                Assert.Equal(1, database.Count("SELECT count(*) FROM system_preferences WHERE items_list = 40"));
            }
            finally
            {
                BrowserForm.Click(admin, "SystemPreferences.aspx", page, "btnSave", "TbxItemsPerList", "50");
            }
        }

        [Fact]
        public void ATemplateIsSavedWithItsHtmlBody_ButNotWithoutAValidReplyTo()
        {
            PageHost.PageHost admin = database.SignedIn("admin", WtoDatabase.AdminPassword);
            PageResponse list = admin.Run("EmailNotificationList.aspx", null);
            Assert.Contains(">TimeOffSubmitted<", list.Html);
            Assert.Contains(">WelcomeWindowsAuthentication<", list.Html);

            // The template is found by its notification-type constant.
            string url = "EmailNotification.aspx?id=" + EmailTemplateRepository.FindByName(Constants.NotificationType.TimeOffWithdrawn).Identity;
            PageResponse page = admin.Run(url, null);
            // An empty reply-to is refused. A save that changes only the subject keeps the stored
            // HTML body, which still contains a link.
            Assert.Contains(AdminUserPageTests.Message("UserEmailValid"), BrowserForm.Click(admin, url, page, "BtnSave", "TbxReplyTo", "").Html);
            Assert.Equal("/EmailNotificationList.aspx", BrowserForm.Click(admin, url, page, "BtnSave", "TbxSubject", "Withdrawn: $STARTDATE").Location);
            EmailTemplate saved = EmailTemplateRepository.FindByName(Constants.NotificationType.TimeOffWithdrawn);
            Assert.Equal("Withdrawn: $STARTDATE", saved.Subject);
            Assert.Contains("<a href=", saved.Body);
        }

        [Fact]
        public void RegisterInstallation_RecordsTheRegistration()
        {
            // A host with no user signed in opens the page with the registration flag in the
            // query. The stored value must then equal true.ToString(), which is "True".
            PageResponse page = database.NewPageHost(null).Run("RegisterInstallation.aspx?installationRegistered=1", null);
            Assert.True(page.Error == null, page.Error);
            Assert.Equal(true.ToString(), ApplicationInformation.InstallationRegistered.Value);
        }

        [Fact]
        public void TheMenuLeadsToTheAdministrationPages_AndThePlainPagesShow()
        {
            PageHost.PageHost admin = database.SignedIn("admin", WtoDatabase.AdminPassword);
            // AddTimeOff.aspx in mode 0 serves only as a page that renders the administrator's
            // menu.
            PageResponse menu = admin.Run("AddTimeOff.aspx?mode=0", null);
            foreach (string page in new[] { "UserList.aspx", "EmployeeTypeList.aspx", "GroupSetList.aspx", "ExceptionTypeList.aspx", "PermissionTypeList.aspx",
                "HolidayCalendarList.aspx", "EmailNotificationList.aspx", "SystemPreferences.aspx", "About.aspx" })
                Assert.Contains("href=\"" + page + "\"", menu.Html);

            Assert.Contains("Version " + WTOUtility.GetApplicationVersion(), admin.Run("About.aspx", null).Html);
            // Redirect.aspx sends the user on to the calendar page in mode 0.
            Assert.Equal("/Calendar.aspx?mode=0", admin.Run("Redirect.aspx", null).Location);
            foreach (string page in new[] { "ScriptAttack.aspx", "WinAuthUserNotFound.aspx", "PageUnderConst.aspx" })
            {
                PageResponse shown = admin.Run(page, null);
                // The assert message is the page name followed by any error text.
                Assert.True(shown.Error == null && shown.Status == 200, page + shown.Error);
            }
        }
    }
}
