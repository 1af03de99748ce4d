/*
 * Exposes over WCF the members inherited from ISyncProviderProxy, plus two operations: one returns
 * a date, the other returns synchronization commands for a given date.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.Synchronization;
using System.ServiceModel;
using GARVOLIX.MarshalObjects.Marshal.Sync;

namespace GARVOLIX.TaskServer.Wcf.Contracts
{
    [ServiceContract]
    public interface IServerSynchronizationFacade : ISyncProviderProxy
    {
        [OperationContract]
        DateTime GetLastCreateRecordDate();
        [OperationContract]
        List<MarshalSyncCommand> GetSyncRecords(DateTime minSyncDate);
    }
}
