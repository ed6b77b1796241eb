/*
 * Checks two rules through the pages as sample users: which pages an ordinary time-off user may
 * open, and that the vacation balance grows on the first day of a month. It reuses the request
 * tests' balance helper.
 */
using System;
using Xunit;

namespace Belveren.Tests
{
    // The rules the time-off pages rest on: which pages the sample permission types open, and the monthly accrual of the balance.
    [Collection("WTO database")]
    public class TimeOffRuleTests
    {
        private readonly WtoDatabase database;

        public TimeOffRuleTests(WtoDatabase database)
        {
            this.database = database;
        }

        [Fact]
        public void ATimeOffUserOpensHisOwnPages_AndOnlyASupervisorTheApprovals()
        {
            PageHost.PageHost tom = database.SignedIn("tom", "password");
            // Each page must answer 200.
            foreach (string page in new[] { "Calendar.aspx", "AddTimeOff.aspx?mode=0", "ListTimeOff.aspx", "MyTimeOffBalance.aspx", "TimeOffStatusReport.aspx", "TimeOffBalanceReport.aspx", "TimeOffBalanceReportAsOf.aspx", "EmployeeDetailsReport.aspx" })
                Assert.Equal(200, tom.Run(page, null).Status);
            // A refused page redirects to Forbidden.aspx, which shows up as the response's
            // Location.
            Assert.Equal("/Forbidden.aspx", tom.Run("PendingApprovals.aspx", null).Location);
            Assert.Equal("/Forbidden.aspx", tom.Run("HistoricalTimeOffs.aspx", null).Location);
            Assert.Equal(200, database.SignedIn("rob", "password").Run("PendingApprovals.aspx", null).Status);
        }

        [Fact]
        public void TheVacationBalanceGrowsByItsMonthlyAccrual_OnTheFirstOfTheMonth()
        {
            DateTime first = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(2);
            // The first of the month two months ahead is used. For example, in November that would
            // be the first of January, which is moved to the first of February.
            if (first.Month == 1)
                first = first.AddMonths(1);		// the vacation balance is reset on the first of January
            PageHost.PageHost tom = database.SignedIn("tom", "password");
            // The remaining days on the first must be exactly one more than on the day before.
            Assert.Equal(TimeOffRequestPageTests.VacationBalance(tom, first.AddDays(-1))[1] + 1, TimeOffRequestPageTests.VacationBalance(tom, first)[1]);
        }
    }
}
