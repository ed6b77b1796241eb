/*
 * Only the first Transaction made on a thread opens a real database transaction and sets it as
 * Gentle's current one; any made while it is open hold none. Commit and Rollback each act once,
 * and Dispose is Rollback, so disposing after Commit does nothing. An inner one that is disposed
 * uncommitted or rolled back marks the outer one failed, and the outer one's Commit then rolls
 * back and throws.
 */
using System;
using System.Data;
using Gentle.Framework;

namespace Belveren.Platform.Persistence
{
    /// <summary>
    /// A database transaction that the data provider's work on this thread joins. A transaction opened inside
    /// another joins the outer one. Disposed without Commit, it rolls back (an inner one makes the outer roll back).
    /// </summary>
    public class Transaction : IDisposable
    {
        /// <summary>
        /// ThreadStatic, so each thread nests its own transactions.
        /// </summary>
        [ThreadStatic]
        private static Transaction outermost;
        private readonly IDbTransaction transaction;
        private bool done;
        private bool failed;

        public Transaction()
        {
            if (outermost != null)
                return;
            IGentleProvider provider = Broker.Provider;
            transaction = provider.GetConnection().BeginTransaction();
            provider.CurrentTransaction = transaction;
            outermost = this;
        }

        public void Commit()
        {
            if (done) return;
            done = true;
            if (transaction == null) return;
            if (failed)
            {
                End(false);
                throw new InvalidOperationException("A transaction inside this one was not committed; all its work is rolled back.");
            }
            End(true);
        }

        public void Rollback()
        {
            if (done) return;
            done = true;
            if (transaction == null)
            {
                if (outermost != null) outermost.failed = true;
            }
            else
                End(false);
        }

        public void Dispose()
        {
            Rollback();
        }

        private void End(bool commit)
        {
            IDbConnection connection = transaction.Connection;
            try
            {
                if (commit) transaction.Commit(); else transaction.Rollback();
            }
            finally
            {
                Broker.Provider.CurrentTransaction = null;
                outermost = null;
                // These run in finally, so the current transaction, outermost and the connection
                // are cleared even when Commit or Rollback throws.
                connection.Dispose();
            }
        }
    }
}
