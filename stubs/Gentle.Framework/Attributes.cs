// Stand-in for Gentle.NET (can't be had here), written from this project's calls: the mapping attributes.
using System;

namespace Gentle.Framework
{
    /// <summary>The table that a class is stored in.</summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public sealed class TableNameAttribute : Attribute
    {
        public TableNameAttribute(string name) { Name = name; }
        public string Name { get; private set; }
    }

    /// <summary>The column that a property is stored in.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, Inherited = true)]
    public sealed class TableColumnAttribute : Attribute
    {
        public TableColumnAttribute(string name) : this(name, false) { }
        public TableColumnAttribute(string name, bool notNull) { Name = name; NotNull = notNull; }
        public string Name { get; private set; }
        public bool NotNull { get; private set; }
    }

    /// <summary>A column that refers to a column of another table.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, Inherited = true)]
    public sealed class ForeignKeyAttribute : Attribute
    {
        public ForeignKeyAttribute(string foreignTable, string foreignColumn)
        {
            ForeignTable = foreignTable;
            ForeignColumn = foreignColumn;
        }
        public string ForeignTable { get; private set; }
        public string ForeignColumn { get; private set; }
    }
}
