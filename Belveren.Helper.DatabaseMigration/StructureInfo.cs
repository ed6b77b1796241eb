using System.Data;

namespace Belveren.Helper.DatabaseMigration
{
	/// <summary>
	/// Holds info about a field or column in a database
	/// </summary>
	internal struct DatabaseFieldInfo
	{
		/// <summary>
		/// The name of the field in a database
		/// </summary>
		public string	Name;

		/// <summary>
		/// The native DB type of the field
		/// </summary>
		public DbType	DbType;

		/// <summary>
		/// The field length of the field
		/// </summary>
		public long		Length;

		/// <summary>
		/// Informs whether the field is the primary key
		/// </summary>
		public bool		IsPrimaryKey;

		/// <summary>
		/// Indicates if the field is nullable
		/// </summary>
		public bool		IsNullable;
	}

	/// <summary>
	/// Holds info about a foreign key in a database
	/// </summary>
	internal struct ForeignKey
	{
		/// <summary>
		/// The name of the table the foreign key applies to
		/// </summary>
		public string		TableName;

		/// <summary>
		/// The list of fields that the foreign key applies to
		/// </summary>
		public string []	FieldNames;

		/// <summary>
		/// The name of the table the key references
		/// </summary>
		public string		ReferencedTableName;

		/// <summary>
		/// The list of referenced fields in the key'd to table
		/// </summary>
		public string []	ReferencedFieldNames;
	}
}
