/*
 * Drives the skill and skill-level pages through a page host signed in as the administrator. Each
 * test posts field values and button names as a browser would, then checks the redirect, the
 * rendered HTML or the repository. Names start with "Aa" plus a random suffix, so new rows sort
 * near the front of the name-sorted lists. RowButton finds the posted name of a button inside a
 * rendered list row, and the time-off tests reuse it.
 */
using System;
using System.Linq;
using Belveren.Resourcing.Model;
using Belveren.Resourcing.Persistence;
using Belveren.Tests.PageHost;
using Xunit;

namespace Belveren.Tests
{
    // Skill.aspx, SkillList.aspx, SkillLevel.aspx, SkillLevelList.aspx: adding, listing, editing and deleting skills and levels.
    [Collection("Resourcing database")]
    public class SkillPageTests
    {
        /// <summary>
        /// xUnit creates the class anew for each test, so every test gets its own freshly signed-in
        /// host and session.
        /// </summary>
        private readonly PageHost.PageHost host;

        public SkillPageTests(ResourcingDatabase database)
        {
            host = database.SignedIn("admin", "password");
        }

        [Fact]
        public void ASkillAddedWithALevelIsListed_AndAnEmptyNameIsRefused()
        {
            string name = "Aaa welding " + Guid.NewGuid().ToString("N").Substring(0, 6);
            // Takes the lowest-named level from whatever levels the database holds.
            SkillLevel level = SkillLevelRepository.FindAll().OrderBy(l => l.Name).First();
            // The first post presses btnAdd with the name and the level. The second post sends
            // that response's form back with submitButton, so the level added in the first round
            // is part of the save.
            PageResponse page = host.Post("Skill.aspx", "txtSkillName=" + name, "cboSkillLevels=" + level.IdString, "btnAdd");
            Assert.Null(page.Error);
            PageResponse response = host.Post("Skill.aspx", page, "submitButton");
            Assert.Null(response.Error);
            // A successful save redirects to the list, where the row pairs the skill's link with
            // its level name.
            Assert.Equal("/SkillList.aspx", response.Location);
            Assert.Matches(">" + name + "</a></td>\\s*<td>" + level.Name + "</td>", host.Run("SkillList.aspx", null).Html);

            // An empty name stays on the page without an error. The page shows the same messages
            // that Validate gives for an unnamed skill, joined with "<br/>".
            response = host.Post("Skill.aspx", "txtSkillName=", "submitButton");
            Assert.Null(response.Error);
            Assert.Contains(Skill.NewInstance("").Validate().AllMessagesAsString("<br/>"), response.Html);
        }

        [Fact]
        public void ASkillIsRenamedOnItsPage_AndDeletedFromTheList()
        {
            Skill skill = Skill.NewInstance("Aab drafting " + Guid.NewGuid().ToString("N").Substring(0, 6));
            BaseRepository.Save(skill);

            // Posting with ?id= edits the existing skill, and reloading from the repository
            // confirms the rename.
            PageResponse response = host.Post("Skill.aspx?id=" + skill.IdString, "txtSkillName=" + skill.Name + " 2", "submitButton");
            Assert.Null(response.Error);
            Assert.Equal(skill.Name + " 2", SkillRepository.FindById(skill.IdString).Name);

            PageResponse list = host.Run("SkillList.aspx", null);
            // The delete button is found in the row that shows the new name. After the post,
            // FindById returns null.
            response = host.Post("SkillList.aspx", list, RowButton(list, skill.Name + " 2", "deleteButton"));
            Assert.Null(response.Error);
            Assert.Null(SkillRepository.FindById(skill.IdString));
        }

        [Fact]
        public void ALevelIsAddedRenamedAndDeleted_ButNotWhileASkillHasIt()
        {
            string name = "Aa level " + Guid.NewGuid().ToString("N").Substring(0, 6);
            PageResponse response = host.Post("SkillLevel.aspx", "txtLevelName=" + name, "submitButton");
            Assert.Null(response.Error);
            Assert.Equal("/SkillLevelList.aspx", response.Location);
            SkillLevel level = SkillLevelRepository.FindAll().Single(l => l.Name == name);
            name += " 2";
            response = host.Post("SkillLevel.aspx?id=" + level.IdString, "txtLevelName=" + name, "submitButton");
            Assert.Equal("/SkillLevelList.aspx", response.Location);
            PageResponse list = host.Run("SkillLevelList.aspx", null);
            Assert.Contains(">" + name + "<", list.Html);

            Skill skill = Skill.NewInstance("Aac rigging " + Guid.NewGuid().ToString("N").Substring(0, 6));
            skill.AddLevel(level);
            BaseRepository.Save(skill);
            // Deleting a level that a skill holds leaves the level in place and shows its
            // CanDelete messages instead of redirecting.
            response = host.Post("SkillLevelList.aspx", list, RowButton(list, name, "deleteButton"));
            Assert.Null(response.Error);
            Assert.Contains(SkillLevelRepository.FindById(level.Identity).CanDelete().AllMessagesAsString("<br>"), response.Html);
            Assert.NotNull(SkillLevelRepository.FindById(level.Identity));
            BaseRepository.Delete(skill);
            // Once the skill is deleted, the same button, posted from the same earlier list page,
            // deletes the level and redirects.
            response = host.Post("SkillLevelList.aspx", list, RowButton(list, name, "deleteButton"));
            Assert.Equal("/SkillLevelList.aspx", response.Location);
            Assert.Null(SkillLevelRepository.FindById(level.Identity));

            response = host.Post("SkillLevel.aspx", "txtLevelName=", "submitButton");
            Assert.Contains(SkillLevel.NewInstance("").Validate().AllMessagesAsString("<br/>"), response.Html);
        }

        [Fact]
        public void TheSkillListShowsTenToAPage_SortedByNameEitherWay()
        {
            // Builds the expected order by comparing lower-cased names with the current culture.
            // At ten rows a page, names[9] is the last row on page one and names[10] the first row
            // on page two, so the test needs at least eleven skills in the database.
            string[] names = SkillRepository.FindAll().Select(s => s.Name).OrderBy(n => n.ToLowerInvariant(), StringComparer.CurrentCulture).ToArray();
            PageResponse first = host.Run("SkillList.aspx", null);
            Assert.Contains(">" + names[9] + "<", first.Html);
            Assert.DoesNotContain(">" + names[10] + "<", first.Html);
            // Paging is a postback whose __EVENTTARGET names the link for page 2.
            PageResponse second = host.Post("SkillList.aspx", first, "__EVENTTARGET=listIndex$listIndex.directToPage2");
            Assert.Null(second.Error);
            Assert.Contains(">" + names[10] + "<", second.Html);
            Assert.DoesNotContain(">" + names[9] + "<", second.Html);
            // Posting the name column's sort button from page one switches to descending order.
            // The last name then appears on page one and the first name drops off it.
            PageResponse descending = host.Post("SkillList.aspx", first, "__EVENTTARGET=NameSort$columnButton");
            Assert.Contains(">" + names.Last() + "<", descending.Html);
            Assert.DoesNotContain(">" + names.First() + "<", descending.Html);
        }

        /// <summary>The name of the button of the list row that shows the text.</summary>
        internal static string RowButton(PageResponse list, string text, string button)
        {
            // Takes the last place where the text fills a cell, and the button search starts
            // there. Row must be above 0, or the text is missing.
            int row = list.Html.LastIndexOf(">" + text + "<");
            Assert.True(row > 0, text + " is not listed");
            // The regex takes the first name attribute at or after that row that ends in "$" plus
            // the button, such as "…$deleteButton". If nothing matches, Groups[1].Value is an
            // empty string.
            System.Text.RegularExpressions.Match name = new System.Text.RegularExpressions.Regex("name=\"([^\"]*\\$" + button + ")\"").Match(list.Html, row);
            return name.Groups[1].Value;
        }
    }
}
