/*
 * Contract for sync managers: starting and stopping periodic sync, saving and querying stored sync
 * commands, a server status summary, removal per server, a first-synchronization event and an
 * enable flag.
 */
using System;
using GARVOLIX.MarshalObjects.Marshal.Sync;
using System.Collections.Generic;

namespace GARVOLIX.TaskServer.Core.Sync
{
    public interface IAutoSyncManager
    {
        void Start();

        void Stop();

        void SaveAsExecuted(MarshalSyncCommand metaSyncCommand);

        void Save(List<MarshalSyncCommand> syncCommand);

        List<MarshalSyncCommand> GetSyncObjectsSendToServer(DateTime minDateCreate);

        MarshalSyncCommand GetLastSuccessCommand();

        DateTime GetLastCreateRecordDate();

        event EventHandler OnFirstSynchronization;

        int GetCount();

        MarshalSyncServer GetServerInfo();

        void RemoveCommandsFromServer(string serverId);

        bool IsEnable { get; set; }        
    }
}
