using System;
using Belveren.Tests.PageHost;
using Belveren.WTO.Persistence;
using Xunit;

namespace Belveren.Tests
{
    // EmployeeType(List).aspx, ExceptionType(List).aspx, PermissionType(List).aspx: the administrator adds, edits and deletes the types.
    [Collection("WTO database")]
    public class AdminTypePageTests
    {
        private readonly WtoDatabase database;
        /// <summary>
        /// xUnit makes a new instance for each test, so every test gets its own name and does not
        /// clash with rows left by earlier runs.
        /// </summary>
        private readonly string name = "t" + Guid.NewGuid().ToString("N").Substring(0, 8);

        public AdminTypePageTests(WtoDatabase database)
        {
            this.database = database;
        }

        [Fact]
        public void AnEmployeeTypeAdded_IsListed_AndDeleted_ButNotWithoutName_NorWhileInUse()
        {
            PageHost.PageHost admin = database.SignedIn("admin", WtoDatabase.AdminPassword);
            // The refused page becomes the base of the next save, so the valid save also shows the
            // refused post left nothing behind.
            PageResponse refused = BrowserForm.Click(admin, "EmployeeType.aspx", admin.Run("EmployeeType.aspx", null), "BtnSave", "TbxName", "");
            Assert.Contains(AdminUserPageTests.Message("NameEmpty"), refused.Html);
            BrowserForm.Click(admin, "EmployeeType.aspx", refused, "BtnSave", "TbxName", name, "CbxEnabled", "on", "TbxDescription", "Part-time staff");
            PageResponse list = admin.Run("EmployeeTypeList.aspx", null);
            Assert.Contains(">" + name + "<", list.Html);
            // saved again as the page shows it, the description stays as it is
            string edit = "EmployeeType.aspx?id=" + EmployeeTypeRepository.FindByName(name).Identity;
            BrowserForm.Click(admin, edit, admin.Run(edit, null), "BtnSave");
            Assert.Equal("Part-time staff", EmployeeTypeRepository.FindByName(name).Description);

            // Full-time Salaried belongs to seeded employees, so the delete is refused and the
            // message names the type.
            PageResponse inUse = BrowserForm.Click(admin, "EmployeeTypeList.aspx", list, BrowserForm.RowButton(list.Html, ">Full-time Salaried<", "deleteButton"));
            Assert.Contains(string.Format(AdminUserPageTests.Message("CanNotDeleteInUse"), "Full-time Salaried"), inUse.Html);
            // The row button name is read from the list taken before the refused click.
            BrowserForm.Click(admin, "EmployeeTypeList.aspx", list, BrowserForm.RowButton(list.Html, ">" + name + "<", "deleteButton"));
            Assert.Null(EmployeeTypeRepository.FindByName(name));
        }

        [Fact]
        public void ATimeOffTypeIsSavedWithItsAccrualAndReset_AndAnInUseOneIsNotDeleted()
        {
            PageHost.PageHost admin = database.SignedIn("admin", WtoDatabase.AdminPassword);
            PageResponse page = admin.Run("ExceptionType.aspx", null);
            foreach (string period in new[] { "Weekly", "Semimonthly", "Monthly", "Yearly" })
                Assert.Contains("<option value=\"" + period + "\">", page.Html);
            // Each drop-down posts back through __EVENTTARGET and builds its fields again, so
            // every post starts from the previous response; otherwise the accrual choice would be
            // lost.
            page = BrowserForm.Post(admin, "ExceptionType.aspx", page, "__EVENTTARGET", "DdlAccrue", "__EVENTARGUMENT", "", "DdlAccrue", "Weekly");
            // Choosing a Yearly reset is what brings up the month list, DdlResetFrequency.
            page = BrowserForm.Post(admin, "ExceptionType.aspx", page, "__EVENTTARGET", "DdlReset", "__EVENTARGUMENT", "", "DdlReset", "Yearly");
            Assert.Contains("name=\"DdlResetFrequency\"", page.Html);
            // The message quotes the field name, and nothing is saved.
            PageResponse notANumber = BrowserForm.Click(admin, "ExceptionType.aspx", page, "BtnSave", "TbxName", name, "TbxAccrueDuration", "abc");
            Assert.Contains(string.Format(AdminUserPageTests.Message("AccrualDaysRange"), "'Accrue day(s)'"), notANumber.Html);
            Assert.Null(ExceptionTypeRepository.FindByName(name));
            // Posted from the page after the two postbacks, not from the refused one.
            PageResponse saved = BrowserForm.Click(admin, "ExceptionType.aspx", page, "BtnSave", "TbxName", name, "DdlAccrueDay", "Monday",
                "TbxAccrueDuration", "2", "DdlResetFrequency", "March", "DdlResetDay", "5th", "TbxResetDuration", "3");
            Assert.Equal("/ExceptionTypeList.aspx", saved.Location);
            // The query checks the stored codes: Weekly is 1 and Monday 1, Yearly is 4, March 3
            // and the 5th 5.
            Assert.Equal(1, database.Count("SELECT count(*) FROM exception_type WHERE name = '" + name + "' AND default_accrue_type = 1 AND accrue_effective_day = 1"
                + " AND accrue_num_days = 2 AND default_reset_type = 4 AND reset_yearly_month = 3 AND reset_effective_day = 5 AND reset_num_days = 3"));

            PageResponse list = admin.Run("ExceptionTypeList.aspx", null);
            PageResponse refused = BrowserForm.Click(admin, "ExceptionTypeList.aspx", list, BrowserForm.RowButton(list.Html, ">Vacation<", "deleteButton"));
            Assert.Contains(string.Format(AdminUserPageTests.Message("CanNotDeletedTimeoffType"), "Vacation"), refused.Html);
        }

        [Fact]
        public void APermissionTypeIsSavedWithItsActions_AndAnInUseOneIsNotDeleted()
        {
            PageHost.PageHost admin = database.SignedIn("admin", WtoDatabase.AdminPassword);
            PageResponse page = admin.Run("PermissionType.aspx", null);
            Assert.Contains(AdminUserPageTests.Message("NameEmpty"), BrowserForm.Click(admin, "PermissionType.aspx", page, "submitButton", "txtName", "").Html);
            // The ctl number is the row's place in the actions repeater, so it changes if the
            // actions are reordered; the assertion below names the action it must be.
            BrowserForm.Click(admin, "PermissionType.aspx", page, "submitButton", "txtName", name, "RptActions$ctl16$CbxAction", "on");
            Assert.Contains("AddEditListEmployees.View", PermissionTypeRepository.FindByName(name).ActionString);
            PageResponse list = admin.Run("PermissionTypeList.aspx", null);
            Assert.Contains(">" + name + "<", list.Html);

            PageResponse refused = BrowserForm.Click(admin, "PermissionTypeList.aspx", list, BrowserForm.RowButton(list.Html, ">Supervisor<", "deleteButton"));
            Assert.Contains(string.Format(AdminUserPageTests.Message("CanNotDeleteInUse"), "Supervisor"), refused.Html);
            BrowserForm.Click(admin, "PermissionTypeList.aspx", list, BrowserForm.RowButton(list.Html, ">" + name + "<", "deleteButton"));
            Assert.Null(PermissionTypeRepository.FindByName(name));
        }
    }
}
