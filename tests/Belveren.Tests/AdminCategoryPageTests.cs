/*
 * Walks the category pages as the administrator. It creates a category, adds a group with one
 * member, checks the list and edit pages, and then deletes the group. BrowserForm.Click posts a
 * page's form with the named button and field values. Each next URL comes from the previous
 * response's Location with its leading slash trimmed. Results are checked in the HTML or by
 * counting rows straight from the database.
 */
using System;
using Belveren.Tests.PageHost;
using Belveren.WTO.Persistence;
using Xunit;

namespace Belveren.Tests
{
    // GroupSetList.aspx, AddCategory.aspx, ViewAddCategoryDetails.aspx, AddGroup.aspx: the administrator keeps the categories and their groups with members.
    [Collection("WTO database")]
    public class AdminCategoryPageTests
    {
        private readonly WtoDatabase database;
        /// <summary>
        /// Eight hex characters from a new Guid keep the name unique, and the group takes the same
        /// name with "g" appended.
        /// </summary>
        private readonly string name = "c" + Guid.NewGuid().ToString("N").Substring(0, 8);

        public AdminCategoryPageTests(WtoDatabase database)
        {
            this.database = database;
        }

        [Fact]
        public void ACategoryWithAGroupAndAMember_IsListed_Edited_AndItsGroupDeleted()
        {
            PageHost.PageHost admin = database.SignedIn("admin", WtoDatabase.AdminPassword);
            PageResponse category = admin.Run("AddCategory.aspx", null);
            // An empty name is refused with the NameEmpty message, and a named save redirects to
            // the category's details page.
            Assert.Contains(AdminUserPageTests.Message("NameEmpty"), BrowserForm.Click(admin, "AddCategory.aspx", category, "BtnSave", "TbxName", "").Html);
            string details = BrowserForm.Click(admin, "AddCategory.aspx", category, "BtnSave", "TbxName", name, "TbxDescription", name + " staff").Location.TrimStart('/');
            Assert.Matches("(?s)>" + name + "<.*>" + name + " staff<", admin.Run("GroupSetList.aspx", null).Html);
            string addGroup = BrowserForm.Click(admin, details, admin.Run(details, null), "BtnAddGroup").Location.TrimStart('/');

            PageResponse group = admin.Run(addGroup, null);
            Assert.Contains(AdminUserPageTests.Message("NameEmpty"), BrowserForm.Click(admin, addGroup, group, "BtnSaveGroup", "TbxName", "").Html);
            // The employee id is reached through the user's identity and posted as the value
            // chosen in the available-employees list box.
            string tom = EmployeeRepository.FindByUserId(UserRepository.FindByUserName("tom").Identity.ToString()).Identity.ToString();
            group = BrowserForm.Click(admin, addGroup, group, "BtnAdd", "lbxAvailableEmployees", tom);
            // Only the HTML after the selected-employees list box is searched, so the name can't
            // match in the available list.
            Assert.Contains("Hill, Tom", group.Html.Substring(group.Html.IndexOf("lbxSelectedEmployees")));
            Assert.Equal("/" + details, BrowserForm.Click(admin, addGroup, group, "BtnSaveGroup", "TbxName", name + "g").Location);
            // Saving the group returns to the details page and stores exactly one membership row
            // for the employee.
            Assert.Equal(1, database.Count("SELECT count(*) FROM employee_group eg JOIN groups g ON g.id = eg.group_id WHERE g.name = '" + name + "g' AND eg.employee_id = '" + tom + "'"));

            PageResponse list = admin.Run("GroupSetList.aspx", null);
            Assert.Contains(">" + name + "<", list.Html);
            Assert.Contains(" - " + name + "g<", list.Html);
            PageResponse edit = BrowserForm.Click(admin, "GroupSetList.aspx", list, BrowserForm.RowButton(list.Html, ">" + name + "<", "editButton"));
            Assert.Contains("value=\"" + name + "\"", edit.Html);

            PageResponse view = admin.Run(details, null);
            // Pressing BtnDeleteGroup on the details page removes the group's row.
            BrowserForm.Click(admin, details, view, "BtnDeleteGroup");
            Assert.Equal(0, database.Count("SELECT count(*) FROM groups WHERE name = '" + name + "g'"));
        }
    }
}
