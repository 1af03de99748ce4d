using GARVOLIX.Synchronization.Patches;
using System;
using System.ServiceModel;

namespace GARVOLIX.Synchronization
{
    /// <summary>
    /// Interface abstraction sync provider.
    /// </summary>
    [ServiceContract]
    public interface ISyncProviderProxy
    {
        /// <summary>
        /// Before a synchronization session starts, the starting value is requested.
        /// </summary>
        /// <param name="syncSessionContext"> A bag that is given by the consumer to the producer when it requests a session.</param>
        /// <returns>The unique identifier of the current synchronization session.</returns>
        [OperationContract]
        Guid BeginSession(SyncSessionContext syncSessionContext);

        /// <summary>
        /// Selects, assembles and returns to the synchronization orchestrator all the changes to be applied to the destination.
        /// </summary>
        /// <param name="syncGuid">The unique identifier of the current synchronization session.</param>
        /// <param name="requestChangeBatch">Request changes.</param>
        /// <returns>A change batch containing all the changes to be applied to the destination.</returns>
        [OperationContract]
        ChangeBatch GetChanges(Guid syncGuid, RequestChangeBatch requestChangeBatch);

        /// <summary>
        /// Applies deltas and returns to the orchestration method a durable collection that describes all the changes that were successfully or unsuccessfully applied.
        /// </summary>
        /// <param name="syncGuid">The unique identifier of the current synchronization session.</param>
        /// <param name="changeBatch">A change batch describing all the changes that are to be applied to the source.</param>
        /// <returns>Statistics on the application of changes.</returns>
        [OperationContract]
        ApplyChangesStatistics ApplyChanges(Guid syncGuid, ChangeBatch changeBatch);

        /// <summary>
        /// When all the updates is applied, the producer is notified to finalize the session. 
        /// </summary>
        /// <param name="syncGuid">The unique identifier of the current synchronization session.</param>
        /// <param name="isRollback">The parameter of indicating a desire to roll back changes in the remote database.</param>
        /// <param name="isRestart">The parameter of indicating a desire to restart the synchronization process. When IsRestart = true, the session id is zero.</param>
        [OperationContract]
        void EndSession(Guid syncGuid, bool isRollback, bool isRestart);
    }
}
