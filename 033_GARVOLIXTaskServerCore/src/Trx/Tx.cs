using System;
using System.Transactions;

namespace GARVOLIX.TaskServer.Core.Trx
{
    /// <summary>
    /// Runs business logic in an ambient System.Transactions transaction, so that every database
    /// context used inside (see the repository's context manager) shares one transaction.
    /// </summary>
    public class Tx
    {
        /// <summary>
        /// True while the calling code runs inside an ambient transaction.
        /// </summary>
        public static bool IsInTx
        {
            get { return Transaction.Current != null; }
        }

        /// <summary>
        /// Local identifier of the ambient transaction, or null outside a transaction.
        /// </summary>
        public static string LocalIdentifier
        {
            get
            {
                var current = Transaction.Current;
                return current != null ? current.TransactionInformation.LocalIdentifier : null;
            }
        }

        /// <summary>
        /// Calls the handler when the ambient transaction ends. Outside a transaction there is
        /// nothing to wait for, and the handler is not called.
        /// </summary>
        public static void AddCompletionHandler(ITxCompletionHandler handler)
        {
            var current = Transaction.Current;
            if (current != null)
            {
                current.TransactionCompleted += (sender, e) => handler.TxCompleted(e);
            }
        }

        /// <summary>
        /// Runs the action in the ambient transaction, or in a new one when there is none, with the
        /// read-uncommitted isolation level; the transaction commits when the action returns and
        /// rolls back when it throws.
        /// </summary>
        public void RequiredReadUncommitted(Action action)
        {
            RequiredReadUncommitted(() =>
            {
                action();
                return true;
            });
        }

        /// <summary>
        /// As RequiredReadUncommitted(Action), returning the function's result.
        /// </summary>
        public T RequiredReadUncommitted<T>(Func<T> func)
        {
            var options = new TransactionOptions
            {
                IsolationLevel = IsolationLevel.ReadUncommitted,
                Timeout = TransactionManager.DefaultTimeout
            };
            using (var scope = new TransactionScope(TransactionScopeOption.Required, options))
            {
                T result = func();
                scope.Complete();
                return result;
            }
        }
    }
}
