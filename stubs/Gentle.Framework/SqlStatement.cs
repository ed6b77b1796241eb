// Stand-in for Gentle.NET (can't be had here), written from this project's calls: hand-written SQL and its results.
using System;
using System.Collections;
using System.Data;
using Gentle.Common;

namespace Gentle.Framework
{
    public enum StatementType
    {
        Unknown,
        Select,
        Insert,
        Update,
        Delete
    }

    /// <summary>Criteria: names (of properties or columns) and the values they must have.</summary>
    public class Key : Hashtable
    {
        public Key(bool isPropertyKeys)
        {
            IsPropertyKeys = isPropertyKeys;
        }

        public bool IsPropertyKeys { get; private set; }

        public void Add(string name, object value)
        {
            base.Add(name, value);
        }
    }

    /// <summary>The rows that a select returned, or the count of rows that another statement changed.</summary>
    public class SqlResult
    {
        internal SqlResult(DataTable rows, int rowsAffected)
        {
            Rows = rows;
            RowsAffected = rowsAffected;
        }

        internal DataTable Rows { get; private set; }
        public int RowsAffected { get; private set; }
    }

    /// <summary>A statement on a command whose parameters may be added after the statement is made.</summary>
    public class SqlStatement
    {
        private readonly StatementType statementType;
        private readonly IDbCommand command;

        public SqlStatement(StatementType statementType, IDbCommand command, string sql)
        {
            this.statementType = statementType;
            this.command = command;
            command.CommandText = sql;
        }

        public SqlResult Execute()
        {
            bool ownConnection = command.Connection == null;
            if (ownConnection)
                command.Connection = Broker.Provider.GetConnection();
            try
            {
                if (statementType != StatementType.Select)
                    return new SqlResult(null, command.ExecuteNonQuery());
                DataTable rows = new DataTable();
                using (IDataReader reader = command.ExecuteReader())
                    rows.Load(reader);
                return new SqlResult(rows, rows.Rows.Count);
            }
            catch (Exception e)
            {
                if (e is GentleException) throw;
                throw new GentleException(e.Message + " (" + command.CommandText + ")", e);
            }
            finally
            {
                if (ownConnection)
                {
                    command.Connection.Dispose();
                    command.Connection = null;
                }
            }
        }
    }

    /// <summary>Makes objects of a mapped class from the rows of a select.</summary>
    public static class ObjectFactory
    {
        public static IList GetCollection(Type type, SqlResult result)
        {
            ObjectMap map = ObjectMap.For(type);
            ArrayList list = new ArrayList();
            foreach (DataRow row in result.Rows.Rows)
            {
                object instance = Activator.CreateInstance(type, true);
                foreach (DataColumn column in result.Rows.Columns)
                    if (map.Columns.ContainsKey(column.ColumnName))
                        map.SetValue(instance, column.ColumnName, row[column]);
                Persistent persistent = instance as Persistent;
                if (persistent != null)
                    persistent.IsPersisted = true;
                list.Add(instance);
            }
            return list;
        }
    }

    /// <summary>Base of the classes whose objects are stored: knows whether the object is in the database.</summary>
    [Serializable]
    public abstract class Persistent
    {
        public bool IsPersisted { get; set; }
    }
}

namespace Gentle.Common
{
    public class GentleException : Exception
    {
        public GentleException(string message) : base(message, new Exception(message)) { }
        public GentleException(string message, Exception inner) : base(message, inner) { }
    }
}
