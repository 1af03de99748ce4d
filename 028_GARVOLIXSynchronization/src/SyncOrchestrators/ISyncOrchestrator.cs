using GARVOLIX.Synchronization.SyncEventArgs;
using System;

namespace GARVOLIX.Synchronization.SyncOrchestrators
{
    /// <summary>
    /// Interface for synchronization.
    /// </summary>
    public interface ISyncOrchestrator
    {
        /// <summary>
        /// Local database.
        /// </summary>
        SyncProvider LocalProvider { get; }

        /// <summary>
        /// Remote database.
        /// </summary>
        ISyncProviderProxy RemoteProvider { get; }

        /// <summary>
        /// Synchronizes the data.
        /// </summary>
        /// <returns>Synchronization statistics.</returns>
        SyncOperationStatistics Synchronize();

        /// <summary>
        /// Synchronizes the data.
        /// </summary>
        /// <param name="tableName">The table being synchronized.</param>
        /// <param name="objectGuid">The object guid being synchronized.</param>
        /// <returns>Synchronization statistics.</returns>
        SyncOperationStatistics Synchronize(string tableName, Guid objectGuid);

        /// <summary>
        /// Cancels the synchronization.
        /// </summary>
        void Cancel();

        /// <summary>
        /// Event occurs during the synchronization process.
        /// </summary>
        event EventHandler<SyncStagedProgressEventArgs> SessionProgress;

        /// <summary>
        /// Event occurs when a synchronization change status.
        /// </summary>
        event EventHandler<SyncOrchestratorStateChangedEventArgs> StateChanged;
    }
}
