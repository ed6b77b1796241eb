/*
 * Exports through DataExport.aspx as a browser would, posting the page's hidden fields, the check
 * box of one employee or category id, and the save button's coordinates. The response links the
 * CSV by name. The test reads that CSV and its .log from the site's DataExport folder, and the log
 * must report one of one exported. The category tests first import categories through
 * ImportPageTests.Import. They then reach the export page with the category list's Export button,
 * which must redirect there, and export on the same host.
 */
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
            // Only the hidden fields are taken, so no other check box is ticked and exactly one
            // item is exported.
            Dictionary<string, string> form = page.HiddenFields();
            // Finds the input whose value attribute equals the id, and posts its name with that
            // value as a ticked box would. The pattern needs the name attribute to come before the
            // value attribute in the tag.
            form[Regex.Match(page.Html, "name=\"([^\"]*)\" [^>]*value=\"" + value + "\"").Groups[1].Value] = value;
            form["BtnSave.x"] = "1";
            form["BtnSave.y"] = "1";
            PageResponse response = host.Run("DataExport.aspx", form);
            Assert.True(response.Error == null, response.Error);
            // The file name comes from the logFileName link; its log sits beside it with .log
            // appended.
            string file = Regex.Match(response.Html, "logFileName=(Export[^\"]*.csv)\"").Groups[1].Value;
            Assert.Contains("Successfully exported 1/1", File.ReadAllText(Path.Combine(database.Site, "DataExport", file + ".log")));
            return File.ReadAllLines(Path.Combine(database.Site, "DataExport", file));
        }

        [Fact]
        public void AnEmployeeIsExportedWithTheImportColumns()
        {
            string[] csv = Export(database.SignedIn("admin", WtoDatabase.AdminPassword), EmployeeRepository.FindByUserName("admin").Identity.ToString());
            Assert.StartsWith("EntryNo,FirstName,LastName,UserName,Password,E-mail,Supervisor,EmployeeType,DateHired,PermissionType,", csv[0]);
            // The fourth column is UserName in the header checked above.
            Assert.Equal("admin", csv[1].Split(',')[3]);
            // A header line plus exactly one data line.
            Assert.Equal(2, csv.Length);
        }

        /// <summary>Exports the category from the category list's Export button, as the admin; returns the lines of the CSV file.</summary>
        private string[] ExportCategory(string name)
        {
            PageHost.PageHost host = database.SignedIn("admin", WtoDatabase.AdminPassword);
            Dictionary<string, string> list = host.Run("GroupSetList.aspx", null).HiddenFields();
            list["BtnExport.x"] = "1";
            list["BtnExport.y"] = "1";
            Assert.Equal("/DataExport.aspx", host.Run("GroupSetList.aspx", list).Location);
            return Export(host, GroupSetRepository.FindByName(name).Identity.ToString());
        }

        [Fact]
        public void ACategoryIsExportedWithTheGroupsTheUserMayView()
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 8);
            ImportPageTests.Import(database, "CategoryImport.aspx", ImportPageTests.CategoryHeader + "\n1,Exp " + id + ",Exported,Y,Crew " + id + ",Crew,Y,admin,N,N,\n");
            // The Y and N of the import come back as yes and no, and the last column, the groups
            // to share with, stays empty.
            Assert.Equal("1,Exp " + id + ",Exported,yes,Crew " + id + ",Crew,yes,admin,no,no,", ExportCategory("Exp " + id)[1]);
        }

        [Fact]
        public void ACategoryThatSharedWithAReplacedGroup_IsExportedWithItsGroup()
        {
            // seen is the row of the category that the second category shares with; this same row
            // is imported twice.
            string id = Guid.NewGuid().ToString("N").Substring(0, 8), seen = "\n1,Seen " + id + ",Seen,Y,Crew " + id + ",Crew,Y,admin,N,N,\n";
            ImportPageTests.Import(database, "CategoryImport.aspx", ImportPageTests.CategoryHeader + seen);
            ImportPageTests.Import(database, "CategoryImport.aspx", ImportPageTests.CategoryHeader + "\n1,Sharing " + id + ",Sharing,Y,Team " + id + ",Team,Y,admin,N,Y,Seen " + id + ">Crew " + id + "\n");
            // updating the category replaces its group, and the share with the old group goes with it
            ImportPageTests.Import(database, "CategoryImport.aspx", ImportPageTests.CategoryHeader + seen);
            // After the update, the Sharing category keeps its own group and its share flag, but
            // its last column, the share target, is empty.
            Assert.Equal("1,Sharing " + id + ",Sharing,yes,Team " + id + ",Team,yes,admin,no,yes,", ExportCategory("Sharing " + id)[1]);
        }
    }
}
