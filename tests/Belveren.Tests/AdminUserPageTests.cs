/*
 * Drives the administrator's user pages, and an employee's own preference and password pages,
 * through an in-process page host. It signs in through the shared database fixture and posts forms
 * as a browser would. BrowserForm builds each request from the previous response: it takes the
 * form fields that page rendered, writes the test's values over them and, for image buttons, adds
 * the click coordinates. Each test then checks the returned HTML, a redirect location, or the
 * repository and database state. The password test puts the old password back in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;
using Belveren.Tests.PageHost;
using Belveren.WTO.Globalization;
using Belveren.WTO.Persistence;
using Xunit;

namespace Belveren.Tests
{
    // UserList.aspx, User.aspx, UserPreferences.aspx, ChangePassword.aspx, SelectEmployee.aspx: the administrator keeps the employees, an employee his preferences and password.
    [Collection("WTO database")]
    public class AdminUserPageTests
    {
        /// <summary>
        /// Shared fixture of the "WTO database" collection; gives signed-in page hosts and SQL
        /// counts.
        /// </summary>
        private readonly WtoDatabase database;
        /// <summary>
        /// A "u" plus eight hex digits of a new GUID, such as u3f9a1c07. xUnit makes a new instance
        /// for each test, so each test gets its own name, which keeps an added employee apart from
        /// the sample data and from earlier runs.
        /// </summary>
        private readonly string name = "u" + Guid.NewGuid().ToString("N").Substring(0, 8);

        public AdminUserPageTests(WtoDatabase database)
        {
            this.database = database;
        }

        /// <summary>
        /// Reads the localized validation text by key, so assertions match the text the pages
        /// render and not a copy of it.
        /// </summary>
        internal static string Message(string key)
        {
            return new GlobalizationHelper().GetValidationString(key);
        }

        [Fact]
        public void TheUserList_ShowsTheEmployees_SortsByUserName_AndOpensAnEmployee()
        {
            PageHost.PageHost admin = database.SignedIn("admin", WtoDatabase.AdminPassword);
            PageResponse list = admin.Run("UserList.aspx", null);
            Assert.Contains("rob@yourcompany.com", list.Html);
            // Setting __EVENTTARGET to the sort header's button raises its server-side postback.
            // The second post starts from the first response, so its view state carries the first
            // sort.
            PageResponse once = BrowserForm.Post(admin, "UserList.aspx", list, "__EVENTTARGET", "UserNameSort$columnButton", "__EVENTARGUMENT", "");
            PageResponse twice = BrowserForm.Post(admin, "UserList.aspx", once, "__EVENTTARGET", "UserNameSort$columnButton", "__EVENTARGUMENT", "");
            // Checks whether the admin row comes before the tom row after each click. The two
            // results must differ, so the second click reverses the first, whichever direction the
            // first one chose.
            Assert.NotEqual(once.Html.IndexOf(">admin<") < once.Html.IndexOf(">tom<"), twice.Html.IndexOf(">admin<") < twice.Html.IndexOf(">tom<"));

            // Opening an existing employee by id must render without a page error, with the stored
            // values in its inputs.
            PageResponse sam = admin.Run("User.aspx?id=" + UserRepository.FindByUserName("sam").Identity, null);
            Assert.True(sam.Error == null, sam.Error);
            Assert.Contains("value=\"Pole\"", sam.Html);
        }

        [Fact]
        public void AnEmployeeAddedThroughTheUserPage_IsListed_Edited_AndDeleted()
        {
            PageHost.PageHost admin = database.SignedIn("admin", WtoDatabase.AdminPassword);
            PageResponse page = admin.Run("User.aspx", null);
            // A ticked check box posts "on"; this one belongs to the permission-type list.
            PageResponse saved = BrowserForm.Click(admin, "User.aspx", page, "submitButton", "txtFirstName", "Nina", "txtLastName", "Test",
                "txtEmail", name + "@example.com", "txtUserName", name, "txtPassword", "secret1", "txtConfirmPassword", "secret1",
                "permissionTypeList$ctl03$chkbxPermissionType", "on");
            Assert.True(saved.Error == null, saved.Error);
            // A successful save redirects to the list, so the outcome shows in Location and not in
            // the HTML.
            Assert.Equal("/UserList.aspx", saved.Location);
            Assert.Contains(">" + name + "<", admin.Run("UserList.aspx", null).Html);

            string user = "User.aspx?id=" + UserRepository.FindByUserName(name).Identity;
            // Only the last name is written over the fields the edit page rendered, so every other
            // value of the employee is posted back unchanged.
            Assert.Equal("/UserList.aspx", BrowserForm.Click(admin, user, admin.Run(user, null), "submitButton", "txtLastName", "Changed").Location);
            Assert.Equal("Changed", UserRepository.FindByUserName(name).LastName);

            PageResponse list = admin.Run("UserList.aspx", null);
            // RowButton finds the delete button that follows the new user name in the list HTML.
            // After the click the repository must no longer find the user.
            BrowserForm.Click(admin, "UserList.aspx", list, BrowserForm.RowButton(list.Html, ">" + name + "<", "deleteButton"));
            Assert.Null(UserRepository.FindByUserName(name));
        }

        [Fact]
        public void AnEmployeesTimeOffTypeIsSetInItsWindow_ShownInItsRow_AndSaved_ButNotWithABalanceThatIsNoNumber()
        {
            PageHost.PageHost admin = database.SignedIn("admin", WtoDatabase.AdminPassword);
            string user = "User.aspx?id=" + UserRepository.FindByUserName("sally").Identity;
            PageResponse userPage = admin.Run(user, null);
            // the Edit button of the Vacation row opens the window with the employee's hours per day (openTOTWindow)
            string window = Regex.Match(WebUtility.HtmlDecode(userPage.Html), "openTOTWindow\\('([^']*timeOffName=Vacation[^']*)'").Groups[1].Value + "&hoursPerDay=8";
            // A balance of abc must be refused with the range message, which is formatted with the
            // field's quoted label.
            PageResponse refused = BrowserForm.Click(admin, window, admin.Run(window, null), "BtnSave", "TbxAllowedDays", "abc");
            Assert.Contains(string.Format(Message("AccrualDaysRange"), "'Initial Balance'"), refused.Html);
            string today = TimeOffRequestPageTests.Day(DateTime.Today);
            // The date goes under both the text box name and the calendar popup name. The post
            // starts from the refused response, so its view state is reused. DdlAccrue 3 and
            // DdlReset 0 are option values, which the row checked below shows as Monthly and No
            // Reset.
            PageResponse saved = BrowserForm.Click(admin, window, refused, "BtnSave", "AsOfDate$TbxDate", today, "AsOfDate$CalendarPopup1", today,
                "TbxAllowedDays", "12", "DdlAccrue", "3", "DdlAccrueDay", "1st", "TbxAccrueDuration", "1", "DdlReset", "0");
            // On success the window answers with a script that resubmits the opener's form; the
            // test replays that post next.
            Assert.Contains("window.opener.document.forms[0].submit()", saved.Html);

            // the window posts the user page back, which shows the values in the row, and saves them with the employee
            PageResponse shown = BrowserForm.Post(admin, user, userPage);
            // (?s) lets .*? span lines, so the five cell texts must appear in this order, starting
            // at the Vacation cell.
            Assert.Matches("(?s)>Vacation<.*?>" + Regex.Escape(today) + "<.*?>12 day\\(s\\)<.*?>Monthly on 1st, 1 day\\(s\\)<.*?>No Reset<", shown.Html);
            Assert.Equal("/UserList.aspx", BrowserForm.Click(admin, user, shown, "submitButton").Location);
            double[] balance = TimeOffRequestPageTests.VacationBalance(database.SignedIn("sally", "password"), DateTime.Today);
            // The balance comes back as two array entries; only their sum, the 12 entered, is
            // checked.
            Assert.Equal(12, balance[0] + balance[1]);
        }

        [Fact]
        public void AnEmployeeWithoutFirstName_OrWithUnequalPasswords_IsRefused()
        {
            PageHost.PageHost admin = database.SignedIn("admin", WtoDatabase.AdminPassword);
            // Two faults are posted at once: a missing first name and unequal passwords. The page
            // must report both on one response.
            PageResponse refused = BrowserForm.Click(admin, "User.aspx", admin.Run("User.aspx", null), "submitButton", "txtLastName", "Test",
                "txtEmail", name + "@example.com", "txtUserName", name, "txtPassword", "secret1", "txtConfirmPassword", "secret2");
            Assert.Contains(Message("UserFirstNameEmpty"), refused.Html);
            Assert.Contains(Message("UserConfirmPassword"), refused.Html);
            // Nothing may be stored when validation fails.
            Assert.Null(UserRepository.FindByUserName(name));
        }

        [Fact]
        public void ASupervisorWithReports_CannotBeDeleted()
        {
            PageHost.PageHost admin = database.SignedIn("admin", WtoDatabase.AdminPassword);
            PageResponse list = admin.Run("UserList.aspx", null);
            // Deleting an employee whom others report to is refused with the in-use message, which
            // names the employee as last name, first name.
            PageResponse refused = BrowserForm.Click(admin, "UserList.aspx", list, BrowserForm.RowButton(list.Html, ">rob<", "deleteButton"));
            Assert.Contains(string.Format(Message("CanNotDeleteInUse"), "Jones, Rob"), refused.Html);
            Assert.NotNull(UserRepository.FindByUserName("rob"));
        }

        [Fact]
        public void AnEmployeeSavesHisPreferences_AndARecordsPerPageThatIsNoNumberIsRefused()
        {
            PageHost.PageHost sally = database.SignedIn("sally", "password");
            // A records-per-page value that is not a number is refused with the whole-number
            // message. The valid save starts from a freshly loaded page.
            PageResponse refused = BrowserForm.Click(sally, "UserPreferences.aspx", sally.Run("UserPreferences.aspx", null), "btnSave", "TbxRecordsPerPage", "ten");
            Assert.Contains(Message("RecordsPerPageWholeNumber"), refused.Html);
            BrowserForm.Click(sally, "UserPreferences.aspx", sally.Run("UserPreferences.aspx", null), "btnSave", "TbxRecordsPerPage", "7");
            // Checks the stored value by sign-in name, joining preferences to employee to security
            // user; exactly one row must hold 7.
            Assert.Equal(1, database.Count("SELECT count(*) FROM user_preferences p JOIN employee e ON e.id = p.employee_id JOIN security_user u ON u.id = e.security_user_id WHERE u.user_name = 'sally' AND p.records_page = 7"));
        }

        [Fact]
        public void AnEmployeeChangesHisPassword_ButNotWithAWrongCurrentOne()
        {
            PageHost.PageHost mark = database.SignedIn("mark", "password");
            PageResponse refused = BrowserForm.Click(mark, "ChangePassword.aspx", mark.Run("ChangePassword.aspx", null), "BtnSave",
                "TbxCurrentPassword", "wrong", "TbxNewPassword", "password2", "TbxReNewPassword", "password2");
            Assert.Contains(Message("PasswordIncorrect"), refused.Html);
            // The finally block sets the shared sample password back even when an assertion fails,
            // so later tests can still sign in with it.
            try
            {
                BrowserForm.Click(mark, "ChangePassword.aspx", mark.Run("ChangePassword.aspx", null), "BtnSave",
                    "TbxCurrentPassword", "password", "TbxNewPassword", "password2", "TbxReNewPassword", "password2");
                // A 302 from signing in with the new password shows that the change took effect; a
                // refused sign-in answers 200, as the login tests show.
                Assert.Equal(302, WtoDatabase.SignIn(database.NewPageHost(null), "mark", "password2").Status);
            }
            finally
            {
                BrowserForm.Click(mark, "ChangePassword.aspx", mark.Run("ChangePassword.aspx", null), "BtnSave",
                    "TbxCurrentPassword", "password2", "TbxNewPassword", "password", "TbxReNewPassword", "password");
            }
        }

        [Fact]
        public void SelectEmployee_FindsTheEmployeesByName()
        {
            PageHost.PageHost admin = database.SignedIn("admin", WtoDatabase.AdminPassword);
            // The name search matches part of a name: Jon finds one employee but not the other one
            // checked.
            PageResponse found = BrowserForm.Click(admin, "SelectEmployee.aspx", admin.Run("SelectEmployee.aspx", null), "BtnSearch", "TbxNameLike", "Jon");
            Assert.Contains("Jones, Rob", found.Html);
            Assert.DoesNotContain("Hill, Tom", found.Html);
        }
    }

    /// <summary>Posts a page back as a browser does: with the fields as the page shows them and the given ones over them.</summary>
    internal static class BrowserForm
    {
        /// <summary>
        /// Starts from the fields the page rendered and writes the given name/value pairs over
        /// them. The loop reads fields in pairs, so a trailing name with no value is ignored:
        /// ("a","1","b") sets only a.
        /// </summary>
        internal static Dictionary<string, string> Of(PageResponse page, params string[] fields)
        {
            Dictionary<string, string> form = page.Form();
            for (int i = 0; i + 1 < fields.Length; i += 2)
                form[fields[i]] = fields[i + 1];
            return form;
        }

        /// <summary>
        /// Fails the test on any page error, so callers only ever receive responses without one.
        /// </summary>
        internal static PageResponse Post(PageHost.PageHost host, string url, PageResponse page, params string[] fields)
        {
            PageResponse response = host.Run(url, Of(page, fields));
            Assert.True(response.Error == null, response.Error);
            return response;
        }

        /// <summary>Clicks an image button of the page.</summary>
        internal static PageResponse Click(PageHost.PageHost host, string url, PageResponse page, string button, params string[] fields)
        {
            Dictionary<string, string> form = Of(page, fields);
            // An image button posts its click position as name.x and name.y; the presence of these
            // keys is what marks the button as clicked.
            form[button + ".x"] = form[button + ".y"] = "1";
            PageResponse response = host.Run(url, form);
            Assert.True(response.Error == null, response.Error);
            return response;
        }

        /// <summary>The name of the button of a list's row that shows the text.</summary>
        internal static string RowButton(string html, string text, string button)
        {
            // Singleline lets .*? cross lines. The lazy match takes the first input after the text
            // whose name ends in $ and the button name, and its group is the full control name. If
            // nothing matches, the result is an empty string.
            return Regex.Match(html, Regex.Escape(text) + ".*?name=\"([^\"]*\\$" + button + ")\"", RegexOptions.Singleline).Groups[1].Value;
        }
    }
}
