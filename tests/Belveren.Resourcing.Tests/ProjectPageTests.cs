/*
 * Creates, edits and deletes projects through Project.aspx and ProjectList.aspx as the admin, then
 * checks the saved model and where the project appears: the list, the project calendar and the
 * allocation report. Names start with a fixed prefix and carry a six-hex-digit suffix, so each run
 * finds its own rows in the shared database. Date supplies dates in the en-US short form the
 * calendar fields are posted with, and CalendarReportPageTests imports it.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Belveren.Resourcing.Model;
using Belveren.Resourcing.Persistence;
using Belveren.Tests.PageHost;
using Xunit;

namespace Belveren.Tests
{
    // Project.aspx, ProjectList.aspx: projects with the resources assigned to them and placeholders, and where they show.
    [Collection("Resourcing database")]
    public class ProjectPageTests
    {
        private readonly PageHost.PageHost host;

        public ProjectPageTests(ResourcingDatabase database)
        {
            host = database.SignedIn("admin", "password");
        }

        /// <summary>
        /// Example: Date(2031, 6, 2) gives "6/2/2031".
        /// </summary>
        internal static string Date(int year, int month, int day)
        {
            return new DateTime(year, month, day).ToString("d", new System.Globalization.CultureInfo("en-US"));
        }

        [Fact]
        public void AResourceAssignedOnTheProjectPageShowsInTheListTheProjectCalendarAndTheAllocationReport()
        {
            string name = "Aaa rollout " + Guid.NewGuid().ToString("N").Substring(0, 6);
            PageResponse page = host.Run("Project.aspx", null);
            string sally = ResourceRepository.FindByUserName("sally").IdString;
            // Finds the form name of the resource finder's input whose value is Sally's id and
            // turns it into a name=id change, so the post selects her.
            sally = Regex.Match(page.Html, "name=\"([^\"]*)\" value=\"" + sally + "\"").Groups[1].Value + "=" + sally;
            // One post fills in the name and dates, selects Sally and presses the finder's Assign
            // button, whose value is posted as Assign.
            page = host.Post("Project.aspx", page, "txtProjectName=" + name, "calProjectStartDate$calendar=" + Date(2031, 6, 2),
                "calProjectEndDate$calendar=" + Date(2031, 6, 27), sally, "resourceFinder$assign=Assign");
            Assert.Null(page.Error);
            // Saving starts from the page the assign post returned, so the assignment is part of
            // its form.
            PageResponse response = host.Post("Project.aspx", page, "submitButton");
            Assert.Null(response.Error);
            Assert.Equal("/ProjectList.aspx", response.Location);
            Assert.Contains(">" + name + "<", host.Run("ProjectList.aspx", null).Html);
            ResourceAssignment assignment = ProjectRepository.FindAll().Single(p => p.Name == name).GetAssignments().Single();
            Assert.Equal("Sally Green", assignment.Resource.FullName);
            // The assignment spans the project dates and ends on 2031-06-27.
            Assert.Equal(new DateTime(2031, 6, 27), assignment.EndTime);

            PageResponse calendar = host.Post("CalendarProjectView.aspx", "calStartDate=" + Date(2031, 6, 2), "goButton");
            Assert.Null(calendar.Error);
            // Takes the HTML from the project's name to the next CalendarRowHeaderLink. Appending
            // the marker makes IndexOf return the end of the text when this project's rows are the
            // last, so Sally is searched for only within this project's rows.
            string rows = calendar.Html.Substring(calendar.Html.IndexOf(">" + name + "<"));
            Assert.Contains("title=\"Sally Green\"", rows.Substring(0, (rows + "CalendarRowHeaderLink").IndexOf("CalendarRowHeaderLink")));
            // The report row shows the project dates, then the assignment dates, then the 100
            // percent.
            Assert.Matches(name + "</td>\\s*<td>" + Date(2031, 6, 2) + " - " + Date(2031, 6, 27) + "</td>\\s*<td>" + Date(2031, 6, 2)
                + " - " + Date(2031, 6, 27) + "</td>\\s*<td>100</td>", host.Run("ResourceAllocationReport.aspx", null).Html);

            // A fresh page whose end date is a month before its start must be refused without an
            // error.
            response = host.Post("Project.aspx", "txtProjectName=" + name, "calProjectStartDate$calendar=" + Date(2031, 6, 2),
                "calProjectEndDate$calendar=" + Date(2031, 5, 2), "submitButton");
            Assert.Null(response.Error);
            // A project that ends a day before it starts yields the messages the page is expected
            // to show.
            Project backwards = new Project();
            backwards.Name = name;
            backwards.EndTime = backwards.StartTime.AddDays(-1);
            Assert.Contains(backwards.Validate().AllMessagesAsString("<br>"), response.Html);
        }

        [Fact]
        public void AProjectIsEditedOnItsPage_AndDeletedFromTheList()
        {
            Project project = new Project();
            project.Name = "Aab migration " + Guid.NewGuid().ToString("N").Substring(0, 6);
            project.StartTime = new DateTime(2031, 9, 1);
            project.EndTime = new DateTime(2031, 9, 26);
            project.AssignResource(ResourceRepository.FindByUserName("sally"), project.StartTime, project.EndTime, 100);
            project.AssignResource(ResourceRepository.FindByUserName("tom"), project.StartTime, project.EndTime, 100);
            BaseRepository.Save(project);

            string page = "Project.aspx?id=" + project.IdString;
            PageResponse shown = host.Run(page, null);
            // Removes Tom's row and then adds a placeholder, each posted from the previous
            // response.
            shown = host.Post(page, shown, SkillPageTests.RowButton(shown, "Tom Hill", "btnDeleteResource"));
            Assert.Null(shown.Error);
            shown = host.Post(page, shown, "txtPlaceholderName=Tester", "btnAssignPlaceholder");
            Assert.Null(shown.Error);
            // Takes the first field whose name ends in txtResourcePercent; the assertion below
            // expects it to be Sally's.
            string percent = Regex.Match(shown.Html, "name=\"([^\"]*txtResourcePercent)\"").Groups[1].Value;
            PageResponse response = host.Post(page, shown, percent + "=40", "submitButton");
            Assert.Equal("/ProjectList.aspx", response.Location);
            Project saved = ProjectRepository.FindById(project.IdString);
            Assert.Equal(40, saved.GetAssignments().Single(a => a.Resource.FullName == "Sally Green").PercentAllocated);
            // Tom's removal and the placeholder are saved along with the 40 percent.
            Assert.Single(saved.GetAssignments());
            Assert.Equal("Tester", saved.GetPlaceholders().Single().Name);

            PageResponse list = host.Run("ProjectList.aspx", null);
            response = host.Post("ProjectList.aspx", list, SkillPageTests.RowButton(list, project.Name, "deleteButton"));
            Assert.Equal("/ProjectList.aspx", response.Location);
            Assert.Null(ProjectRepository.FindById(project.IdString));
        }
    }
}
