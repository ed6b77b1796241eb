/*
 * Loads a CSV file from under the application base directory into a DataTable whose columns are
 * all strings. The one-argument ConnectCSV splits the path into folder and file name, probes the
 * file through the ODBC text driver in ValidateFile, then passes both names to the two-argument
 * overload. That overload reads the header line, checks it with ValidateImportData, creates one
 * column per header value and adds one row per later line. GetValues splits each line on commas
 * that fall outside double quotes. Any failure reaches the caller as a plain Exception carrying
 * only the original message.
 */
using System;
using System.Data;
using System.Data.Odbc;
using System.IO;
using System.Text.RegularExpressions;
using Belveren.Platform.Util;

namespace Belveren.Helper.WTODataGenerator
{
	public class CSVReader
	{
		/// <summary>
		/// Connect to read CSV file
		/// </summary>
		/// <param name="file"></param>
		/// <returns>CSV Rows</returns>
        public static DataTable ConnectCSV(string file, out ValidationResult result)
		{
			//spilt folder name and file name
			string[] path = file.Split(Path.DirectorySeparatorChar);
			string folderName = String.Empty;
			string fileName  = String.Empty;
			// Only the first two parts are used: "a\b\c.csv" gives folder "a" and file "b".
			if(path.Length  > 1) {
			 folderName = path[0];
			 fileName = path[1];
			 }
			else
				fileName = path[0];

			//ValidateFile - checks that the file can be read through the text driver
			ValidateFile(fileName);

			// The overload sets result.
			return	ConnectCSV(folderName, fileName, out result); 
		}

        public static DataTable ConnectCSV(string folderName, string fileName, out ValidationResult result)
        {
            using (DataTable dataTable = new DataTable())
            {
                string csvData;
                string[] arrayValue;
                try
                {
                    // With an empty folder name the path becomes the base directory, then "/",
                    // then the file name.
                    using (TextReader textRead = new StreamReader(AppDomain.CurrentDomain.BaseDirectory + folderName + "/" + fileName))
                    {
                    csvData = textRead.ReadLine();
                    arrayValue = GetValues(csvData);

                    // Columns are still created when the header is invalid, but the method then
                    // returns null instead of the table.
                    result = ValidateImportData.ValidateColumnName(arrayValue);
                     
                    foreach (string value in arrayValue)
                    {
                        // Header names are trimmed, and a duplicate name makes Columns.Add throw.
                        dataTable.Columns.Add(value.Trim(), typeof(string));
                    }
                    if (result.IsNotValid)
                    {
                        textRead.Close();                        
                        return null;
                    }                    

                    while ((csvData = textRead.ReadLine()) != null)
                    {
                        arrayValue = GetValues(csvData);
                        // Blank lines and lines made only of empty fields, such as ",,", come back
                        // null and are skipped.
                        if (arrayValue != null)
                        {
                            // A line with more values than there are columns makes Rows.Add throw.
                            dataTable.Rows.Add(arrayValue);
                        }
                    }
                    textRead.Close();                   
                    }
                }
                catch (Exception ex)
                {
                    throw new Exception(ex.Message);
                }
                return dataTable;
            }
        }

        /// <summary>
        /// Read each line of CSV
        /// </summary>
        /// <param name="Line"></param>
        /// <returns>Each line of CSV</returns>
        private static string[] GetValues(string line)
        {

            // The lookahead matches a comma only when an even number of double quotes follows it,
            // so a,"b,c",d splits into a, "b,c" and d.
            Regex r = new Regex(",(?=(?:[^\"]*\"[^\"]*\")*(?![^\"]*\"))");
            //Split Line into string array
            string[] Lines = r.Split(line);
            bool isNull = true;

            for (int i = 0; i < Lines.Length; i++)
            {
                //Check whether line is null else check line with ""
                if (Lines[i].Length > 0)
                {
                    isNull = false;
                    // The quotes are stripped only when they are the first and last characters, so
                    // "\"b,c\"" becomes "b,c".
                    if (Lines[i].Substring(0, 1).Equals("\"") && Lines[i].Substring(Lines[i].Length - 1, 1).Equals("\""))
                    {
                        Lines[i] = Lines[i].Substring(1, Lines[i].Length - 2);
                    }
                }
                // Trimming happens after stripping, so a field written as ` "x" ` keeps its quotes
                // and becomes "\"x\"".
                Lines[i] = Lines[i].Trim();
            }
            //if line is null then array value will be null, to prevent from error
            if (isNull)
            {
                // A null result tells the caller the whole line was empty.
                Lines = null;
            }
            return Lines;
        }


		/// <summary>
		/// Validate File
		/// </summary>
		/// <param Name="fileName:">FileName</param>
		private static void ValidateFile(string fileName)
		{
			try
			{
				// A "]" would end the bracketed table name in the query built below.
				if (fileName != null && fileName.Contains("]"))
					throw new ArgumentException("Invalid file name.");
				// Dbq points the driver at the DataImport folder under the base directory, so the
				// probe reads the file from that folder.
				string path = "Driver={Microsoft Text Driver (*.txt; *.csv)};Dbq=" + AppDomain.CurrentDomain.BaseDirectory + Path.DirectorySeparatorChar + "DataImport";
				OdbcConnection connection = new OdbcConnection(path);
				connection.Open();
				string tableName = "select * from [" + fileName + "]";
				OdbcDataAdapter adapter = new OdbcDataAdapter(tableName, connection);
				DataSet dataset = new DataSet();
				// Filling makes the driver parse the whole file; the data is thrown away, and the
				// only outcome is success or an exception.
				adapter.Fill(dataset);
				connection.Close();
			}
			catch (Exception ex)
			{
				throw new Exception(ex.Message);
			}
		}
    }    
}
