/*
 * Supplies Entity Framework contexts and shares one context per ambient System.Transactions
 * transaction. Outside a transaction, Get returns a fresh context. Inside one, Get looks the
 * context up by the transaction's local identifier in a static dictionary, and creates, enlists
 * and opens one if none exists. Every constructed context registers a completion handler with Tx.
 * Dispose does nothing while in a transaction, so the handler removes the shared context, saves it
 * unless aborted, and disposes it. SaveChanges rethrows validation failures with each individual
 * message appended.
 */
using System;
using System.Collections.Concurrent;
using System.Data.Entity.Validation;
using System.Linq;
using GARVOLIX.Data;
using GARVOLIX.TaskServer.Core.Trx;
using System.Transactions;

namespace GARVOLIX.Repository
{
    [System.Data.Entity.DbConfigurationType(typeof(Configuration))]
    public class GarvolixVmsManager : EntityDataModelContainer
    {
        /// <summary>
        /// Keyed by the current transaction's LocalIdentifier, and static so every thread and
        /// instance sees the same map.
        /// </summary>
        private static readonly ConcurrentDictionary<string, GarvolixVmsManager> _contexts = new ConcurrentDictionary<string, GarvolixVmsManager>();

        /// <summary>
        /// Each instance registers its own handler, which holds the instance and the shared
        /// dictionary.
        /// </summary>
        protected GarvolixVmsManager()
        {
            // зарегистрируем обработчик для завершения транзакции, что бы выполнить освобождение ресурсов при их откате
            Tx.AddCompletionHandler(new GarvolixVmsManagerTxCompletionHandler(this, _contexts));
        }

        public static GarvolixVmsManager Get { get { return GetInternal(); } }

        private static GarvolixVmsManager GetInternal()
        {
            GarvolixVmsManager context;
            if (Tx.IsInTx)
            {
                        var localId = System.Transactions.Transaction.Current.TransactionInformation.LocalIdentifier;
                        if (_contexts.ContainsKey(localId))
                        {
                            _contexts.TryGetValue(localId, out context);
                        }
                        else
                        {
                            context = new GarvolixVmsManager();
                            // Adds enlist=true only when it is not already present, so the
                            // connection joins the ambient transaction and the option is not
                            // appended twice.
                            if (!context.Database.Connection.ConnectionString.Contains(";enlist=true"))
                            {
                                context.Database.Connection.ConnectionString += ";enlist=true";
                            }
                            // Opened here, EF leaves it open until the completion handler disposes the
                            // context: closed after each query, FirebirdClient's pool would hand the
                            // connection, still in this transaction, to another thread's transaction.
                            context.Database.Connection.Open();
                            _contexts.GetOrAdd(localId, context);
                        }
            }
            else
            {
                context = new GarvolixVmsManager();
            }
            return context;
        }


        /// <summary>
        /// On a validation failure, messages such as "A" and "B" are joined as "A\n\rB" and added
        /// to the new exception's text. The original EntityValidationErrors are passed on
        /// unchanged.
        /// </summary>
        public override int SaveChanges()
        {
            try
            {
                return base.SaveChanges();
            }
            catch (DbEntityValidationException ex)
            {
                // Retrieve the error messages as a list of strings.
                var errorMessages = ex.EntityValidationErrors
                    .SelectMany(x => x.ValidationErrors)
                    .Select(x => x.ErrorMessage);

                // Join the list to a single string.
                var fullErrorMessage = string.Join("\n\r", errorMessages);

                // Combine the original exception message with the new one.
                var exceptionMessage = ex.Message + "The validation errors are: " + fullErrorMessage;

                // Throw a new DbEntityValidationException with the improved exception message.
                throw new DbEntityValidationException(exceptionMessage, ex.EntityValidationErrors);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Inside a transaction, disposing (for example, at the end of a using block) leaves
            // the shared context and its open connection alive for later calls in the same
            // transaction.
            if (Tx.IsInTx)
            {
                return;
            }

            base.Dispose(disposing);
        }
    }

    public class GarvolixVmsManagerTxCompletionHandler : ITxCompletionHandler
    {
        private readonly GarvolixVmsManager _context;
        private readonly ConcurrentDictionary<string, GarvolixVmsManager> _contexts;

        public GarvolixVmsManagerTxCompletionHandler(GarvolixVmsManager context, ConcurrentDictionary<string, GarvolixVmsManager> contexts)
        {
            _context = context;
            _contexts = contexts;
        }

        public void TxCompleted(TransactionEventArgs e)
        {
            // With no transaction in the event arguments, nothing is saved or disposed.
            if (e.Transaction == null)
            {
                return;
            }

            try
            {
                    var localId = e.Transaction.TransactionInformation.LocalIdentifier;
                    if (_contexts.ContainsKey(localId))
                    {
                        GarvolixVmsManager context;
                        // Removing the entry means a later transaction never reuses this context.
                        _contexts.TryRemove(localId, out context);
                        // Pending changes are saved for any status other than Aborted, including
                        // InDoubt.
                        if (e.Transaction.TransactionInformation.Status != TransactionStatus.Aborted)
                        {
                            context.SaveChanges();
                        }
                    }
            }
            finally
            {
                // Disposes the context that registered this handler, even when SaveChanges throws.
                _context.Dispose();
            }

        }
    }
}
