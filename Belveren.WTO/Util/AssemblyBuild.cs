using System;
using System.Globalization;
using Belveren.WTO.Util;

[assembly: AssemblyBuildDate("2026-12-10")]
[assembly: AssemblyBuildCodeName("Raptor")]

namespace Belveren.WTO.Util
{
	/// <summary>The day this version of the product was built; the licence compares it with the maintenance agreement.</summary>
	[AttributeUsage(AttributeTargets.Assembly)]
	public sealed class AssemblyBuildDateAttribute : Attribute
	{
		public AssemblyBuildDateAttribute(string buildDate)
		{
			// Only the exact yyyy-MM-dd form parses; any other text throws FormatException when
			// the attribute is read.
			BuildDate = DateTime.ParseExact(buildDate, "yyyy-MM-dd", CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Holds the date with a time of midnight.
		/// </summary>
		public DateTime BuildDate { get; private set; }
	}

	/// <summary>The code name of this version; the installer updates the database to the release of that name.</summary>
	[AttributeUsage(AttributeTargets.Assembly)]
	public sealed class AssemblyBuildCodeNameAttribute : Attribute
	{
		public AssemblyBuildCodeNameAttribute(string codeName)
		{
			CodeName = codeName;
		}

		public string CodeName { get; private set; }
	}
}
