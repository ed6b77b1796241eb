/*
 * Checks the helper that collects refused import rows. Rows added from a DataTable are written
 * with the table's column names as a header, separated by commas, lines joined by CRLF with no
 * trailing newline, into a caller-named file in the application base directory. No file is written
 * when no row was added.
 */
using System;
using System.Data;
using System.IO;
using Belveren.Helper.WTODataGenerator;
using Xunit;

namespace Belveren.Tests
{
    // The import writes the rows it refuses to a CSV file beside the application.
    public class CsvCreatorTests
    {
        [Fact]
        public void InvalidRowsAreWrittenWithTheirHeader()
        {
            DataTable table = new DataTable();
            table.Columns.Add("Name");
            table.Columns.Add("Date");
            string fileName = "invalid-" + Guid.NewGuid().ToString("N") + ".csv";
            CSVCreator creator = new CSVCreator(fileName);
            // Rows.Add returns the new DataRow, and that row is what the creator collects.
            creator.AddRow(table.Rows.Add("New Year", "01/01/2027"));
            creator.AddRow(table.Rows.Add("Bad row", "not a date"));

            creator.CreateCSV();

            // The file lands in the application base directory, not in the working directory.
            string path = AppDomain.CurrentDomain.BaseDirectory + fileName;
            Assert.Equal("Name,Date\r\nNew Year,01/01/2027\r\nBad row,not a date", File.ReadAllText(path));
            File.Delete(path);
        }

        [Fact]
        public void NoFileIsWrittenWithoutRows()
        {
            string fileName = "empty-" + Guid.NewGuid().ToString("N") + ".csv";
            new CSVCreator(fileName).CreateCSV();
            Assert.False(File.Exists(AppDomain.CurrentDomain.BaseDirectory + fileName));
        }
    }
}
