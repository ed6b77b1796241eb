// Stand-in for Gentle.NET (can't be had here), written from this project's calls: how a class maps to its table.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Gentle.Common;

namespace Gentle.Framework
{
    /// <summary>The table of a mapped class and its columns, read from the mapping attributes.</summary>
    public class ObjectMap
    {
        private static readonly Hashtable maps = Hashtable.Synchronized(new Hashtable());
        private readonly Dictionary<string, PropertyInfo> columns = new Dictionary<string, PropertyInfo>(StringComparer.OrdinalIgnoreCase);

        private ObjectMap(Type type)
        {
            TableNameAttribute table = (TableNameAttribute)Attribute.GetCustomAttribute(type, typeof(TableNameAttribute), true);
            TableName = table == null ? null : table.Name;
            // Columns are declared on the class and on its bases, on public and non-public properties.
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (PropertyInfo property in t.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    TableColumnAttribute column = (TableColumnAttribute)Attribute.GetCustomAttribute(property, typeof(TableColumnAttribute), true);
                    if (column != null && !columns.ContainsKey(column.Name))
                        columns.Add(column.Name, property);
                }
            }
        }

        public static ObjectMap For(Type type)
        {
            ObjectMap map = (ObjectMap)maps[type];
            if (map == null)
                maps[type] = map = new ObjectMap(type);
            return map;
        }

        public string TableName { get; private set; }

        /// <summary>Column names and the properties that hold them.</summary>
        public IDictionary<string, PropertyInfo> Columns { get { return columns; } }

        /// <summary>The column of a property name, or the name itself when it is a column name.</summary>
        public string GetColumnName(string propertyOrColumn)
        {
            if (columns.ContainsKey(propertyOrColumn))
                return propertyOrColumn;
            foreach (KeyValuePair<string, PropertyInfo> pair in columns)
                if (pair.Value.Name == propertyOrColumn)
                    return pair.Key;
            throw new GentleException("No column is mapped to '" + propertyOrColumn + "' in " + TableName + ".");
        }

        public object GetValue(object instance, string column)
        {
            object value = columns[column].GetValue(instance, null);
            return value is Enum ? Convert.ToInt32(value) : value;
        }

        public void SetValue(object instance, string column, object value)
        {
            PropertyInfo property = columns[column];
            if (value == null || value is DBNull || !property.CanWrite)
                return;
            Type type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
            if (type.IsEnum)
                value = value is string ? Enum.Parse(type, (string)value) : Enum.ToObject(type, Convert.ToInt32(value));
            else if (!type.IsInstanceOfType(value))
                value = Convert.ChangeType(value, type);
            property.SetValue(instance, value, null);
        }
    }
}
