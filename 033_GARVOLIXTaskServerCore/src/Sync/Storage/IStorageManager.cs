using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.Sync;

namespace GARVOLIX.TaskServer.Core.Sync.Storage
{
    /// <summary>
    /// Store of the synchronization commands waiting to go to, or already sent to, the other servers.
    /// </summary>
    public interface IStorageManager
    {
        void Save(MarshalSyncCommand mSyncRecord);

        /// <summary>
        /// Waiting commands grouped by the id of the server they go to, at most maxCount in all.
        /// </summary>
        Dictionary<string, List<MarshalSyncCommand>> GetWaitingSyncRecord(int maxCount = 100);

        List<MarshalSyncCommand> GetSyncObjectsSendToServer(DateTime minDateCreate, int maxCount = 100);

        DateTime GetLastCreateRecordDate();

        MarshalSyncCommand GetLastSuccessCommand();

        MarshalSyncCommand GetFirstErrorCommand();

        int GetCount();

        void RemoveCommandsFromServer(string serverId);
    }
}
