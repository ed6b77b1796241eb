using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Belveren.Tests.PageHost;
using Belveren.WTO.Persistence;
using Xunit;

namespace Belveren.Tests
{
    // DataExport.aspx: the chosen employees or categories written to a CSV file and a log by 013, reading the database through its DatabaseHelper.
    [Collection("WTO database")]
    public class ExportPageTests
    {
        private readonly WtoDatabase database;

        public ExportPageTests(WtoDatabase database)
        {
            this.database = database;
        }

        /// <summary>Ticks the check box of the given value on DataExport.aspx, exports, and returns the lines of the CSV file.</summary>
        private string[] Export(PageHost.PageHost host, string value)
        {
            PageResponse page = host.Run("DataExport.aspx", null);
            Dictionary<string, string> form = page.HiddenFields();
            form[Regex.Match(page.Html, "name=\"([^\"]*)\" [^>]*value=\"" + value + "\"").Groups[1].Value] = value;
            form["BtnSave.x"] = "1";
            form["BtnSave.y"] = "1";
            PageResponse response = host.Run("DataExport.aspx", form);
            Assert.True(response.Error == null, response.Error);
            string file = Regex.Match(response.Html, "logFileName=(Export[^\"]*.csv)\"").Groups[1].Value;
            Assert.Contains("Successfully exported 1/1", File.ReadAllText(Path.Combine(database.Site, "DataExport", file + ".log")));
            return File.ReadAllLines(Path.Combine(database.Site, "DataExport", file));
        }

        [Fact]
        public void AnEmployeeIsExportedWithTheImportColumns()
        {
            string[] csv = Export(database.SignedIn("admin", WtoDatabase.AdminPassword), EmployeeRepository.FindByUserName("admin").Identity.ToString());
            Assert.StartsWith("EntryNo,FirstName,LastName,UserName,Password,E-mail,Supervisor,EmployeeType,DateHired,PermissionType,", csv[0]);
            Assert.Equal("admin", csv[1].Split(',')[3]);
            Assert.Equal(2, csv.Length);
        }

        [Fact]
        public void ACategoryIsExportedWithTheGroupsTheUserMayView()
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 8);
            ImportPageTests.Import(database, "CategoryImport.aspx", "EntryNo,Category,Description,CategoryEnabled,Group1,GroupDescription1,GroupEnabled1,Employees1,ShareTimeOffInfoIn1,ShareTimeOffInfoAcross1,ShareTimeOffToGroups1\n1,Exp " + id + ",Exported,Y,Crew " + id + ",Crew,Y,admin,N,N,\n");
            PageHost.PageHost host = database.SignedIn("admin", WtoDatabase.AdminPassword);
            Dictionary<string, string> list = host.Run("GroupSetList.aspx", null).HiddenFields();
            list["BtnExport.x"] = "1";
            list["BtnExport.y"] = "1";
            Assert.Equal("/DataExport.aspx", host.Run("GroupSetList.aspx", list).Location);
            string[] csv = Export(host, GroupSetRepository.FindByName("Exp " + id).Identity.ToString());
            Assert.Equal("1,Exp " + id + ",Exported,yes,Crew " + id + ",Crew,yes,admin,no,no,", csv[1]);
        }
    }
}
