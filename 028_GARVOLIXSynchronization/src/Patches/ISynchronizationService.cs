using System;

namespace GARVOLIX.Synchronization.Patches
{
    /// <summary>
    /// The producer side of a synchronization session as a server serves it to its peers: the
    /// session begun here is named by the returned guid in every later call.
    /// </summary>
    public interface ISynchronizationService
    {
        Guid BeginSession(SyncSessionContext syncSessionContext);

        ChangeBatch GetChanges(Guid syncGuid, RequestChangeBatch requestChangeBatch);

        ApplyChangesStatistics ApplyChanges(Guid syncGuid, ChangeBatch changeBatch);

        void EndSession(Guid syncGuid, bool isRollback, bool isRestart);
    }
}
