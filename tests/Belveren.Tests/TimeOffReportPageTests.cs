/*
 * Runs the time-off report pages and the employee details page as one signed-in sample employee
 * and checks the text they render. Each report test fetches a page, keeps its hidden fields, fills
 * the filter panel's date pickers through the request tests' date helper, and posts back a click
 * on a generate button. The HTML is then cut down to single-spaced text so that patterns can match
 * across table cells. The status report test first enters requests through the same submit helper,
 * so it shares the request tests' dates and form conventions.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Belveren.Tests.PageHost;
using Belveren.WTO.Util;
using Xunit;

namespace Belveren.Tests
{
    // TimeOffStatusReport.aspx, TimeOffBalanceReport.aspx, TimeOffBalanceReportAsOf.aspx, EmployeeDetailsReport.aspx: a sample employee generates the reports of his own data.
    [Collection("WTO database")]
    public class TimeOffReportPageTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test signs in afresh on its own host
        /// and session.
        /// </summary>
        private readonly PageHost.PageHost tom;

        public TimeOffReportPageTests(WtoDatabase database)
        {
            tom = database.SignedIn("tom", "password");
        }

        /// <summary>Fills the filter panel's date pickers (and approval status) and clicks Generate or another button; returns the report's text.</summary>
        private string Generate(string page, string[] pickers, DateTime[] dates, Constants.TimeOffStatusDisplay? status = null, string button = "BtnSubmit")
        {
            // The first GET supplies the view state and other hidden fields that the postback
            // needs.
            Dictionary<string, string> form = tom.Run(page, null).HiddenFields();
            // Pickers and dates are paired by index, so dates must be at least as long as pickers.
            for (int i = 0; i < pickers.Length; i++)
                TimeOffRequestPageTests.WithDate(form, "FilterPanel1$" + pickers[i], dates[i]);
            // With a null status, the approval dropdown is not posted at all.
            if (status != null)
                form["FilterPanel1$DdlApprovalStatus"] = ((int)status).ToString();
            // An image button posts its click point as name.x and name.y. Setting both is how the
            // page sees BtnSubmit, or BtnCSV for the CSV export, as clicked.
            form["FilterPanel1$" + button + ".x"] = form["FilterPanel1$" + button + ".y"] = "1";
            PageResponse response = tom.Run(page, form);
            Assert.True(response.Error == null, response.Error);
            // Tags become spaces, then each whitespace run becomes one space. For example,
            // "<td>1</td><td>SUBMITTED</td>" turns into " 1 SUBMITTED ".
            return Regex.Replace(Regex.Replace(response.Html, "<[^>]*>", " "), "\\s+", " ");
        }

        [Fact]
        public void TheStatusReport_ShowsTheRequest_WithTheDaysRemaining_AndOneAroundTheReportedDay()
        {
            // Start is a Tuesday 14 to 20 days ahead, so this date is 21 to 27 days ahead.
            DateTime start = TimeOffRequestPageTests.Start.AddDays(7);
            TimeOffRequestPageTests.Submit(tom, start, start, "Status report");
            string report = Generate("TimeOffStatusReport.aspx", new[] { "CalStartDate", "CalEndDate" }, new[] { start, start }, Constants.TimeOffStatusDisplay.Pending);
            // The row shows the type, the start and end dates, a duration of 1, the status, and a
            // number of days remaining that may be negative.
            Assert.Matches("Vacation " + TimeOffRequestPageTests.Day(start) + " " + TimeOffRequestPageTests.Day(start) + " 1 SUBMITTED -?\\d+ ", report);
            string csv = Generate("TimeOffStatusReport.aspx", new[] { "CalStartDate", "CalEndDate" }, new[] { start, start }, Constants.TimeOffStatusDisplay.Pending, "BtnCSV");
            Assert.Contains("\"Hill, Tom\",", csv);
            // The quoted name must not come out wrapped in doubled quotes.
            Assert.DoesNotContain("\"\"\"", csv);

            // A three-day request is filtered on its middle day only, so it must be listed because
            // it overlaps that day.
            TimeOffRequestPageTests.Submit(tom, start.AddDays(1), start.AddDays(3), "Status report around a day");
            report = Generate("TimeOffStatusReport.aspx", new[] { "CalStartDate", "CalEndDate" }, new[] { start.AddDays(2), start.AddDays(2) }, Constants.TimeOffStatusDisplay.Pending);
            Assert.Matches("Vacation " + TimeOffRequestPageTests.Day(start.AddDays(1)) + " " + TimeOffRequestPageTests.Day(start.AddDays(3)) + " 3 SUBMITTED ", report);
        }

        [Fact]
        public void TheBalanceReports_ShowTheVacationBalance()
        {
            DateTime end = TimeOffRequestPageTests.Start;
            // The summary covers the month up to Start.
            Assert.Matches(" Vacation -?\\d+ -?\\d+ ", Generate("TimeOffBalanceReport.aspx", new[] { "CalSummaryStartDate", "CalSummaryEndDate" }, new[] { end.AddMonths(-1), end }));
            // The as-of report puts a dollar amount before the two numbers.
            Assert.Matches(" Vacation -?\\$\\d+ -?\\d+ -?\\d+ ", Generate("TimeOffBalanceReportAsOf.aspx", new[] { "CalBalDate" }, new[] { end }));
        }

        [Fact]
        public void TheEmployeeDetailsReport_ShowsTheEmployee()
        {
            // A plain GET is enough, because this page has no filter to post.
            PageResponse response = tom.Run("EmployeeDetailsReport.aspx", null);
            Assert.True(response.Error == null, response.Error);
            // The employee's row lists the name, a number, the user name, the mail address and the
            // supervisor.
            Assert.Contains("<td>Hill, Tom</td><td>201</td><td>tom</td><td>tom@yourcompany.com</td><td>Jones, Rob</td>", response.Html);
        }
    }
}
