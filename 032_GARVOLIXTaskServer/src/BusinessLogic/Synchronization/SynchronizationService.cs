/*
 * Serves the server side of a sync session to remote peers. BeginSession opens a Firebird
 * provider, or an object provider wrapped around one, and returns its guid; GetChanges,
 * ApplyChanges and EndSession look that provider up by guid. Open providers live in a static
 * dictionary shared by all instances and guarded by locking on it. EndSession removes the entry
 * and, when asked, restarts the server through the IoC-resolved IConfigServerImp. The last two
 * methods read sync records straight from the storage manager.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.Sync;
using GARVOLIX.Synchronization;
using GARVOLIX.Synchronization.Helpers;
using GARVOLIX.Synchronization.Patches;
using GARVOLIX.Synchronization.SyncOrchestrators;
using GARVOLIX.TaskServer.BusinessLogic.Configs.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.Synchronization.Firebirds;
using GARVOLIX.TaskServer.BusinessLogic.Synchronization.Objects;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Core.Sync.Storage;
using GARVOLIX.TaskServer.Wcf;
using GARVOLIX.TaskServer.Wcf.Contracts;
using GARVOLIX.Task.Core.DiscoveryServers;
using GARVOLIX.Utils;
using IConfigSystemImp = GARVOLIX.TaskServer.BusinessLogic.Configs.Interfaces.IConfigSystemImp;

namespace GARVOLIX.TaskServer.BusinessLogic.Synchronization
{
    public class SynchronizationService : ISynchronizationService, IServerSynchronizationFacade, ISyncProviderProxy
    {
        /// <summary>
        /// Static, so a session begun through one service instance is found through any other;
        /// every access locks the dictionary itself.
        /// </summary>
        static readonly Dictionary<Guid, SyncProvider> _syncProviders = new Dictionary<Guid, SyncProvider>();
        readonly IOrchestratorManager _syncManager;
        readonly IStorageManager _storageManager;

        public SynchronizationService(IOrchestratorManager syncManager, IStorageManager storageManager)
        {
            _syncManager = syncManager;
            _storageManager = storageManager;
        }

        #region Implementation of ISynchronizationService

        public Guid BeginSession(SyncSessionContext syncSessionContext)
        {
            var provider = new FirebirdSyncProvider(ServerNodeParameters.Instance.ConnectionString, _syncManager.SyncSchema, _syncManager.Logger);
            // In object mode the Firebird provider is wrapped; the object provider opens the
            // session on it, as EndSession closes it.
            if (syncSessionContext.IsObjects)
            {
                // In object mode only the wrapper is registered, under its own guid; the Firebird
                // provider is reached through it.
                var objectSyncProvider = new ObjectSyncProvider(_storageManager, provider, _syncManager.SyncSchema, _syncManager.Logger);
                objectSyncProvider.BeginSession(syncSessionContext);
                lock (_syncProviders)
                    _syncProviders.Add(objectSyncProvider.ProviderGuid, objectSyncProvider);
                return objectSyncProvider.ProviderGuid;
            }

            provider.BeginSession(syncSessionContext);
            lock (_syncProviders)
                _syncProviders.Add(provider.ProviderGuid, provider);
            return provider.ProviderGuid;
        }

        public ChangeBatch GetChanges(Guid syncGuid, RequestChangeBatch requestChangeBatch)
        {
            SyncProvider provider;
            // An unknown or already ended guid makes the Dictionary indexer throw
            // KeyNotFoundException.
            lock (_syncProviders)
                provider = _syncProviders[syncGuid];
            ExceptionHelper.ThrowIfArgumentIsNull(provider, string.Format("provider with ID='{0}' not exists", syncGuid));
            // The table name and object guid from the request are passed through unchanged.
            return provider.GetChanges(requestChangeBatch.TableName, requestChangeBatch.ObjectGuid);
        }

        public ApplyChangesStatistics ApplyChanges(Guid syncGuid, ChangeBatch changeBatch)
        {
            SyncProvider provider;
            lock (_syncProviders)
                provider = _syncProviders[syncGuid];
            ExceptionHelper.ThrowIfArgumentIsNull(provider, string.Format("provider with ID='{0}' not exists", syncGuid));
            return provider.ApplyChanges(changeBatch);
        }

        public void EndSession(Guid syncGuid, bool isRollback, bool isRestart)
        {
            SyncProvider provider;
            lock (_syncProviders)
                provider = _syncProviders[syncGuid];
            ExceptionHelper.ThrowIfArgumentIsNull(provider, string.Format("provider with ID='{0}' not exists", syncGuid));
            // The provider is ended with the rollback flag before removal, so the guid stays valid
            // until EndSession finishes; a second EndSession with the same guid fails at the
            // lookup.
            provider.EndSession(isRollback);
            lock (_syncProviders)
                _syncProviders.Remove(syncGuid);
            // Restart happens only after the session is closed and removed.
            if (isRestart)
            {
                var configSystemImp = IoCServiceServer.Instance.Get<IConfigServerImp>();
                configSystemImp.Restart();
            }
        }

        public DateTime GetLastCreateRecordDate()
        {
            return _storageManager.GetLastCreateRecordDate();
        }

        public List<MarshalSyncCommand> GetSyncRecords(DateTime minSyncDate)
        {
            // Forwards the date with a fixed second argument of 100 to the storage manager.
            return _storageManager.GetSyncObjectsSendToServer(minSyncDate, 100);
        }

        #endregion
    }
}
