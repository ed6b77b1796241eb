/*
 * Tests time off at three levels: the kinds of time off the administrator keeps, bookings the
 * signed-in resource makes for itself, and bookings an administrator makes for another resource.
 * Each test signs in as admin, posts forms through the page host, and checks redirects, rendered
 * rows and the repositories. Expected dates go through ProjectPageTests.Date so they match the
 * text the pages render. EndingBeforeItStarts supplies the messages every booking page must show
 * when a booking ends before it starts.
 */
using System;
using System.Linq;
using Belveren.Resourcing.Model;
using Belveren.Resourcing.Persistence;
using Belveren.Tests.PageHost;
using Xunit;

namespace Belveren.Tests
{
    // TimeOff.aspx, TimeOffList.aspx, BookTimeOff.aspx, TimeOffBookings.aspx, BookTimeOffAdmin.aspx, BookTimeOffAdminList.aspx:
    // kinds of time off, and time off booked by resources for themselves and by an administrator for them.
    [Collection("Resourcing database")]
    public class TimeOffPageTests
    {
        private readonly PageHost.PageHost host;

        public TimeOffPageTests(ResourcingDatabase database)
        {
            host = database.SignedIn("admin", "password");
        }

        /// <summary>
        /// Looked up again on each use. Single throws if the sample kind is missing or its name
        /// appears twice.
        /// </summary>
        private static TimeOff Vacation
        {
            get { return TimeOffRepository.FindAll().Single(t => t.Name == "Vacation"); }
        }

        /// <summary>
        /// Builds a booking that starts Jan 2, 2031 and ends a day earlier, Jan 1. It returns that
        /// booking's validation messages joined with "&lt;br&gt;", the text the booking forms are
        /// expected to render.
        /// </summary>
        private static string EndingBeforeItStarts
        {
            get
            {
                TimeOffBooking booking = new TimeOffBooking();
                booking.TimeOff = Vacation;
                booking.StartTime = new DateTime(2031, 1, 2);
                booking.EndTime = booking.StartTime.AddDays(-1);
                return booking.Validate().AllMessagesAsString("<br>");
            }
        }

        [Fact]
        public void AKindOfTimeOffIsAddedRenamedAndDeleted_ButNotWhenEmptyOrBooked()
        {
            string name = "Aa sabbatical " + Guid.NewGuid().ToString("N").Substring(0, 6);
            PageResponse response = host.Post("TimeOff.aspx", "timeOffName=" + name, "submitButton");
            Assert.Null(response.Error);
            Assert.Equal("/TimeOffList.aspx", response.Location);
            TimeOff added = TimeOffRepository.FindAll().Single(t => t.Name == name);
            name += " 2";
            response = host.Post("TimeOff.aspx?id=" + added.IdString, "timeOffName=" + name, "submitButton");
            Assert.Equal("/TimeOffList.aspx", response.Location);
            PageResponse list = host.Run("TimeOffList.aspx", null);
            Assert.Contains(">" + name + "<", list.Html);

            // Deleting Vacation is refused, and the page shows what Vacation.CanDelete reports.
            // The newly added kind is deleted and the list redirects to itself.
            response = host.Post("TimeOffList.aspx", list, SkillPageTests.RowButton(list, "Vacation", "deleteButton"));
            Assert.Contains(Vacation.CanDelete().AllMessagesAsString("<br>"), response.Html);
            response = host.Post("TimeOffList.aspx", list, SkillPageTests.RowButton(list, name, "deleteButton"));
            Assert.Equal("/TimeOffList.aspx", response.Location);
            Assert.DoesNotContain(TimeOffRepository.FindAll(), t => t.Name == name);

            response = host.Post("TimeOff.aspx", "timeOffName=", "submitButton");
            // An empty name shows the messages Validate gives for a blank TimeOff.
            Assert.Contains(new TimeOff().Validate().AllMessagesAsString("<br>"), response.Html);
        }

        [Fact]
        public void TimeOffBookedByTheResourceIsListed_AndWhereItOverlapsAnAssignmentIsAConflict()
        {
            // The admin user is also a resource, so the project can assign it. Bookings made
            // through the signed-in session then count against that assignment.
            Resource admin = ResourceRepository.FindByUserName("admin");
            Project project = new Project();
            project.Name = "Audit " + Guid.NewGuid();
            project.StartTime = new DateTime(2031, 3, 3);
            project.EndTime = new DateTime(2031, 3, 28);
            project.AssignResource(admin, project.StartTime, project.EndTime, 100);
            BaseRepository.Save(project);

            // Calendar fields are posted under "startDate$calendar" and "endDate$calendar". Mar
            // 10–12 lies inside the Mar 3–28 assignment, so this booking conflicts with it.
            PageResponse response = host.Post("BookTimeOff.aspx", "availableTimeOffs=" + Vacation.IdString,
                "startDate$calendar=" + ProjectPageTests.Date(2031, 3, 10), "endDate$calendar=" + ProjectPageTests.Date(2031, 3, 12), "submitButton");
            Assert.Null(response.Error);
            Assert.Equal("/TimeOffBookings.aspx", response.Location);
            Assert.Matches("Vacation</td>\\s*<td>" + ProjectPageTests.Date(2031, 3, 10) + "</td>\\s*<td>" + ProjectPageTests.Date(2031, 3, 12), host.Run("TimeOffBookings.aspx", null).Html);

            // The conflict report page must list both the project row with its start date and the
            // vacation row with its start date.
            string report = host.Run("ConflictReport.aspx", null).Html;
            Assert.Matches("<td>" + project.Name + "</td>\\s*<td>" + ProjectPageTests.Date(2031, 3, 3), report);
            Assert.Matches("<td>Vacation</td>\\s*<td>" + ProjectPageTests.Date(2031, 3, 10), report);

            // A start of Apr 10 with an end of Apr 2 stays on the form without an error page and
            // shows the date-order messages.
            response = host.Post("BookTimeOff.aspx", "availableTimeOffs=" + Vacation.IdString,
                "startDate$calendar=" + ProjectPageTests.Date(2031, 4, 10), "endDate$calendar=" + ProjectPageTests.Date(2031, 4, 2), "submitButton");
            Assert.Null(response.Error);
            Assert.Contains(EndingBeforeItStarts, response.Html);
        }

        [Fact]
        public void TheResourceDeletesABooking_WhosePageThenOpensEmpty()
        {
            Resource admin = ResourceRepository.FindByUserName("admin");
            // The booking is made on the model and saved with the resource. Its May 3 start date
            // then locates its row in the bookings list.
            TimeOffBooking booking = admin.BookTimeOff(Vacation, new DateTime(2032, 5, 3), new DateTime(2032, 5, 4));
            ResourceRepository.Save(admin);

            PageResponse list = host.Run("TimeOffBookings.aspx", null);
            PageResponse response = host.Post("TimeOffBookings.aspx", list, SkillPageTests.RowButton(list, ProjectPageTests.Date(2032, 5, 3), "deleteButton"));
            Assert.Equal("/TimeOffBookings.aspx", response.Location);
            Assert.Null(ResourceRepository.FindByUserName("admin").GetTimeOffBooking(booking.Identity));
            // Opening the booking form with the deleted booking's id must still render without an
            // error.
            Assert.Null(host.Run("BookTimeOff.aspx?id=" + booking.IdString, null).Error);
        }

        [Fact]
        public void AnAdministratorBooksEditsAndDeletesTimeOffOfAResource_ButNotEndingBeforeItStarts()
        {
            Resource sally = ResourceRepository.FindByUserName("sally");
            // The administrator's form picks the resource as well as the kind and the dates.
            PageResponse response = host.Post("BookTimeOffAdmin.aspx", "availableResources=" + sally.IdString, "availableTimeOffs=" + Vacation.IdString,
                "startDate$calendar=" + ProjectPageTests.Date(2031, 1, 13), "endDate$calendar=" + ProjectPageTests.Date(2031, 1, 14), "submitButton");
            Assert.Null(response.Error);
            Assert.Equal("/BookTimeOffAdminList.aspx", response.Location);
            PageResponse list = host.Run("BookTimeOffAdminList.aspx", null);
            // An admin list row shows the resource's full name, then the kind, then the start
            // date.
            Assert.Matches("Sally Green\\s*</td>\\s*<td>Vacation</td>\\s*<td>" + ProjectPageTests.Date(2031, 1, 13), list.Html);

            // The edit button redirects to the booking form with resourceId first in the query.
            // Substring(1) drops the leading slash so the URL can be posted again.
            response = host.Post("BookTimeOffAdminList.aspx", list, SkillPageTests.RowButton(list, ProjectPageTests.Date(2031, 1, 13), "editButton"));
            Assert.StartsWith("/BookTimeOffAdmin.aspx?resourceId=" + sally.IdString, response.Location);
            string edit = response.Location.Substring(1);
            // An end of Jan 10 before the Jan 13 start is refused. The later post with Jan 17 is
            // saved and redirects.
            response = host.Post(edit, "endDate$calendar=" + ProjectPageTests.Date(2031, 1, 10), "submitButton");
            Assert.Contains(EndingBeforeItStarts, response.Html);
            response = host.Post(edit, "endDate$calendar=" + ProjectPageTests.Date(2031, 1, 17), "submitButton");
            Assert.Equal("/BookTimeOffAdminList.aspx", response.Location);
            // The booking is found by its start date, because the pages never expose its identity
            // to the test.
            TimeOffBooking booking = ResourceRepository.FindByUserName("sally").GetTimeOffBookings().Single(b => b.StartTime == new DateTime(2031, 1, 13));
            Assert.Equal(new DateTime(2031, 1, 17), booking.EndTime);

            list = host.Run("BookTimeOffAdminList.aspx", null);
            // A fresh list is read after the edit, and the delete button is taken from the row
            // that starts Jan 13.
            response = host.Post("BookTimeOffAdminList.aspx", list, SkillPageTests.RowButton(list, ProjectPageTests.Date(2031, 1, 13), "deleteButton"));
            Assert.Equal("/BookTimeOffAdminList.aspx", response.Location);
            Assert.Null(ResourceRepository.FindByUserName("sally").GetTimeOffBooking(booking.Identity));
        }
    }
}
