/*
 * Turns an array of domain objects into a DataTable by reflection. The columns come from the first
 * object's properties, skipping collections and properties whose type's base type name contains
 * "Belveren.", plus a string Id column. Each object then fills one row, with nulls stored as
 * DBNull and Id taken from its Identity.
 */
using System;
using System.Data;
using System.Reflection;
using System.Collections;
using Belveren.Platform.Model;
using System.Collections.Generic;

namespace Belveren.WTO.Util
{
	public class DataTableFromModel
	{
		public DataTableFromModel()
		{
		}

		private static PropertyInfo[] GetModelProperties(DomainObject modelObject)
		{
			ArrayList propertiesList = new ArrayList();
			Type objectType = modelObject.GetType();
			System.Reflection.PropertyInfo []modelProperties = objectType.GetProperties();
			// A string property is kept because its base type is Object. A property whose type
			// derives from a Belveren type is dropped, as is any array or List, since both
			// implement ICollection.
			foreach(PropertyInfo modelProperty in modelProperties)
				if(!typeof(ICollection).IsAssignableFrom(modelProperty.PropertyType) && (modelProperty.PropertyType.BaseType == null || modelProperty.PropertyType.BaseType.ToString().IndexOf("Belveren.") < 0)) 
				    propertiesList.Add(modelProperty);

			return (PropertyInfo[])propertiesList.ToArray(typeof(PropertyInfo));
		}

		public static DataTable CreateDataTableForModel(DomainObject[] modelObjects)
		{
			// Null or empty input returns null rather than an empty table.
			if(modelObjects == null || modelObjects.Length < 1) return null;

			PropertyInfo[] properties = GetModelProperties(modelObjects[0]);
			DataColumn column;
			DataTable dataTable = new DataTable();
			string test = string.Empty;
			foreach(PropertyInfo property in properties)
			{
				test = property.PropertyType.Name;
				column = new DataColumn(property.Name,property.PropertyType);
				dataTable.Columns.Add(column);
			}
			column = new DataColumn("Id",typeof(System.String));
			dataTable.Columns.Add(column);

            foreach (object modelObject in modelObjects)
			{
				DataRow dataRow = dataTable.NewRow();
				// Properties are read from the first object only, so every later element must
				// expose the same properties.
				foreach(PropertyInfo property in properties)
				{
					object obj = property.GetValue(modelObject,null);
					// A DataRow does not take a CLR null, so null becomes DBNull.Value.
					dataRow[property.Name] = (obj==null? System.DBNull.Value:obj);
				}
                dataRow["Id"] = ((DomainObject)modelObject).Identity.ToString();

				dataTable.Rows.Add(dataRow);
			}
			return dataTable;
		}

		public static DataTable CreateDataTableForModel(DomainObject modelObject)
		{
			DomainObject [] modelObjects = {modelObject};
			return CreateDataTableForModel(modelObjects);
		}
	}
}
