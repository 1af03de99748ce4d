using System.Transactions;

namespace GARVOLIX.TaskServer.Core.Trx
{
    /// <summary>
    /// Called when the ambient transaction it was registered with (Tx.AddCompletionHandler) ends,
    /// committed or aborted.
    /// </summary>
    public interface ITxCompletionHandler
    {
        void TxCompleted(TransactionEventArgs e);
    }
}
