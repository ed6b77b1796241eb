/*
 * Reads a CSV file into a DataTable of string columns for a holiday calendar or category import.
 * ConnectCSV first has ValidateFile open the file through the ODBC text driver, so a file that
 * driver cannot read fails before any parsing. It then reads the header and passes its column
 * names to the validator chosen by importType. Each following line that is not blank is split by
 * GetValues and added as a row. When the header fails validation it returns null and the caller
 * must read the out result; other failures surface as exceptions that carry only a message.
 */
using System;
using System.Data;
using System.Text.RegularExpressions;
using System.IO;
using System.Data.Odbc;

using static Belveren.WTO.Util.Constants;
using Belveren.Platform.Util;
using Belveren.WTO.DataImport.HolidayCalendar;
using Belveren.WTO.DataImport.Categories;

namespace Belveren.WTO.DataImport
{
    public class BaseCSVReader
    {
        /// <summary>
        /// function to connect and read csv file
        /// </summary>
        public static DataTable ConnectCSV(string fileName, ImportType importType, out ValidationResult result)
        {
            // fileName must contain at least one directory separator; with none, LastIndexOf
            // returns -1 and this Substring throws.
            string fileDir = fileName.Substring(0, fileName.LastIndexOf(Path.DirectorySeparatorChar));
            string fileNameonly = fileName.Substring(fileName.LastIndexOf(Path.DirectorySeparatorChar) + 1);

            // Any error from the ODBC open or query propagates from here, before the file is
            // opened for reading.
            ValidateFile(fileDir, fileNameonly);

            using (DataTable dataTableFromCSV = new DataTable())
            {
                try
                {
                    using (TextReader tr = new StreamReader(fileName))
                    {

                    // The first line is the header
                    string header = tr.ReadLine();
                    string[] columnNames = GetValues(header);
                    
                    // The header validator is picked by import type; any type other than
                    // HolidayCalendars goes to the category validator.
                    if(importType == ImportType.HolidayCalendars)
                        result = ValidateHolidayImportData.ValidateColumnName(columnNames);
                    else
                        result = ValidateCategoryImportData.ValidateColumnName(columnNames);

                    // Add the column names
                    foreach (string columnName in columnNames)
                    {
                        // Columns are added before the validity check, but when the header is
                        // invalid the table is not returned.
                        dataTableFromCSV.Columns.Add(columnName.Trim(), typeof(string));
                    }

                    if (result.IsNotValid)
                    {
                        tr.Close();
                        return null;
                    }

                    // Add the rows
                    while ((header = tr.ReadLine()) != null)
                    {
                        // Data lines use the same splitter; lines whose fields are all empty come
                        // back null and are skipped. Rows.Add assigns values by position, so a
                        // line with more fields than the header has columns throws.
                        columnNames = GetValues(header);
                        if (columnNames != null)
                        {
                            dataTableFromCSV.Rows.Add(columnNames);
                        }
                    }

                    // Close the reader
                    tr.Close();
                    }
                }

                catch (System.Exception ex)
                {
                    string Message = string.Empty;
                    // Errors whose message mentions DataTable are replaced by a fixed
                    // invalid-format message; all others are rethrown as a plain Exception with
                    // the same message.
                    if (ex.Message.IndexOf("DataTable") >= 0)
                    {
                        Message = "The selected file is not in a valid CSV format. Select a valid CSV file.";
                        throw new System.Exception(Message);
                    }
                    else
                    {
                        throw new System.Exception(ex.Message);
                    }
                }
                return dataTableFromCSV;
            }
        }

        /// <summary>
        /// Split the contents of the file into rows
        /// </summary>
        private static string[] GetValues(string line)
        {
            // The pattern matches a comma only when the rest of the line holds an even number of
            // double quotes, so commas inside quoted fields do not split. Example: a,"b,c",d
            // splits into a, "b,c" and d, and the outer quotes of "b,c" are then removed.
            Regex r = new Regex(",(?=(?:[^\"]*\"[^\"]*\")*(?![^\"]*\"))");

            string[] result = r.Split(line);

            // A line counts as blank only if every field is zero-length before trimming, so an
            // empty line or ",," yields null.
            bool isBlankLine = true;
            for (int i = 0; i < result.Length; i++)
            {
                if (result[i].Length > 0)
                {
                    isBlankLine = false;
                    if ((result[i].Substring(0, 1).Equals("\"")) && (result[i].Substring(result[i].Length - 1, 1).Equals("\"")))
                    {
                        // Only one outer pair of quotes is stripped; quotes inside the field stay
                        // as they are.
                        result[i] = result[i].Substring(1, result[i].Length - 2);
                    }
                }
                result[i] = result[i].Trim();
            }

            if (isBlankLine)
                result = null;

            return result;
        }
        private static void ValidateFile(string fileDir, string fileName)
        {
            try
            {
                // Dbq names the folder; the text driver treats each file in it as a table, which
                // is why the query selects from the file name.
                String providerString = "Driver={Microsoft Text Driver (*.txt; *.csv)};Dbq=" + fileDir;
                OdbcConnection con = new OdbcConnection(providerString);

                //Open the CSV, then using a SQL command select the contents of the file
                con.Open();

                // Closing brackets are doubled so the file name stays a single bracket-quoted
                // identifier.
                string sSql = "select * from [" + fileName.Replace("]", "]]") + "]";
                OdbcDataAdapter odbcCmd = new OdbcDataAdapter(sSql, con);

                DataSet dsCSV = new DataSet();
                // The filled DataSet is not used afterwards; the call only confirms that the
                // driver can read the whole file.
                odbcCmd.Fill(dsCSV);
                con.Close();
            }

            //connect to CSV file
            catch (System.Exception ex)
            {
                throw new System.Exception(ex.Message);
            }
        }
    }
}
