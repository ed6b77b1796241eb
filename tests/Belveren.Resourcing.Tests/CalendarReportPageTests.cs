/*
 * Checks the calendar views and two reports as the admin, setting up its own projects and time off
 * in the shared ResourcingDatabase. NewProject gives each project a random suffix and a 25-day
 * span with one full-length assignment, so the tests can look for the name in the HTML. Dates are
 * posted through ProjectPageTests.Date, imported with using static, which formats them in en-US
 * short form.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Belveren.Resourcing.Model;
using Belveren.Resourcing.Persistence;
using Belveren.Tests.PageHost;
using Xunit;
using static Belveren.Tests.ProjectPageTests;

namespace Belveren.Tests
{
    // CalendarView.aspx, CalendarViewPopup.aspx and the reports MyResourcesReport.aspx and ProjectBreakdownReport.aspx
    // (CalendarProjectView, ResourceAllocationReport and ConflictReport are checked with the project and time off pages).
    [Collection("Resourcing database")]
    public class CalendarReportPageTests
    {
        private readonly PageHost.PageHost host;

        public CalendarReportPageTests(ResourcingDatabase database)
        {
            host = database.SignedIn("admin", "password");
        }

        /// <summary>
        /// Example: a start of 2031-10-06 gives an end of 2031-10-31. The suffix is six hex digits,
        /// so the name can go into a regex unescaped.
        /// </summary>
        private static Project NewProject(string name, DateTime start, string userName, int percent)
        {
            Project project = new Project();
            project.Name = name + " " + Guid.NewGuid().ToString("N").Substring(0, 6);
            project.StartTime = start;
            project.EndTime = start.AddDays(25);
            project.AssignResource(ResourceRepository.FindByUserName(userName), project.StartTime, project.EndTime, percent);
            BaseRepository.Save(project);
            return project;
        }

        [Fact]
        public void TheCalendarsShowAssignmentsAndTimeOffOfTheResourcesTheyShow_AtTheChosenZoomAndLength_UpToTheEndOfTheLastDay()
        {
            Project project = NewProject("Fieldwork", new DateTime(2031, 10, 6), "admin", 100);
            Resource sally = ResourceRepository.FindByUserName("sally");
            sally.BookTimeOff(TimeOffRepository.FindAll().Single(t => t.Name == "Training"), new DateTime(2031, 10, 13), new DateTime(2031, 10, 17));
            // A vacation of a few hours on the project's last day, which the test expects to see
            // only in the week/day zoom.
            sally.BookTimeOff(TimeOffRepository.FindAll().Single(t => t.Name == "Vacation"), new DateTime(2031, 10, 31, 9, 0, 0), new DateTime(2031, 10, 31, 17, 0, 0));
            ResourceRepository.Save(sally);

            // Posting the start date with goButton gives the default zoom and length.
            PageResponse all = host.Post("CalendarView.aspx", "calStartDate=" + Date(2031, 10, 6), "goButton");
            Assert.Null(all.Error);
            Assert.Contains("title=\"100% - " + project.Name + "\"", all.Html);
            Assert.Contains("title=\"Training\"", all.Html);
            // The default length does not reach February 2032; moreOrLess$more below lengthens the
            // view until it does.
            Assert.DoesNotContain("February 2032", all.Html);
            Assert.Contains("title=\"Vacation\"", host.Post("CalendarView.aspx", all, "__EVENTTARGET=radioLinkWeekDay$link").Html);
            Assert.Contains("February 2032", host.Post("CalendarView.aspx", all, "__EVENTTARGET=moreOrLess$more").Html);

            // loggedInUser shows the admin's own calendar: the project, but not Sally's training.
            PageResponse mine = host.Run("CalendarView.aspx?id=loggedInUser", null);
            Assert.Contains("title=\"100% - " + project.Name + "\"", mine.Html);
            Assert.DoesNotContain("title=\"Training\"", mine.Html);
            // The popup for Sally shows her time off and not the admin's project.
            PageResponse hers = host.Run("CalendarViewPopup.aspx?id=" + sally.IdString, null);
            Assert.Null(hers.Error);
            Assert.Contains("Calendar for Sally Green", hers.Html);
            Assert.Contains("title=\"Training\"", hers.Html);
            Assert.DoesNotContain(project.Name, hers.Html);

            // The year/month zoom labels months and years, here November and 2032.
            PageResponse months = host.Post("CalendarView.aspx", all, "__EVENTTARGET=radioLinkYearMonth$link");
            Assert.Null(months.Error);
            Assert.Contains(">Nov<", months.Html);
            Assert.Contains(">2032<", months.Html);
        }

        [Fact]
        public void TheResourcesReportListsTheirSkills()
        {
            Capability capability = ResourceRepository.FindByUserName("mark").Capabilities.First();
            string html = host.Run("MyResourcesReport.aspx", null).Html;
            // The lazy match only requires the skill and level text to follow Mark Robbins
            // somewhere; the skill and level names are escaped because they come from data.
            Assert.Matches("Mark Robbins[\\s\\S]*?" + Regex.Escape(capability.Skill.Name + " (" + capability.SkillLevel.Name + ")"), html);
        }

        [Fact]
        public void TheProjectBreakdownListsEachProjectWithItsTeam_DisabledProjectsLast()
        {
            Project project = NewProject("Survey", new DateTime(2032, 2, 2), "sally", 50);
            Project disabled = NewProject("Archive", new DateTime(2032, 3, 1), "tom", 100);
            // The project is saved a second time after it is disabled.
            disabled.Enabled = false;
            BaseRepository.Save(disabled);

            string html = host.Run("ProjectBreakdownReport.aspx", null).Html;
            // Sally's row must follow the project's heading and start date, with her 50 percent
            // and the status Not Started.
            Assert.Matches(project.Name + " :\\s*" + Date(2032, 2, 2) + "[\\s\\S]*?Sally Green[\\s\\S]*?<td>50</td>\\s*<td>Not Started</td>", html);
            Assert.Matches(disabled.Name + " \\(disabled\\)", html);
            // Disabled projects come after the enabled ones in the report.
            Assert.True(html.IndexOf(project.Name) < html.IndexOf(disabled.Name));
        }
    }
}
