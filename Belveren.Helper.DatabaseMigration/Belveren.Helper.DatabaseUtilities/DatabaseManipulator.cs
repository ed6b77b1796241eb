using System;
using System.Collections;
using System.Data;
using System.Reflection;
using Belveren.Helper.DatabaseMigration;
using Belveren.Helper.DatabaseScript;
using ProgressHandler = Belveren.Helper.DatabaseScript.ProgressHandler;

namespace Belveren.Helper.DatabaseUtilities
{
	/// <summary>
	/// Brings a product database to a release. The release a database holds is read by the version readers
	/// (IDBVersionReader) of the loaded assemblies; the update steps (SingleUpdateStep) of the loaded assemblies
	/// lead from one release to the next, and each step taken is recorded in system_information.build_number.
	/// </summary>
	public class DatabaseManipulator
	{
		public event ProgressHandler OnProgressUpdate;
		public event StatusHandler OnStatusUpdate;

		/// <summary>Releases are named by the code names of their builds.</summary>
		public string GetReleaseNameFromBuildCodeName(string buildCodeName)
		{
			return buildCodeName;
		}

		/// <summary>
		/// Opens its own connection and closes it before returning. An empty string means no
		/// version reader recognised the database.
		/// </summary>
		public string GetDatabaseBuildCodeName(string provider, string connectionString)
		{
			using (DatabaseConnection connection = new DatabaseConnection(provider, connectionString))
				return ReadRelease(connection);
		}

		/// <summary>
		/// Also true when the database already holds the release, because the way there is then an
		/// empty list of steps.
		/// </summary>
		public bool CanUpdateDatabase(string provider, string connectionString, string releaseName)
		{
			return StepsTo(GetDatabaseBuildCodeName(provider, connectionString), releaseName) != null;
		}

		public void UpdateDatabase(string provider, string connectionString, string releaseName)
		{
			using (DatabaseConnection connection = new DatabaseConnection(provider, connectionString))
			{
				// The release is read over the same connection that the steps then use.
				ArrayList steps = StepsTo(ReadRelease(connection), releaseName);
				if (steps == null)
					throw new ApplicationException("The database can't be updated to " + releaseName + ".");
				// Steps go in path order and each writes its own target release, so a failure
				// partway leaves build_number at the last step that finished.
				for (int i = 0; i < steps.Count; i++)
				{
					SingleUpdateStep step = (SingleUpdateStep)steps[i];
					Status("Updating the database from " + step.FromRelease + " to " + step.ToRelease);
					using (IDbCommand command = connection.Connection.CreateCommand())
					{
						// Doubling quotes keeps a release name that holds an apostrophe inside the
						// string literal.
						command.CommandText = "UPDATE system_information SET build_number = '" + step.ToRelease.Replace("'", "''") + "'";
						command.ExecuteNonQuery();
					}
					if (OnProgressUpdate != null)
						OnProgressUpdate((i + 1) * 100 / steps.Count);
				}
			}
		}

		/// <summary>Copies a database into another (the migrator's job), then brings the copy to the release.</summary>
		public void UpdateDatabase(string srcProvider, string srcConnectionString, string dstProvider, string dstConnectionString, string releaseName)
		{
			DatabaseMigrator migrator = new DatabaseMigrator();
			migrator.OnProgressUpdate += delegate(int percent) { if (OnProgressUpdate != null) OnProgressUpdate(percent); };
			migrator.SetSourceDatabase(srcProvider, srcConnectionString);
			migrator.SetDestinationDatabase(dstProvider, dstConnectionString);
			Status("Creating destination database structure...");
			migrator.CreateDestinationSchema();
			Status("Transferring data...");
			migrator.Migrate();
			// The copy is updated from whatever release the version readers find in it.
			UpdateDatabase(dstProvider, dstConnectionString, releaseName);
		}

		private void Status(string text)
		{
			if (OnStatusUpdate != null)
				OnStatusUpdate(text);
		}

		private static string ReadRelease(DatabaseConnection connection)
		{
			// Readers are tried in the order reflection lists their types, and the first non-empty
			// answer wins.
			foreach (Type type in Implementations(typeof(IDBVersionReader)))
			{
				string release = ((IDBVersionReader)Activator.CreateInstance(type)).GetDatabaseSchemaVersion(connection);
				if (!string.IsNullOrEmpty(release))
					return release;
			}
			return string.Empty;
		}

		/// <summary>The steps from one release to another (none when they are the same), or null when there is no way.</summary>
		private static ArrayList StepsTo(string fromRelease, string toRelease)
		{
			ArrayList steps = new ArrayList();
			ArrayList all = new ArrayList();
			foreach (Type type in Implementations(typeof(SingleUpdateStep)))
				all.Add(Activator.CreateInstance(type));
			string release = fromRelease;
			// Release names match ignoring case.
			while (!string.Equals(release, toRelease, StringComparison.OrdinalIgnoreCase))
			{
				SingleUpdateStep next = null;
				// When several steps leave the same release, the last one enumerated is taken. A
				// step already on the path is never taken again, so the loop ends after at most as
				// many rounds as there are steps.
				foreach (SingleUpdateStep step in all)
					if (string.Equals(step.FromRelease, release, StringComparison.OrdinalIgnoreCase) && !steps.Contains(step))
						next = step;
				if (next == null)
					return null;
				steps.Add(next);
				release = next.ToRelease;
			}
			return steps;
		}

		private static ArrayList Implementations(Type baseType)
		{
			ArrayList types = new ArrayList();
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] assemblyTypes;
				// An assembly whose types cannot all be loaded is skipped whole, so the search
				// does not fail.
				try { assemblyTypes = assembly.GetTypes(); }
				catch (ReflectionTypeLoadException) { continue; }
				foreach (Type type in assemblyTypes)
					if (baseType.IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface)
						types.Add(type);
			}
			return types;
		}
	}
}
