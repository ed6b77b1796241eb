/*
 * Tests the time-off request flow through the pages: an employee submits on the add page, and an
 * approver approves or rejects from pending approvals or from the history. The outcome is read
 * back from the timeoff table, the balance page, the list pages and the mails caught by a loopback
 * SMTP receiver. Each test instance has a unique note, which Request uses to find that test's row,
 * so tests sharing the database do not see each other's requests. The static helpers are also used
 * by the report and rule tests. MailReceiver points the system preferences at its listener until
 * disposed, so any mail checks must happen inside it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Belveren.Tests.PageHost;
using Belveren.WTO.Persistence;
using Belveren.WTO.Util;
using Npgsql;
using Xunit;

namespace Belveren.Tests
{
    // AddTimeOff.aspx, PendingApprovals.aspx, HistoricalTimeOffs.aspx, MyTimeOffBalance.aspx, ListTimeOff.aspx, Calendar.aspx: sample employees request, approvers approve or reject, with the notification mails.
    [Collection("WTO database")]
    public class TimeOffRequestPageTests
    {
        private readonly WtoDatabase database;
        /// <summary>
        /// The note is "Request " followed by eight hex digits of a new GUID, giving one per test
        /// instance.
        /// </summary>
        private readonly string note = "Request " + Guid.NewGuid().ToString("N").Substring(0, 8);

        public TimeOffRequestPageTests(WtoDatabase database)
        {
            this.database = database;
        }

        /// <summary>A Tuesday two to three weeks ahead.</summary>
        internal static DateTime Start
        {
            get
            {
                DateTime day = DateTime.Today.AddDays(14);
                // The added offset is the number of days up to the next Tuesday. For example, if
                // the day is a Friday (5), (2 - 5 + 7) % 7 = 4 days later; if it is already a
                // Tuesday, the offset is 0.
                return day.AddDays(((int)DayOfWeek.Tuesday - (int)day.DayOfWeek + 7) % 7);
            }
        }

        /// <summary>The date in the sample data's date format.</summary>
        internal static string Day(DateTime date)
        {
            return date.ToString("MM/dd/yyyy");
        }

        /// <summary>
        /// A date picker posts its value both as its text box and as its popup field, so both get
        /// the same date. The form is returned so calls can be nested, as Submit does.
        /// </summary>
        internal static Dictionary<string, string> WithDate(Dictionary<string, string> form, string picker, DateTime date)
        {
            form[picker + "$TbxDate"] = Day(date);
            form[picker + "$CalendarPopup1"] = Day(date);
            return form;
        }

        /// <summary>Enters a vacation request on AddTimeOff.aspx for the signed-in employee and submits it.</summary>
        internal static PageResponse Submit(PageHost.PageHost host, DateTime start, DateTime end, string note)
        {
            Dictionary<string, string> form = host.Run("AddTimeOff.aspx?mode=0", null).HiddenFields();
            WithDate(WithDate(form, "ClndrTimeOffStartDate", start), "ClndrTimeOffEndDate", end);
            // The type's id is looked up by name in the repository rather than written into the
            // test.
            form["DdlTimeOffType"] = ExceptionTypeRepository.FindByName("Vacation").Identity.ToString();
            form["DdlTORResolutionStart"] = form["DdlTORResolutionEnd"] = "1";
            form["TbxNote"] = note;
            // These are the image button's click coordinates.
            form["BtnSubmit.x"] = form["BtnSubmit.y"] = "1";
            PageResponse response = host.Run("AddTimeOff.aspx?mode=0", form);
            // Only an exception fails here. A validation refusal still comes back as HTML, which
            // the reversed-dates test relies on.
            Assert.True(response.Error == null, response.Error);
            return response;
        }

        /// <summary>
        /// Reads one column of this instance's row, found by its note. ExecuteScalar gives the
        /// first row's value, and Convert.ToString turns a missing row (null) into "".
        /// </summary>
        internal string Request(string column)
        {
            using (NpgsqlConnection connection = new NpgsqlConnection(database.ConnectionString))
            {
                connection.Open();
                using (NpgsqlCommand command = new NpgsqlCommand("SELECT " + column + " FROM timeoff WHERE notes = '" + note + "'", connection))
                    return Convert.ToString(command.ExecuteScalar());
            }
        }

        /// <summary>Applies the filter panel of the page for the request's employee and start date, and the approval status when one is given.</summary>
        private PageResponse Filter(PageHost.PageHost host, string page, Constants.TimeOffStatusDisplay? status = null)
        {
            PageResponse list = host.Run(page, null);
            // Both ends of the range are Start, so only requests overlapping that day are listed.
            Dictionary<string, string> form = WithDate(WithDate(list.HiddenFields(), "filterPanel1$CalStartDate", Start), "filterPanel1$CalEndDate", Start);
            // The employee checkbox has a generated name. It is found as the input whose value is
            // the request's employee id and posted with that id, so only that employee is
            // selected.
            form[Regex.Match(list.Html, "name=\"([^\"]*ChkEmployees[^\"]*)\"[^>]*value=\"" + Request("entered_for_id") + "\"").Groups[1].Value] = Request("entered_for_id");
            if (status != null)
                form["filterPanel1$DdlApprovalStatus"] = ((int)status).ToString();
            // The image button's coordinates apply the filter.
            form["filterPanel1$BtnApply.x"] = form["filterPanel1$BtnApply.y"] = "1";
            PageResponse response = host.Run(page, form);
            Assert.True(response.Error == null, response.Error);
            return response;
        }

        /// <summary>Selects the request in the listed page, clicks the button and confirms.</summary>
        private void Process(PageHost.PageHost host, string page, PageResponse list, string button)
        {
            Dictionary<string, string> form = list.HiddenFields();
            // The request's row is found by the checkbox whose value is the request id; posting
            // "on" ticks it.
            form[Regex.Match(list.Html, "name=\"([^\"]*CbxSelect)\" value=\"" + Request("id") + "\"").Groups[1].Value] = "on";
            form[button + ".x"] = form[button + ".y"] = "1";
            // The first click only brings up a confirmation. Its hidden fields are posted back
            // with RiBtnYes, and only that second response is checked for an error.
            form = host.Run(page, form).HiddenFields();
            form["RiBtnYes.x"] = form["RiBtnYes.y"] = "1";
            PageResponse response = host.Run(page, form);
            Assert.True(response.Error == null, response.Error);
        }

        /// <summary>The days taken and the days remaining of vacation that MyTimeOffBalance.aspx shows as of the date.</summary>
        internal static double[] VacationBalance(PageHost.PageHost host, DateTime asOf)
        {
            Dictionary<string, string> form = WithDate(host.Run("MyTimeOffBalance.aspx", null).HiddenFields(), "CalSelectedDate", asOf);
            // Naming the date's text box as the event target makes the postback act as if the date
            // had changed, so the balances are recomputed for asOf.
            form["__EVENTTARGET"] = "CalSelectedDate$TbxDate";
            // From the Vacation cell, the tempered group stops at the end of the row, and the next
            // two adjacent numeric cells are the days taken and the days remaining. Group 1 is the
            // repeated character, so the values are in groups 2 and 3. Singleline lets the match
            // cross line breaks.
            Match row = Regex.Match(host.Run("MyTimeOffBalance.aspx", form).Html, ">Vacation<((?!</tr>).)*?<td[^>]*>([-.0-9]+)</td><td[^>]*>([-.0-9]+)</td>", RegexOptions.Singleline);
            return new double[] { double.Parse(row.Groups[2].Value), double.Parse(row.Groups[3].Value) };
        }

        [Fact]
        public void AnEmployeesRequest_IsPendingForTheSupervisor_WhoseApprovalChangesTheBalance_WithTheMails()
        {
            // The receiver is set up before the submit so that the submission mail reaches it.
            using (MailReceiver mail = new MailReceiver(database))
            {
                PageHost.PageHost tom = database.SignedIn("tom", "password"), rob = database.SignedIn("rob", "password");
                // The balance is taken as of the request's last day, before the request exists.
                double[] before = VacationBalance(tom, Start.AddDays(1));
                Submit(tom, Start, Start.AddDays(1), note);
                Assert.Equal((int)Constants.TimeoffStatus.Submitted, int.Parse(Request("status")));
                // Mails are checked by arrival index: the first is the submission notice to the
                // supervisor.
                Assert.Contains("To: rob@yourcompany.com", mail.Messages[0]);
                Assert.Contains("Subject: " + EmailTemplateRepository.FindByName(Constants.NotificationType.Submitted).Subject, mail.Messages[0]);

                // The approval calendar links the pending request by its Id.
                Assert.Contains("Id=" + Request("id"), rob.Run("Calendar.aspx?tab=ApprovalCalendar", null).Html);
                Process(rob, "PendingApprovals.aspx", rob.Run("PendingApprovals.aspx", null), "RiBtnApprove");
                Assert.Equal((int)Constants.TimeoffStatus.Approved, int.Parse(Request("status")));
                Assert.Contains("To: tom@yourcompany.com", mail.Messages[1]);
                Assert.Contains("Subject: " + EmailTemplateRepository.FindByName(Constants.NotificationType.Approved).Subject, mail.Messages[1]);
                double duration = double.Parse(Request("duration"));
                // Approval moves the duration from remaining to taken. For example, before = {3,
                // 10} with a duration of 2 must give {5, 8}.
                Assert.Equal(new double[] { before[0] + duration, before[1] - duration }, VacationBalance(tom, Start.AddDays(1)));
            }
        }

        [Fact]
        public void ARejectedRequest_IsListedAsRejected_WithTheMail()
        {
            // frank subscribes to the rejection mails, which no sample employee does
            database.Execute("INSERT INTO employee_email_notifications VALUES ('" + note + "', '" + EmployeeRepository.FindByUserName("frank").Identity + "', " + (int)Constants.NotificationType.Rejected + ")");
            // The finally block removes the subscription row, whose id is the note, even when an
            // assertion fails.
            try
            {
                using (MailReceiver mail = new MailReceiver(database))
                {
                    PageHost.PageHost admin = database.SignedIn("admin", WtoDatabase.AdminPassword);
                    Submit(database.SignedIn("frank", "password"), Start, Start, note);
                    // The admin rejects the request from pending approvals; the rejection mail is
                    // the second one caught.
                    Process(admin, "PendingApprovals.aspx", admin.Run("PendingApprovals.aspx", null), "RiBtnReject");
                    Assert.Equal((int)Constants.TimeoffStatus.Rejected, int.Parse(Request("status")));
                    Assert.Contains("To: frank@yourcompany.com", mail.Messages[1]);
                    Assert.Contains("Subject: " + EmailTemplateRepository.FindByName(Constants.NotificationType.Rejected).Subject, mail.Messages[1]);

                    // Whitespace is collapsed so that the tempered pattern finds "Rejected" in the
                    // same row as the request's Id link.
                    Assert.Matches("Id=" + Request("id") + "((?!</tr>).)*Rejected", Regex.Replace(Filter(admin, "ListTimeOff.aspx", Constants.TimeOffStatusDisplay.Rejected).Html, "\\s+", " "));
                }
            }
            finally
            {
                database.Execute("DELETE FROM employee_email_notifications WHERE id = '" + note + "'");
            }
        }

        [Fact]
        public void TheAdminApprovesFromTheHistory_ARequestAroundTheFilteredDay_OfAnEmployeeWithoutASupervisor()
        {
            // The employee is loaded before the change so that the original supervisor can be
            // restored in the finally block.
            Belveren.WTO.Model.Employee sam = EmployeeRepository.FindByUserName("sam");
            database.Execute("UPDATE employee SET reporting_to = '' WHERE id = '" + sam.Identity + "'");
            try
            {
                // The request runs from the day before Start to the day after, so it surrounds the
                // single day the history filter uses.
                Submit(database.SignedIn("sam", "password"), Start.AddDays(-1), Start.AddDays(1), note);
                PageHost.PageHost admin = database.SignedIn("admin", WtoDatabase.AdminPassword);
                Process(admin, "HistoricalTimeOffs.aspx", Filter(admin, "HistoricalTimeOffs.aspx"), "RiBtnApprove");
                Assert.Equal((int)Constants.TimeoffStatus.Approved, int.Parse(Request("status")));
                Assert.Contains("Id=" + Request("id"), Filter(admin, "ListTimeOff.aspx", Constants.TimeOffStatusDisplay.Approved).Html);
            }
            finally
            {
                database.Execute("UPDATE employee SET reporting_to = '" + sam.ReportingTo + "' WHERE id = '" + sam.Identity + "'");
            }
        }

        [Fact]
        public void ARequestEndingBeforeItStarts_IsRefused()
        {
            // The end date is before the start date, so the page shows its date validation message
            // and saves nothing.
            PageResponse response = Submit(database.SignedIn("tom", "password"), Start.AddDays(1), Start, note);
            Assert.Contains(new Belveren.WTO.Globalization.GlobalizationHelper().GetValidationString("DateErrorMessage"), response.Html);
            // "" means no row carries this note.
            Assert.Equal("", Request("id"));
        }

        /// <summary>An SMTP receiver on a free loopback port, which the system preferences name while it lives.</summary>
        private sealed class MailReceiver : IDisposable
        {
            /// <summary>
            /// Port 0 lets the system choose a free loopback port, which the constructor reads
            /// back.
            /// </summary>
            private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            private readonly WtoDatabase database;
            /// <summary>
            /// Holds each DATA body in arrival order. The receive thread adds to it under a lock on
            /// the list.
            /// </summary>
            public readonly List<string> Messages = new List<string>();

            public MailReceiver(WtoDatabase database)
            {
                this.database = database;
                listener.Start();
                // The preference is global, so every mail the site sends while this receiver lives
                // comes here.
                database.Execute("UPDATE system_preferences SET mail_server = '127.0.0.1', mail_server_port = " + ((IPEndPoint)listener.LocalEndpoint).Port);
                // A background thread does not keep the test process running.
                new Thread(Receive) { IsBackground = true }.Start();
            }

            private void Receive()
            {
                try
                {
                    // Connections are served one at a time. The loop ends only when Stop makes
                    // AcceptTcpClient throw, which the catch blocks below absorb.
                    while (true)
                        using (TcpClient client = listener.AcceptTcpClient())
                        using (StreamReader reader = new StreamReader(client.GetStream()))
                        using (StreamWriter writer = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\r\n" })
                        {
                            writer.WriteLine("220 ready");
                            StringBuilder message = null;
                            for (string line; (line = reader.ReadLine()) != null && !line.StartsWith("QUIT"); )
                            {
                                // Inside a DATA section, every line except a lone "." is part of
                                // the body.
                                if (message != null && line != ".")
                                {
                                    message.AppendLine(line);
                                    continue;
                                }
                                if (message != null)
                                    lock (Messages) Messages.Add(message.ToString());
                                // After the closing ".", the finished body is stored and the state
                                // goes back to commands. A DATA command starts a new body, so the
                                // reply is 354; every other command gets 250.
                                message = message == null && line.StartsWith("DATA") ? new StringBuilder() : null;
                                writer.WriteLine(message == null ? "250 ok" : "354 go");
                            }
                            writer.WriteLine("221 bye");
                        }
                }
                catch (SocketException) { }
                catch (ObjectDisposedException) { }
            }

            public void Dispose()
            {
                listener.Stop();
                // Stopping the listener ends the receive loop, and the mail server preference is
                // set to localhost port 25 rather than to its earlier values.
                database.Execute("UPDATE system_preferences SET mail_server = 'localhost', mail_server_port = 25");
            }
        }
    }
}
