/*
 * Serves the server side of a synchronization session over WCF contracts, forwarding session,
 * change-batch and record queries to an ISynchronizationService from the container. The facade
 * keeps no session state: BeginSession yields a Guid and the other session calls take one, so
 * tying a session's calls together is left entirely to the service.
 */
using GARVOLIX.Synchronization;
using GARVOLIX.Synchronization.Patches;
using GARVOLIX.TaskServer.BusinessLogic.Synchronization;
using GARVOLIX.TaskServer.Wcf.Contracts;
using System;
using System.Collections.Generic;
using System.ServiceModel;
using GARVOLIX.MarshalObjects.Marshal.Sync;

namespace GARVOLIX.TaskServer.TaskServerFacade.Synchronization
{
    public class ServerSynchronizationFacade : IServerSynchronizationFacade, ISyncProviderProxy
    {
        #region Instance
        
        private readonly ISynchronizationService _synchronizationServiceImp =
            IoCServiceServer.Instance.Get<ISynchronizationService>();
        
        #endregion

        #region ISyncProvider Members

        public Guid BeginSession(SyncSessionContext syncSessionContext)
        {
            return _synchronizationServiceImp.BeginSession(syncSessionContext);
        }

        public ChangeBatch GetChanges(Guid syncGuid,
            RequestChangeBatch requestChangeBatch)
        {
            return _synchronizationServiceImp.GetChanges(syncGuid, requestChangeBatch);
        }

        public ApplyChangesStatistics ApplyChanges(Guid syncGuid,
            ChangeBatch changeBatch)
        {
            return _synchronizationServiceImp.ApplyChanges(syncGuid, changeBatch);
        }

        /// <summary>
        /// isRollback and isRestart are passed through; whether changes are undone or the session
        /// reopened is up to the service.
        /// </summary>
        public void EndSession(Guid syncGuid, bool isRollback,
            bool isRestart)
        {
            _synchronizationServiceImp.EndSession(syncGuid, isRollback, isRestart);
        }

        /// <summary>
        /// Casts the service to IServerSynchronizationFacade; if the resolved object does not
        /// implement that interface, this call and GetSyncRecords throw InvalidCastException
        /// instead of returning.
        /// </summary>
        public DateTime GetLastCreateRecordDate()
        {
            return ((IServerSynchronizationFacade)_synchronizationServiceImp).GetLastCreateRecordDate();
        }

        public List<MarshalSyncCommand> GetSyncRecords(DateTime minSyncDate)
        {
            return ((IServerSynchronizationFacade)_synchronizationServiceImp).GetSyncRecords(minSyncDate);
        }

        #endregion
    }
}
