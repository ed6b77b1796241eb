using System;
using System.Data;
using System.Reflection;
using System.Collections;
using log4net;
using Belveren.WTO.Util;

namespace Belveren.WTO.Util
{
	/// <summary>
	/// DTO to Datatable Converter
	/// </summary>
	public class DTOToDataTableConverter
	{
		/// <summary>
		/// Set by the four-argument overload and written into every later row that this instance
		/// populates.
		/// </summary>
		private Hashtable extraColumns = new Hashtable();
        private static readonly ILog log = LogManager.GetLogger(typeof(DTOToDataTableConverter));
		public DTOToDataTableConverter(){}

		/// <summary>
		/// Maps the DTO properties to Datatable contents.
		/// </summary>
		/// <param name="sourceObj"></param>
		/// <param name="datatable"></param>
		/// <param name="requiredColumns"></param>
		/// <returns></returns>
		public DataTable SourceToTargetMap(object sourceObj,DataTable datatable,ArrayList requiredColumns)
		{
			Type dtoType = sourceObj.GetType();
			//-------Add Columns--------
			if(requiredColumns.Count != datatable.Columns.Count)
				DefineSchemaOfDataTableFromDTO(datatable,sourceObj,requiredColumns);

			// The schema is defined only when the column count differs. With 3 required names and
			// 3 existing columns, the schema is reused and only a row is appended.
			PopulateDataIntoDataTable(datatable,sourceObj);
			return datatable;
		}

        /// <summary>
        /// Each name becomes a string column. A name that is already present throws
        /// DuplicateNameException.
        /// </summary>
        public DataTable SetColumnNames(DataTable dataTable, System.Collections.ArrayList columnNameList)
        {
            foreach (string columnName in columnNameList)
                dataTable.Columns.Add(new DataColumn(columnName));
             return dataTable;
        }
        /// <summary>
        /// Adds exactly one row. Every item's ColumnName must already be a column of the table.
        /// </summary>
        public DataTable SourceToTargetMap(DataTable dataTable, ArrayList displayColumns)
        {
            DataRow dr = dataTable.NewRow();
            foreach (ReportDisplayItems item in displayColumns)
                dr[item.ColumnName] = item.ColumnValue;
            dataTable.Rows.Add(dr);

            return dataTable;
        }
		/// <summary>
		/// Maps the DTO properties to Datatable contents. Creates additional columns if
		/// additional data is passed in the hashtable.
		/// </summary>
		/// <param name="sourceObj"></param>
		/// <param name="datatable"></param>
		/// <param name="requiredColumns"></param>
		/// <param name="additionalColumns"></param>
		/// <returns></returns>
		public DataTable SourceToTargetMap(object sourceObj,DataTable datatable,ArrayList requiredColumns, Hashtable additionalColumns)
		{
			Type dtoType = sourceObj.GetType();
			extraColumns = additionalColumns;
			//-------Add Columns--------
			if(requiredColumns.Count+extraColumns.Count != datatable.Columns.Count)
			{
				// For example, 2 required names plus 1 extra value means 3 columns are expected;
				// any other count rebuilds the schema.
				DefineSchemaOfDataTableFromDTO(datatable,sourceObj,requiredColumns);
				CreateExtraColumns(datatable);
			}		
			PopulateDataIntoDataTable(datatable,sourceObj);

			return datatable;
		}

		/// <summary>
		/// Creates the columns in the DataTable depending on the DTO properties.
		/// </summary>
		/// <param name="datatable"></param>
		/// <param name="dto"></param>
		private void DefineSchemaOfDataTableFromDTO(DataTable datatable,object dto,ArrayList requiredColumns)
		{
			Type dtoType = dto.GetType();
			// Columns follow the DTO's property order, not the order of requiredColumns. Names are
			// matched case-insensitively, and names that match no property get no column.
			foreach(PropertyInfo propInfo in dtoType.GetProperties())
			{
				foreach(string str in requiredColumns)
					if(propInfo.Name.ToLower() == str.ToLower())
					{
						log.Debug(propInfo.Name);
						DataColumn aColumn = new DataColumn(propInfo.Name);
						
						datatable.Columns.Add(aColumn);
					}
			}
		}

		/// <summary>
		/// Populates the data into the structured DataTable
		/// </summary>
		/// <param name="datatable"></param>
		/// <param name="dto"></param>
		private void PopulateDataIntoDataTable(DataTable datatable,object dto)
		{
			Type dtoType = dto.GetType();
			
			PropertyInfo propInfo;
			DataRow dr = datatable.NewRow();
			object val;
			foreach(DataColumn dc in datatable.Columns)
			{
				// Columns were named after the properties themselves, so this case-sensitive
				// lookup finds them. Extra columns find no property and are skipped here.
				propInfo = dtoType.GetProperty(dc.ColumnName);
				if( propInfo != null)
				{
					val = propInfo.GetValue(dto,null);
					dr[propInfo.Name] = val;
				}
			}
			// Extra values are written after the properties, so a key equal to a property column
			// overwrites that value.
			IDictionaryEnumerator re = extraColumns.GetEnumerator();
			while (re.MoveNext())
				dr[re.Key.ToString()] = re.Value;
			datatable.Rows.Add(dr);
		}

		private void CreateExtraColumns(DataTable datatable)
		{
			DataColumn column;
			IDictionaryEnumerator en = extraColumns.GetEnumerator();
			while(en.MoveNext())
			{
				column = new DataColumn(en.Key.ToString());
				datatable.Columns.Add(column);
			}
		}

	}
}
