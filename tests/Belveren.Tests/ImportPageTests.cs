/*
 * Uploads CSV text to the admin import pages and checks three things: the counts on the page, the
 * stored records, and the log and invalid-rows files written under the site. Import takes the
 * page's hidden fields, adds the save button's coordinates, and sends the text as the
 * MigrationFileLocation upload; ExportPageTests reuses it along with CategoryHeader. Each test
 * instance puts a fresh eight-character id into its names, so records from earlier runs do not
 * match. The cases are partial success with a refused row, a wrong header, a category named twice,
 * a blank header column and an empty file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Belveren.Tests.PageHost;
using Belveren.WTO.Persistence;
using Xunit;

namespace Belveren.Tests
{
    // HolidayImport.aspx, CategoryImport.aspx and DataImport.aspx: an uploaded CSV read through the ODBC text driver and imported by 014 and 006.
    [Collection("WTO database")]
    public class ImportPageTests
    {
        /// <summary>
        /// The expected employee columns, in order; the time-off columns follow them after a comma.
        /// </summary>
        private const string EmployeeHeader = "EntryNo,FirstName,LastName,UserName,Password,E-mail,Supervisor,EmployeeType,DateHired,PermissionType,HoursPerDay,EmployeeId,Enabled,HolidayCalendar,DaysOff,CostPerHour";
        /// <summary>
        /// The columns of one time-off type, each ending in 1, appended after EmployeeHeader.
        /// </summary>
        private const string TimeOffHeader = "TimeOffType1,AsOfDate1,InitialBalance1,InitialBalanceType1,DefaultAccrue1,AccrueOn1,AccrueValue1,DefaultReset1,ResetOn1,ResetValueType1,ResetValue1";
        /// <summary>
        /// Internal, so the export tests can build category rows with the same columns.
        /// </summary>
        internal const string CategoryHeader = "EntryNo,Category,Description,CategoryEnabled,Group1,GroupDescription1,GroupEnabled1,Employees1,ShareTimeOffInfoIn1,ShareTimeOffInfoAcross1,ShareTimeOffToGroups1";
        private readonly WtoDatabase database;
        private readonly string id = Guid.NewGuid().ToString("N").Substring(0, 8);

        public ImportPageTests(WtoDatabase database)
        {
            this.database = database;
        }

        /// <summary>Uploads the CSV through the page's file input and its import button, signed in as admin.</summary>
        internal static PageResponse Import(WtoDatabase database, string page, string csv)
        {
            PageHost.PageHost host = database.SignedIn("admin", WtoDatabase.AdminPassword);
            Dictionary<string, string> form = host.Run(page, null).HiddenFields();
            form["BtnSave.x"] = "1";
            form["BtnSave.y"] = "1";
            // The extra arguments are the upload's field name, file name and bytes; the text is
            // sent as UTF-8.
            PageResponse response = host.Run(page, form, "MigrationFileLocation", "Import.csv", Encoding.UTF8.GetBytes(csv));
            Assert.True(response.Error == null, response.Error);
            return response;
        }

        private string SiteFile(PageResponse response, string linkPattern)
        {
            // Reads the site file named in the page's logFileName link. The pattern decides
            // whether the log or the invalid-rows CSV is read.
            return File.ReadAllText(Path.Combine(database.Site, Regex.Match(response.Html, "logFileName=(" + linkPattern + ")").Groups[1].Value));
        }

        [Fact]
        public void HolidayCalendarsAreImported_AndTheBadRowIsWrittenToTheInvalidRowsFile()
        {
            // Three rows with Enabled set to Y, N and maybe. The first two are imported and the
            // third is refused, giving 2/3.
            PageResponse response = Import(database, "HolidayImport.aspx", "EntryNo,HolidayCalendarName,Enabled\n1,On " + id + ",Y\n2,Off " + id + ",N\n3,Bad " + id + ",maybe\n");
            Assert.Contains("Successfully imported 2/3 Holiday Calendar.", response.Html);
            Assert.True(HolidayCalendarRepository.FindByName("On " + id).Enabled);
            Assert.False(HolidayCalendarRepository.FindByName("Off " + id).Enabled);
            Assert.Null(HolidayCalendarRepository.FindByName("Bad " + id));
            // The invalid-rows file repeats the header and holds only the refused row, with CRLF
            // line ends.
            Assert.Equal("EntryNo,HolidayCalendarName,Enabled\r\n3,Bad " + id + ",maybe", SiteFile(response, "DataImport/[^\"]*Invalid.csv"));
            Assert.Contains("Bad " + id + ": column Enabled has an invalid value.", SiteFile(response, "DataImport/[^\"]*.log"));
        }

        [Fact]
        public void ACategoryIsImportedWithItsGroup()
        {
            PageResponse response = Import(database, "CategoryImport.aspx", CategoryHeader + "\n1,Cat " + id + ",Imported,Y,Team " + id + ",Team,Y,admin,N,N,\n");
            Assert.Contains("Successfully imported 1/1 Categories.", response.Html);
            // Assert.Single fails unless the category holds exactly one group.
            Assert.Equal("Team " + id, Assert.Single(GroupSetRepository.FindByName("Cat " + id).Groups).Name);
        }

        [Fact]
        public void AnEmployeeIsImported_AndAgainBesideANewOneHiredAfterHisTimeOffStarted()
        {
            // One employee row with an empty e-mail and an empty employee id; it is reused in the
            // second file below.
            string ann = "1,Ann,Import,ann" + id + ",secret1,,admin,Full-time Salaried,01/15/2020,Time Off User,8,,Y,Holidays for United States,Sat/Sun,";
            // Eleven time-off values follow: Vacation as of the hire date, with a balance of 5 and
            // type Set To, and the other seven empty.
            PageResponse response = Import(database, "DataImport.aspx", EmployeeHeader + "," + TimeOffHeader + "\n" + ann + ",Vacation,01/15/2020,5,Set To,,,,,,,\n");
            Assert.Contains("Successfully imported 1/1 employees.", response.Html);
            Assert.Equal("ann" + id, EmployeeRepository.FindByUserName("ann" + id).UserName);

            string again = ann + ",,,,,,,,,,,\n";
            // The second file repeats the first employee without time off. It adds a second
            // employee, made by replacing the name fields and moving the hire date a year later.
            // Both must import, 2/2.
            response = Import(database, "DataImport.aspx", EmployeeHeader + "," + TimeOffHeader + "\n" + again + again.Replace("1,Ann,Import,ann", "2,Bob,Import,bob").Replace("01/15/2020", "01/15/2021"));
            Assert.Contains("Successfully imported 2/2 employees.", response.Html);
        }

        [Fact]
        public void AnEmployeeFileWithoutARequiredColumnIsRefused()
        {
            // Dropping E-mail moves every later header name one place left, so the first mismatch
            // is reported where E-mail should be and Supervisor now stands. The row is not
            // imported.
            PageResponse response = Import(database, "DataImport.aspx", EmployeeHeader.Replace("E-mail,", "") + "\n1,Ann,Import,nomail" + id + ",secret1,admin,Full-time Salaried,01/15/2020,Time Off User,8,,Y,Holidays for United States,Sat/Sun,\n");
            Assert.Contains("Invalid CSV column name(s) found.", response.Html);
            Assert.Contains("Expected \"E-mail\" instead of \"Supervisor\".", SiteFile(response, "DataImport/[^\"]*.log"));
            Assert.Null(UserRepository.FindByUserName("nomail" + id));

            // A header with the category columns and a misspelt last time-off column, and no data
            // rows; only the log's column message is checked.
            response = Import(database, "DataImport.aspx", EmployeeHeader + ",Category1,Groups1," + TimeOffHeader.Replace("ResetValue1", "ResetValu1") + "\n");
            Assert.Contains("Expected \"ResetValue1\" instead of \"ResetValu1\".", SiteFile(response, "DataImport/[^\"]*.log"));
        }

        [Fact]
        public void ACategoryNamedTwiceInTheFileIsNotImported()
        {
            // The same category name appears on two rows. The whole file is refused, not just the
            // second row.
            string row = ",Twice " + id + ",Imported,Y,Team,Team,Y,,N,N,\n";
            PageResponse response = Import(database, "CategoryImport.aspx", CategoryHeader + "\n1" + row + "2" + row);
            Assert.Contains("No Categories imported.", response.Html);
            Assert.Null(GroupSetRepository.FindByName("Twice " + id));
        }

        [Fact]
        public async Task ABlankHeaderColumnIsPassedOver()
        {
            // An empty header name is inserted before Group1, with an empty value at the same
            // place in the row. The import runs on a worker task so that a hang can be detected.
            Task<PageResponse> import = Task.Run(() => Import(database, "CategoryImport.aspx", CategoryHeader.Replace(",Group1", ",,Group1") + "\n1,Gap " + id + ",Imported,Y,,Team,Team,Y,,N,N,\n"));
            // WhenAny returns the first task to finish. If that is the two-minute delay, the
            // import did not end, and the test fails instead of blocking.
            Assert.Same(import, await Task.WhenAny(import, Task.Delay(TimeSpan.FromMinutes(2))));
            Assert.Contains("Successfully imported 1/1 Categories.", (await import).Html);
        }

        [Fact]
        public void AnEmptyFileIsRefusedWithThePagesMessage()
        {
            // An empty upload is refused with the localized invalid-file message.
            PageResponse response = Import(database, "HolidayImport.aspx", "");
            Assert.Contains(new Belveren.WTO.Globalization.GlobalizationHelper().GetValidationString("InvalidMigrationFile"), response.Html);
        }
    }
}
