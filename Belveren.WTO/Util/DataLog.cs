/*
 * Collects log texts under unique keys, keeps them in the order first added, and can write them to
 * a file. The Hashtable holds each key's text while logSorted holds the keys in insertion order.
 * The nested enumerator walks logSorted and looks each key up, so foreach yields the texts in
 * insertion order.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml.Serialization;
using System.Xml.XPath;

namespace Belveren.WTO.Util
{
	public class DataLog : IEnumerable
	{


		public DataLog()
		{
			log = new Hashtable();
			logSorted = new ArrayList();
			summary = string.Empty;

		}


		/// <summary>
		/// Each new entry is prefixed with the current local time. Hashtable.Add throws
		/// ArgumentException for a key already present, so use AppendLog when a key may repeat.
		/// </summary>
		public void AddLog(string key, string logText)
		{
			log.Add(key, System.DateTime.Now.ToString()+ " " + logText);
			logSorted.Add(key);
		}

        private string summary;
		private string invalidCSVFileName;

		public string Summary
		{
			get{return summary;}
			set{summary = value;}
		}

		public string InvalidCSVFileName
		{
			get{return invalidCSVFileName;}
			set{invalidCSVFileName = value;}
		}

		public IEnumerator GetEnumerator()
		{
			return new DataLogEnumerator(this);
		}

		private Hashtable log;
		private ArrayList logSorted;

		public int LogCount
		{
			get{return log.Count;}
		}

		public void AppendLog(string key, string logText)
		{
			// Appends to the existing text with no new timestamp or separator, leaving the entry's
			// place in the order unchanged.
			if(log.ContainsKey(key))
			{
				log[key] = log[key].ToString()+ logText;
			}
			else
				AddLog(key, logText);
		}

		public bool IsLogExists(string key)
		{
			return log.ContainsKey(key);
		}

		public void WriteLogToFile(string logFileName)
		{
			// The file goes in the application's base directory, named logFileName plus ".log";
			// StreamWriter replaces any existing file of that name.
			using (TextWriter writer = new StreamWriter(AppDomain.CurrentDomain.BaseDirectory + logFileName + ".log"))
			{
				writer.WriteLine(Summary);
				foreach (string s in this)
				{
					writer.WriteLine(s);
				}
				writer.Close();
			}
        }


		private class DataLogEnumerator : IEnumerator
		{
			private DataLog dataLog;
			private IEnumerator enumerator;
			public DataLogEnumerator(DataLog dataLog)
			{
				this.dataLog = dataLog;
				enumerator = dataLog.logSorted.GetEnumerator();
			}

			#region IEnumerator Members

			public bool MoveNext()
			{
				return enumerator.MoveNext();
			}

			public void Reset()
			{
				enumerator = dataLog.logSorted.GetEnumerator();
			}

			public object Current
			{
				get{return dataLog.log[enumerator.Current];}
			}

			#endregion
		}

	}
}
