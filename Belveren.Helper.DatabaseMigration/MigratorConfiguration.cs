using System;
using System.IO;
using System.Collections;
using System.Xml;
using System.Text.RegularExpressions;

namespace Belveren.Helper.DatabaseMigration
{
	/// <summary>
	/// Loads and queries the config file
	/// </summary>
	internal class MigratorConfiguration
	{
		private string versionTable;
		private string versionField;
		private string productCodeField;
		private string productCode;
		private Hashtable schemaVersions = new Hashtable();

		/// <summary>
		/// Initialise the MigratorConfiguration with the name of a file
		/// </summary>
		/// <param name="filename"></param>
		public MigratorConfiguration(string filename)
		{
			this.Load(filename);
		}

		/// <summary>
		/// The table that holds information about the schema version
		/// </summary>
		public string SchemaVersionTable
		{
			get { return this.versionTable; }
		}

		/// <summary>
		/// The field that holds the schema version number
		/// </summary>
		public string SchemaVersionField
		{
			get { return this.versionField; }
		}

		/// <summary>
		/// The field that holds the product code
		/// </summary>
		public string ProductCodeField
		{
			get { return this.productCodeField; }
		}

		/// <summary>
		/// The product code for the product being used
		/// </summary>
		public string ProductCode
		{
			get { return this.productCode; }
		}

		private string GetRequiredAttribute(XmlElement element, string attribute)
		{
			// Whitespace-only values count as missing.
			string attr = element.GetAttribute(attribute).Trim();
			if (0 == attr.Length)
			{
				throw new ApplicationException("The required attribute '" + attribute + "' was not not found in the config file.");
			}
			return attr;
		}

		// Loads the config file
		private void Load(string filename)
		{
			// Resolvers are cleared so the document is read without fetching external DTDs or
			// entities.
			XmlTextReader reader = new XmlTextReader(filename);
			reader.XmlResolver = null;
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			doc.Load(reader);
			reader.Close();

			if ("DatabaseMigrator" != doc.DocumentElement.Name)
			{
				throw new ApplicationException("The required tag 'DatabaseMigrator' was not not found in the config file.");
			}

			versionTable = this.GetRequiredAttribute(doc.DocumentElement, "versionTable");
			versionField = this.GetRequiredAttribute(doc.DocumentElement, "versionField");
			productCodeField = this.GetRequiredAttribute(doc.DocumentElement, "productField");
			productCode = this.GetRequiredAttribute(doc.DocumentElement, "product");

			XmlNodeList versionNodeList = doc.DocumentElement.GetElementsByTagName("SchemaVersion");

			// Get the base path of the migrator config file
			// This is done so that creation scripts specified in the config file can be relative to it
			string basePath = string.Empty;
			// basePath keeps the trailing separator, e.g. "C:\cfg\m.config" gives "C:\cfg\". With
			// no separator it stays empty, and relative scripts resolve against the current
			// directory.
			int lastBackSlash = filename.LastIndexOfAny(new char[] { '\\', '/' });
			if (-1 != lastBackSlash)
			{
				basePath = filename.Substring(0, lastBackSlash + 1);
			}

			if (0 == versionNodeList.Count)
			{
				throw new ApplicationException("The required tag 'SchemaVersion' was not not found in the config file.");
			}

			foreach (XmlElement versionElement in versionNodeList)
			{
				// Try to prepend the base path to the creation script (for relative values)
				string creationScript = this.GetRequiredAttribute(versionElement, "creationScript");
				if (!Path.IsPathRooted(creationScript))
					creationScript = basePath + creationScript;

				// Keys are versionMask regexes, and a repeated mask makes Hashtable.Add throw.
				// Scripts are stored as full paths.
				this.schemaVersions.Add(this.GetRequiredAttribute(versionElement, "versionMask"), Path.GetFullPath(creationScript));
			}
		}

		private string GetMatchingVersionKey(string schemaVersion)
		{
			string key = string.Empty;

			foreach (string curKey in this.schemaVersions.Keys)
			{
				// Masks are unanchored, so one matches anywhere in the version string unless it
				// uses ^ and $, and '.' matches any character. Exactly one mask must match; none
				// or several throws.
				Regex regEx = new Regex(curKey);
				Match match = regEx.Match(schemaVersion);
				if (match.Success)
				{
					if (key.Length != 0)
					{
						throw new ApplicationException("Schema version '" + schemaVersion + "' matches multiple records (" + key + " and " + curKey + ")");
					}

					key = curKey;
				}
			}
			if (0 == key.Length)
			{
				throw new ApplicationException("Schema version not supported: " + schemaVersion);
			}

			return key;
		}

		/// <summary>
		/// Gets the full pathname of the creation script for the database for a given schema version
		/// </summary>
		/// <param name="schemaVersion">The schema version</param>
		/// <returns>The full pathname of the SQL creation script</returns>
		public string GetCreationScript(string schemaVersion)
		{
			return this.schemaVersions[this.GetMatchingVersionKey(schemaVersion)] as string;
		}

		/// <summary>
		/// Checks to see if two version strings point to the same schema version
		/// </summary>
		/// <param name="versionString1">The first version</param>
		/// <param name="versionString2">The second version</param>
		/// <returns>True if the schema version are the same</returns>
		public bool AreSameSchemaVersion(string versionString1, string versionString2)
		{
			// Two versions count as the same when they match the same mask, e.g. "2.1.0" and
			// "2.1.5" under "^2\.1\.".
			return this.GetMatchingVersionKey(versionString1).Equals(this.GetMatchingVersionKey(versionString2));
		}
	}
}
