using System;
using System.Data;
using System.Text;
using System.Collections;
using System.IO;
using Belveren.WTO.Util;

namespace Belveren.WTO.DataExport
{
	
	/// <summary>
	/// Tables[0] is the parent. Every other table is a child joined on FKId = PKId. Each parent
	/// becomes one CSV line with its child rows laid out side by side, padded to the widest parent.
	/// </summary>
	public abstract class DataCollection
	{
		#region Fields
		protected const string ENABLED = "yes";
		protected const string DISABLED = "no";
		protected const string CSV_DELIMITER = ",";
		protected const string DATE_FORMAT = "MM/dd/yyyy";
		protected const string DATA_DELIMITER = "/";
		/// <summary>
		/// The double quote used to wrap fields that contain a comma.
		/// </summary>
		protected const char COMMA_SEPERATOR = '"';
		protected const string LOG_SUCCESSFUL = "Export Success: ";
		protected const string LOG_SUCCESSFUL_MSG = "\"{0}\" exported successfully. ";
		protected const string LOG_FAILURE = "Export Failure: ";
		protected const string LOG_FAILURE_MSG = "\"{0}\" export failed. ";
		protected const string LOG_SUMMARY = "Successfully exported {0}/{1} {2}. ";
		protected const string LOG_SUMMARY_NO_EXPORT = "No {0} exported. ";

		protected DataSet exportDataSet = null;
		protected ArrayList tableOrder = null;
		protected string csvFileName = "Export.csv";
		protected string exportLogFileName = String.Empty;
		/// <summary>
		/// Filled by GenerateCSVHeader with one entry per child table in table order, then read by
		/// GenerateCSVContent at tableCount - 1.
		/// </summary>
		protected ArrayList maxRecordInTables = null;
		protected int sequenceNumber = 0;
		StringBuilder  csvFileContent = null;
		internal Hashtable sortTexts = null;
		internal Hashtable columnsTobeRemoved = null;
		CSVRowInserted _csvRowInserted_ = null;
		bool subscribeEvents = false;

		/// <summary>
		/// An event that other objects can subscribe to and will be notified when a new row is inserted
		/// </summary>
		public event CSVRowInserted RowInserted
		{
			add
			{
				_csvRowInserted_ += value;
			}
			remove
			{
				_csvRowInserted_ -= value;
			}
		} 

		bool webAccess = false;
		string employeeId = String.Empty;
		string userId = String.Empty;
		bool includeCostPerHour = false;
		bool windowsAuth = false;


		protected DataLog exportLog = null;
		protected string keyDataColumnName = string.Empty;
		protected string exportType = string.Empty;
		protected string exportFileName = string.Empty;
		#endregion

		#region Constructor
		public DataCollection()
		{
			exportDataSet = new DataSet();
			maxRecordInTables = new ArrayList();
			sortTexts = new Hashtable();
			columnsTobeRemoved = new Hashtable();
			exportLog = new DataLog();
		}
		#endregion
		#region Public methods
		public abstract DataLog Export();

		public abstract DataLog Export(ArrayList exportItemList);

		public bool SubscribeEvents
		{
			set { subscribeEvents = value;}
			get {return subscribeEvents;}
		}

		public string EmployeeId
		{
			set{employeeId = value;}
			get{return employeeId;}
		}

		public string UserId
		{
			set { userId = value;}
			get {return userId;}
		}

		public bool WindowsAuthenticationEnabled
		{
			set {windowsAuth = true;}
			get {return windowsAuth;}
		}


		public bool WebAccess
		{
			set{webAccess = value;}
			get{return webAccess;}
		}

		public bool IncludeCostPerHour
		{
			set {includeCostPerHour = value;}
			get {return includeCostPerHour;}
		}
		public string ExportFileName
		{
			set {exportFileName = value;}
			get{return exportFileName;}
		}
		#endregion
		#region Internal methods
		
		internal void WriteCSVFile()
		{
			// The header must run before the content: it removes columns and fills
			// maxRecordInTables, and the content relies on both.
			csvFileContent = new StringBuilder();
			
			// 1. Generates the CSV header
			GenerateCSVHeader();
			// 2. Generates the CSV content
			GenerateCSVContent();
			// 3. Write to a file
			WriteToFile();
			// 4. Writes the log file
			WriteLogToFile();
		
		}
		#endregion
		#region Private methods

		private void WriteToFile()
		{
		
			// StreamWriter replaces any existing file. WriteLine adds a final newline after the
			// last record.
			using (TextWriter tw = new StreamWriter(CSVFileName))
			{
				tw.WriteLine(csvFileContent.ToString());
				tw.Close(); 
			}
		
		}

		private void WriteLogToFile()
		{
			exportLog.WriteLogToFile(ExportFileName);
		}

		private void RemoveUnwantedColumns(DataTable childTable)
		{
			// Columns are matched by substring of the listed text. For example, "Name" is removed
			// when the list holds "GroupName".
			if (columnsTobeRemoved[childTable.TableName] != null)
			{
				string columnList = columnsTobeRemoved[childTable.TableName].ToString();
				
				// 1. Iterate thru and create a list of columns to removed
				ArrayList columnNames = new ArrayList();
				// Names are collected first because removing from Columns while enumerating it
				// throws.
				foreach (DataColumn column in childTable.Columns)
				{
					if (columnList.IndexOf(column.ColumnName) >= 0)
					{
						columnNames.Add(column.ColumnName);
					}
				}
				// 2. Iterate thru the columns Name list and remove from the datatable
				if (columnNames.Count > 0)
				{
					foreach (string columnName in columnNames)
					{
						childTable.Columns.Remove(columnName);
					}
				}
			}
		}
		
		
		private void GenerateCSVContent()
		{
			StringBuilder csvRecords = new StringBuilder();
			int maxColumns = 0;
			string childKey = String.Empty;
			int insertedRecords = 0;

			foreach (DataRow dr in exportDataSet.Tables[0].Rows)
			{
				childKey = dr[keyDataColumnName].ToString();

				csvRecords.Append(Environment.NewLine);
				try
				{
			
				// Iterate thru the parent table first
				for (int count = 1; count < dr.ItemArray.Length; count++)
				{
					// Append CSV DELIMITER
					if (count != 1)
					{
						csvRecords.Append(CSV_DELIMITER);
					}

					// Column 0 is skipped by position while the header skips PKId by name, so PKId
					// must be the parent's first column.
					csvRecords.Append(
						ReturnCSVFormatedString(dr[count].ToString()));
				}
				// Iterate thru the child table
				for (int tableCount = 1; tableCount < exportDataSet.Tables.Count; tableCount++ )
				{
					if (exportDataSet.Tables[tableCount].Rows.Count > 0)
					{
						DataRow[]  datarows = exportDataSet.Tables[tableCount].Select("FKId = '" + dr["PKId"].ToString() + "'");
						// Child column count less FKId, used for padding.
						maxColumns = exportDataSet.Tables[tableCount].Columns.Count - 1;

						// Iterate thru the rows
						foreach (DataRow datarow in datarows)
						{
							for (int columnCount = 1; columnCount < datarow.ItemArray.Length; columnCount++)
							{
								// Add CSV Delimiter
								string value = datarow[columnCount].ToString();
								if (datarow.Table.Columns[columnCount].DataType == typeof(DateTime))
								{
									value = Convert.ToDateTime(datarow[columnCount]).ToString(DATE_FORMAT);
								}

									// Every child value is preceded by a comma because it follows
									// the parent's values.
									csvRecords.Append(CSV_DELIMITER);
								
								csvRecords.Append(ReturnCSVFormatedString(value));
							}
						}
						// Fills missing child slots with commas. With a maximum of 3 rows, 1
						// actual row and 3 data columns, this is (3-1)*3 = 6 commas.
						csvRecords.Append(GetStuffedBlankColumns(datarows.Length, (int)maxRecordInTables[tableCount - 1], maxColumns));
					}
				}
				insertedRecords++;
				exportLog.AppendLog(childKey, LOG_SUCCESSFUL);
				exportLog.AppendLog(childKey, String.Format(LOG_SUCCESSFUL_MSG, childKey));
				} 
				catch
				{
										// Text already appended for this row remains, and it is
										// not counted as inserted.
										exportLog.AppendLog(childKey, LOG_FAILURE);
					exportLog.AppendLog(childKey, String.Format(LOG_FAILURE_MSG, childKey));
				}

				if (SubscribeEvents)
				{
					// When SubscribeEvents is true, at least one handler must be attached, or the
					// null delegate throws.
					_csvRowInserted_();
				}
					
			}
			csvFileContent.Append(csvRecords.ToString());
			// Add Summary Log
			AddLogSummary(insertedRecords);
		}
		
		private void AddLogSummary(int insertedRecords)
		{
			if (insertedRecords > 0)
			{
				// For example, "Successfully exported 3/5 Categories. ".
				exportLog.Summary = String.Format(LOG_SUMMARY, insertedRecords, exportLog.LogCount, exportType);
			}
			else
			{
				exportLog.Summary = String.Format(LOG_SUMMARY_NO_EXPORT, exportType);
			}
		}

		private string GetStuffedBlankColumns(int recordCount, int maxRecordCount, int noOfColumnsInChildTable)
		{
			string stuffedColumns = String.Empty.PadLeft((maxRecordCount - recordCount) * noOfColumnsInChildTable, CSV_DELIMITER.ToCharArray()[0]);
			return stuffedColumns;
		}

		/// <summary>
		/// This method generated the CSV header. First it iterates thru the parent table and the writes the corresponding 
		/// headers. Then it repeates the process for all its children. Headers for children, end with a numeric suffix,
		/// representing the position of that child.
		/// </summary>
		private void GenerateCSVHeader()
		{
			StringBuilder csvHeaders = new StringBuilder();

			// 1. Remove unwanted columns
			RemoveUnwantedColumns(exportDataSet.Tables[0]);

			// 2. Add CSV headers for the parent
			foreach (DataColumn dc in exportDataSet.Tables[0].Columns)
			{
				if (!dc.ColumnName.Equals("PKId"))
				{
					if (csvHeaders.Length > 0)
					{
						csvHeaders.Append(CSV_DELIMITER);
					}
					csvHeaders.Append(dc.ColumnName);
				}
			}

			// 3. Code that adds header for the childrens
			int maxRecordCount = 0;
			for (int tableCount = 1; tableCount < exportDataSet.Tables.Count; tableCount++)
			{
				// Tables with no rows record 0 and write no header, and the content loop skips
				// them too, so the positions stay aligned.
				if (exportDataSet.Tables[tableCount].Rows.Count > 0)
				{
					

					// A. Looks for Sort text and applies if exists
					if (sortTexts.ContainsKey(exportDataSet.Tables[tableCount].TableName))
					{
						string sortText = String.Empty;
						sortText =  sortTexts[exportDataSet.Tables[tableCount].TableName].ToString();
						// Sets the sort on the DefaultView only.
						exportDataSet.Tables[tableCount].DefaultView.Sort = sortText;
					}

					// B. Remove unwanted columns
					RemoveUnwantedColumns(exportDataSet.Tables[tableCount]);

					// C. Determine Max number of rows for each table. Needed to generate complete records if a child entry does not exist
					maxRecordCount =  GetMaxRecordCount(exportDataSet.Tables[tableCount]);
					maxRecordInTables.Add(maxRecordCount);

					// Headers repeat per slot with a 1-based suffix, e.g. Group1,
					// GroupDescription1, then Group2.
					for (int rowCount = 1; rowCount <= maxRecordCount; rowCount++)
					{
						foreach (DataColumn dc in exportDataSet.Tables[tableCount].Columns)
						{
							if (!dc.ColumnName.Equals("FKId"))
							{
								csvHeaders.Append(CSV_DELIMITER);
								csvHeaders.Append(dc.ColumnName + rowCount);
							}
						}
					}
				}
				else
				{
					maxRecordCount = 0;
					maxRecordInTables.Add(maxRecordCount);
				}
			}
			csvFileContent.Append(csvHeaders.ToString());
		}


		protected string ReturnCSVFormatedString(string inputString)
		{
			StringBuilder sb = new StringBuilder();
			// Only values containing a comma are quoted, with inner quotes doubled: a,"b becomes
			// "a,""b".
			if (inputString.IndexOf(CSV_DELIMITER) >= 0)
			{
				sb.Append(COMMA_SEPERATOR);
				sb.Append(inputString.Replace(COMMA_SEPERATOR.ToString(), COMMA_SEPERATOR.ToString() + COMMA_SEPERATOR.ToString()));
				sb.Append(COMMA_SEPERATOR);
			}	
			else
			{
				sb.Append(inputString);
			}
			return sb.ToString();
		}

		/// <summary>
		/// This method determines the maximum number of records associated for a table. This value will be
		/// shared among all parent entries of that table, and will help to generate complete CSV records.
		/// </summary>
		/// <param name="exportTable"></param>
		/// <returns></returns>
		private int GetMaxRecordCount(DataTable exportTable)
		{
			Hashtable hashRecordCounts = new Hashtable();
			string fkId; int currentRecordCount;
			// Starts at 1, so any table with rows gets at least one slot. Rows are counted per
			// FKId.
			int maxRecords = 1;

			foreach (DataRow row in exportTable.Rows)
			{
				fkId = row["FKId"].ToString();
				if (hashRecordCounts[fkId] == null)
				{
					hashRecordCounts.Add(fkId, 1);
				}
				else
				{
					currentRecordCount = (int)hashRecordCounts[fkId];
					hashRecordCounts[fkId] = ++currentRecordCount;
					if (currentRecordCount > maxRecords)
					{
						maxRecords = currentRecordCount;
					}
				}
			}
			return maxRecords;

		}
				#endregion

		#region Protected methods

		public string CSVFileName
		{
			set {csvFileName = value;}
			get { return csvFileName;}
		}
		#endregion
		
		#region Datatable creation helper methods
		protected void CreateTableStructure(ArrayList tableColumns, DataTable table)
		{
			CreateTableStructure(tableColumns, table, false);
		}
		protected void CreateTableStructure(ArrayList tableColumns, DataTable table, bool hasPrimaryKey)
		{
			foreach (string columnName in tableColumns)
			{
				// Every column is typed as string.
				table.Columns.Add(columnName, typeof(String));
			}

			if (hasPrimaryKey)
			{
				// Requires a column named PKId in tableColumns.
				table.PrimaryKey = new DataColumn[]{ table.Columns["PKId"] };
			}
		}

		#endregion
	}

}
