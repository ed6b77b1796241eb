/*
 * Builds SELECT, UPDATE, INSERT and DELETE text from the table and columns in Gentle's ObjectMap
 * for a type, runs it through Gentle's SqlStatement, and binds every value as a numbered
 * parameter. Where turns each key entry into an equality or IS NULL test and joins them with AND;
 * a null or empty key adds no WHERE at all. ProviderFactory hands out one shared instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Belveren.Platform.Model;
using Gentle.Framework;
using StatementType = Gentle.Framework.StatementType;

namespace Belveren.Platform.Persistence
{
    /// <summary>
    /// Stores and finds domain objects through Gentle, by the table and columns that their attributes name.
    /// Criteria are Gentle keys whose names are property or column names. Work joins the open Transaction.
    /// </summary>
    public class DataProvider
    {
        public object CreateSearchCriteria(Type type, string propertyName, object value)
        {
            Key key = new Key(true);
            // Where turns each name/value pair into one test, and a null value becomes IS NULL.
            key.Add(propertyName, value);
            return key;
        }

        public IList RetrieveList(Type type)
        {
            return RetrieveList(type, null);
        }

        public IList RetrieveList(Type type, object criteria)
        {
            ObjectMap map = ObjectMap.For(type);
            IDbCommand command = Broker.Provider.GetCommand();
            string sql = "SELECT * FROM " + map.TableName + Where(map, (Key)criteria, command);
            return ObjectFactory.GetCollection(type, new SqlStatement(StatementType.Select, command, sql).Execute());
        }

        /// <summary>The first object that matches, or null.</summary>
        public object RetrieveInstance(Type type, object criteria)
        {
            IList list = RetrieveList(type, criteria);
            // There is no ORDER BY, so when several rows match, the database decides which one
            // comes first.
            return list.Count == 0 ? null : list[0];
        }

        /// <summary>Updates the object's row, or inserts it where there is none.</summary>
        public void Persist(DomainObject obj)
        {
            ObjectMap map = ObjectMap.For(obj.GetType());
            List<string> columns = new List<string>(map.Columns.Keys);
            // id is left out of the SET list because it is the WHERE key.
            columns.Remove("id");

            IDbCommand update = Broker.Provider.GetCommand();
            StringBuilder sets = new StringBuilder();
            foreach (string column in columns)
                sets.Append(sets.Length == 0 ? "" : ", ").Append(column).Append(" = ").Append(Parameter(update, map.GetValue(obj, column)));
            string sql = "UPDATE " + map.TableName + " SET " + sets + " WHERE id = " + Parameter(update, obj.IdString);
            // With no column but id the SET list would be empty, so the UPDATE is skipped and the
            // row is inserted. Otherwise, an update that touched no row means the row does not
            // exist yet.
            if (columns.Count == 0 || new SqlStatement(StatementType.Update, update, sql).Execute().RowsAffected == 0)
            {
                // id goes back in first, and the new command restarts parameter numbering at p0
                // for the INSERT.
                columns.Insert(0, "id");
                IDbCommand insert = Broker.Provider.GetCommand();
                StringBuilder values = new StringBuilder();
                foreach (string column in columns)
                    values.Append(values.Length == 0 ? "" : ", ").Append(Parameter(insert, map.GetValue(obj, column)));
                sql = "INSERT INTO " + map.TableName + " (" + string.Join(", ", columns.ToArray()) + ") VALUES (" + values + ")";
                new SqlStatement(StatementType.Insert, insert, sql).Execute();
            }
            obj.IsPersisted = true;
        }

        public void Remove(Type type, object criteria)
        {
            ObjectMap map = ObjectMap.For(type);
            IDbCommand command = Broker.Provider.GetCommand();
            // Null or empty criteria delete every row of the table.
            string sql = "DELETE FROM " + map.TableName + Where(map, (Key)criteria, command);
            new SqlStatement(StatementType.Delete, command, sql).Execute();
        }

        private static string Where(ObjectMap map, Key criteria, IDbCommand command)
        {
            if (criteria == null || criteria.Count == 0)
                return "";
            StringBuilder where = new StringBuilder();
            foreach (DictionaryEntry entry in criteria)
            {
                string column = map.GetColumnName((string)entry.Key);
                object value = entry.Value is Enum ? Convert.ToInt32(entry.Value) : entry.Value;
                where.Append(where.Length == 0 ? " WHERE " : " AND ");
                where.Append(value == null ? column + " IS NULL" : column + " = " + Parameter(command, value));
            }
            return where.ToString();
        }

        private static string Parameter(IDbCommand command, object value)
        {
            GentleSqlFactory factory = Broker.Provider.GetSqlFactory();
            IDbDataParameter parameter = command.CreateParameter();
            // The count is taken before the parameter is added, so each name is unique on the
            // command: p0, p1 and so on.
            parameter.ParameterName = factory.GetParameterPrefix() + "p" + command.Parameters.Count + factory.GetParameterSuffix();
            // A null value is bound as DBNull. Only strings get an explicit DbType; other types
            // are left to the provider.
            parameter.Value = value ?? DBNull.Value;
            if (value is string) parameter.DbType = DbType.String;
            command.Parameters.Add(parameter);
            return parameter.ParameterName;
        }
    }

    public static class ProviderFactory
    {
        private static readonly DataProvider provider = new DataProvider();

        public static DataProvider GetCurrentProvider()
        {
            return provider;
        }
    }
}
