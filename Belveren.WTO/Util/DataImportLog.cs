/*
 * Stores import messages by key and returns them in the order their keys were first added. A
 * hashtable holds each message's text, a parallel list records the key order, and the nested
 * enumerator walks that list and looks up each text.
 */
namespace Belveren.WTO.Util {
    using System.Collections;
    using log4net;

    public class DataImportLog : IEnumerable {
        private Hashtable log;
		private ArrayList logSorted;
        private string summary;
        private string invalidCSVFileName;

        public DataImportLog() {
            this.log = new Hashtable();
			this.logSorted = new ArrayList();
            this.summary = string.Empty;
        }

        public void AddLog(string key, string logText) {
			// A duplicate key makes Hashtable.Add throw before the key reaches the order list, so
			// the two stay in step.
			this.log.Add(key, logText);
			this.logSorted.Add(key);
        }

        public string Summary {
            get { return summary; }
            set { summary = value; }
        }

        public string InvalidCSVFileName {
            get { return invalidCSVFileName; }
            set { invalidCSVFileName = value; }
        }

		public IEnumerator GetEnumerator()
		{
			return new DataImportLogEnumerator(this);
		}

		public int LogCount
		{
			get{
				return this.log.Count;
			}
		}

		public void AppendLog(string key, string logText) 
		{
			// The key must already exist, because a missing key yields null and ToString throws.
			// Appending keeps the key's place in the order.
			this.log[key] = this.log[key].ToString() + logText;
		}

		public bool IsLogExists(string key)
		{
			return this.log.ContainsKey(key);
		}

		private class DataImportLogEnumerator : IEnumerator
		{
			private DataImportLog dataImportLog;
			private IEnumerator enumerator;
			public DataImportLogEnumerator( DataImportLog dataImportLog )
			{
				this.dataImportLog = dataImportLog;
				this.enumerator    = dataImportLog.logSorted.GetEnumerator();
			}
			public bool MoveNext()
			{
				return this.enumerator.MoveNext();
			}
			public void Reset()
			{
				this.enumerator = this.dataImportLog.logSorted.GetEnumerator();
			}
			public object Current
			{
				get
				{
					// Yields the message text for the current key, not the key itself.
					return this.dataImportLog.log[this.enumerator.Current];
				}
			}
		}
    }
}
