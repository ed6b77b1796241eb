/*
 * Collects DataRow objects in memory and, when CreateCSV is called, writes them as comma-separated
 * text to a file under the application base directory. The header line comes from the column names
 * of the table that owns the first added row, and each row follows on its own CRLF-separated line.
 * A value that contains a comma is wrapped in double quotes; any other value is written as is.
 * FileName must be set, through the constructor or the property, before CreateCSV runs.
 */
using System;
using System.Text;
using System.IO;
using System.Data;
using System.Collections;
using System.Web;


namespace Belveren.Helper.WTODataGenerator
{
    #region CSVCreator Class
    public class CSVCreator
    {
        #region Private member variables
        private const string CSV_DELIMITER = ",";
        private string fileName;


        /// <summary>
        /// Rows are kept in the order they were added; CreateCSV writes them in that order and
        /// reads the header from element 0.
        /// </summary>
        private ArrayList CSVRows;
        #endregion

        #region Public methods
        public CSVCreator()
        {
            CSVRows = new ArrayList();
        }

        public CSVCreator(string fileName)
            : this()
        {
            this.fileName = fileName;
        }

        public void AddRow(DataRow row)
        {
            CSVRows.Add(row);
        }

        public void CreateCSV()
        {
            // With no rows there is no first row to supply the header, so no file is created and
            // any existing file is left untouched.
            if (CSVRows.Count == 0)
                return;

            StringBuilder CSVFileContent = new StringBuilder();
            bool isFirst = true;
            CreateCVSHeader(CSVFileContent);
            foreach (DataRow row in CSVRows)
            {
                isFirst = true;
                foreach (string value in row.ItemArray)
                {
                    // Each row starts with CRLF, so the header has no trailing break and the file
                    // ends without one; header "A,B" and row ("1","x,y") give "A,B\r\n1,\"x,y\"".
                    if (isFirst) { isFirst = false; CSVFileContent.Append("\r\n"); }
                    else CSVFileContent.Append(CSV_DELIMITER);
                    CSVFileContent.Append(value.IndexOf(',') >= 0 ? "\"" + value + "\"" : value);
                }
            }
            CreateFile(CSVFileContent.ToString());
        }
        #endregion

        #region Private methods
        private void CreateFile(string CSVFileContent)
        {
            // The base directory and FileName are joined by plain concatenation.
            FileInfo csvFile = new FileInfo(AppDomain.CurrentDomain.BaseDirectory + FileName);
            // CreateText creates the file or overwrites an existing one.
            using (TextWriter Writer = csvFile.CreateText())
            {
                Writer.Write(CSVFileContent);
                Writer.Close();
            }
        }
        #region CreateCVSHeader(...) Method
        private void CreateCVSHeader(StringBuilder csvDataString)
        {

            bool isFirst = true;

            // Every row is written under these column names, even one that belongs to a different
            // table.
            foreach (DataColumn col in ((DataRow)CSVRows[0]).Table.Columns)
            {
                if (isFirst) { isFirst = false; }
                else csvDataString.Append(CSV_DELIMITER);
                csvDataString.Append(col.ColumnName);
            }
        }
        #endregion
        #endregion

        #region Properties

        public string FileName
        {
            get { return fileName; }
            set { this.fileName = value; }
        }

        /// <summary>
        /// Counts rows added so far, whether or not a file has been written.
        /// </summary>
        public int GetRecordCount
        {
            get { return CSVRows.Count; }
        }

        #endregion

    }
    #endregion
}
