/*
 * Reads a script file, cuts it into statements and runs them in order on one connection in one
 * transaction, which is committed only after the last statement succeeds; a failing statement
 * throws before Commit is reached. Before each statement the status event gets its first line, and
 * after it the progress event gets the share done.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Text;
using Belveren.Helper.DatabaseUtilities;

namespace Belveren.Helper.DatabaseScript
{
	public delegate void ProgressHandler(int percentageComplete);

	public delegate void StatusHandler(string text);

	/// <summary>
	/// Runs a database script: its statements, ended by ';' at the end of a line or by a line holding GO,
	/// one after another in one transaction, reporting the percentage done and the statement being run.
	/// </summary>
	public class DBScriptRunner
	{
		public event ProgressHandler OnProgressUpdate;
		public event StatusHandler OnStatusUpdate;

		public void ExecuteMWSScript(string provider, string connectionString, string scriptFile)
		{
			string[] statements = Split(File.ReadAllText(scriptFile));
			using (DatabaseConnection database = new DatabaseConnection(provider, connectionString))
			using (IDbTransaction transaction = database.Connection.BeginTransaction())
			{
				for (int i = 0; i < statements.Length; i++)
				{
					if (OnStatusUpdate != null)
						OnStatusUpdate(FirstLine(statements[i]));
					using (IDbCommand command = database.Connection.CreateCommand())
					{
						command.Transaction = transaction;
						command.CommandText = statements[i];
						command.ExecuteNonQuery();
					}
					// Integer division: 3 statements report 33, 66 and 100.
					if (OnProgressUpdate != null)
						OnProgressUpdate((i + 1) * 100 / statements.Length);
				}
				transaction.Commit();
			}
		}

		private static string[] Split(string script)
		{
			ArrayList statements = new ArrayList();
			StringBuilder statement = new StringBuilder();
			foreach (string line in script.Replace("\r\n", "\n").Split('\n'))
			{
				string trimmed = line.Trim();
				// A line that trims to GO, in any case, or that ends with ';' closes the
				// statement: "  DROP x;  " adds "  DROP x", while GO itself is never added. Other
				// lines are added unless they are blank or start with "--".
				if (trimmed.Equals("GO", StringComparison.OrdinalIgnoreCase) || trimmed.EndsWith(";"))
				{
					if (!trimmed.Equals("GO", StringComparison.OrdinalIgnoreCase))
						statement.AppendLine(line.TrimEnd().TrimEnd(';'));
					// A GO right after a line ending in ';' finds the builder empty, so no empty
					// statement is added.
					if (statement.ToString().Trim().Length > 0)
						statements.Add(statement.ToString());
					statement.Length = 0;
				}
				else if (trimmed.Length > 0 && !trimmed.StartsWith("--"))
					statement.AppendLine(line);
			}
			// Text after the last terminator still becomes a statement.
			if (statement.ToString().Trim().Length > 0)
				statements.Add(statement.ToString());
			return (string[])statements.ToArray(typeof(string));
		}

		private static string FirstLine(string statement)
		{
			return statement.Trim().Split('\n')[0].Trim();
		}
	}
}
