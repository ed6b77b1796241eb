/*
 * Collects DataRows and writes them to a CSV file under the application base directory. Rows are
 * queued with AddRow; CreateCSV then writes a header taken from the first queued row's table
 * columns, followed by one line per row, replacing any file already at that path. When no rows are
 * queued, nothing is written.
 */
using System;
using System.Data;
using System.Text;
using System.IO;
using Belveren.Platform.Util;
using System.Collections;


namespace Belveren.WTO.DataImport
{
    public class CSVCreator
    {
        string fileName;
        /// <summary>
        /// Holds DataRow objects only; CreateCSV and CreateCVSHeader cast each entry back to
        /// DataRow.
        /// </summary>
        ArrayList CSVRows;
        private const string CSV_DELIMITER = ",";

        public CSVCreator()
        {
            CSVRows = new ArrayList();
        }

        public CSVCreator(string fileName) : this()
        {
            this.fileName = fileName;
        }

        public void AddRow(DataRow row)
        {
            this.CSVRows.Add(row);
        }

        public void CreateCSV()
        {
            if (this.CSVRows.Count == 0)
                return;

            StringBuilder csvDataString = new StringBuilder();
            bool firstElem = true;
            CreateCVSHeader(csvDataString);

            foreach (DataRow row in CSVRows)
            {
                firstElem = true;
                // The foreach casts each item to string, so a queued row must hold only string
                // values.
                foreach (string rowItem in row.ItemArray)
                {
                    if (firstElem)
                    {
                        firstElem = false;
                        // The line break goes before each row's first value, so the header needs
                        // no trailing break and the file ends without a newline.
                        csvDataString.Append("\r\n");
                    }
                    else
                        csvDataString.Append(CSV_DELIMITER);
                    // A value containing a comma is wrapped in double quotes; every other value is
                    // written as it is.
                    csvDataString.Append(rowItem.IndexOf(',') >= 0 ? "\"" + rowItem + "\"" : rowItem);
                }
            }
            CreateFile(csvDataString.ToString());
        }

        /// <summary>
        /// writes content into CSV file
        /// </summary>
        private void CreateFile(string CSVFileContent)
        {
            // Plain concatenation: FileName is appended to the base directory without adding a
            // separator.
            string path = AppDomain.CurrentDomain.BaseDirectory + this.FileName;
            FileInfo csvFile = new FileInfo(path);

            // CreateText replaces any existing file at this path.
            using (TextWriter tw = csvFile.CreateText())
            {
                tw.Write(CSVFileContent);
                tw.Close();
            }
        }

        private void CreateCVSHeader(StringBuilder csvDataString)
        {
            bool firstElem_ = true;
            // The header comes from the first queued row's table, so all queued rows are expected
            // to share those columns.
            foreach (DataColumn rowItem in ((DataRow)this.CSVRows[0]).Table.Columns)
            {
                if (firstElem_)
                    firstElem_ = false;
                else
                    csvDataString.Append(CSV_DELIMITER);

                csvDataString.Append(rowItem.ColumnName);
            }
        }

        public string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }

        public int GetRecordCount
        {
            get
            {
                return this.CSVRows.Count;
            }
        }
    }
}
