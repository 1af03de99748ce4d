/*
 * Writes entries to the sync-command store when repository objects change. Save adds a new command
 * for one entity, and SaveSyncAsDelete re-marks the existing commands of the given objects as
 * deletions. Both skip all work when the orchestrator disallows the table or the current server
 * has no ServerId. Update stamps each command with server, transaction, user, UTC times and an
 * executed flag.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects;
using GARVOLIX.MarshalObjects.Exceptions;
using GARVOLIX.MarshalObjects.Marshal;
using GARVOLIX.MarshalObjects.Marshal.Sync;
using GARVOLIX.MarshalObjects.Utils;
using GARVOLIX.Repository.Interfaces.Sync;
using GARVOLIX.Repository.Interfaces.Utils;
using GARVOLIX.TaskServer.BusinessLogic.Helpers;
using GARVOLIX.TaskServer.BusinessLogic.Synchronization;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Core.Trx;

namespace GARVOLIX.TaskServer.BusinessLogic
{
    public class SyncCommandImp<T, TR>
        where T : class, IMarshalObject
        where TR : class, IRepository<T>
    {
        /// <summary>
        /// Field initializers run before the constructor body, so this IoC-resolved repository is
        /// replaced by the constructor argument.
        /// </summary>
        protected readonly TR _repository = IoCServiceServer.Instance.Get<TR>();
        private readonly IOrchestratorManager _orchestratorManager = IoCServiceServer.Instance.Get<IOrchestratorManager>();
        protected readonly ISyncCommandRepository _syncCommandRepository = IoCServiceServer.Instance.Get<ISyncCommandRepository>();

        public SyncCommandImp(TR repository)
        {
            _repository = repository;
        }

        public void Save(T mEntity)
        {
            var tableName = _repository.TableName;

            // Both conditions must pass; otherwise the change is not recorded.
            if (!_orchestratorManager.CanSynchronization(tableName) || string.IsNullOrEmpty(ServerNodeParameters.Instance.CurrentServer.ServerId))
            {
                return;
            }

            /// Insert SyncCommand
            var syncCommand = new MarshalSyncCommand
            {
                Guid = Guid.NewGuid(),
                TableName = tableName,
                ObjectId = mEntity.Guid
            };

            // The entity's IsDeleted flag becomes IsDeleteInDb on the new command.
            syncCommand = Update(syncCommand, mEntity.IsDeleted);

            _syncCommandRepository.CreateOrUpdate(syncCommand);
        }

        public void SaveSyncAsDelete(List<Guid> objectGuids)
        {
            var tableName = _repository.TableName;

            if (!_orchestratorManager.CanSynchronization(tableName) || string.IsNullOrEmpty(ServerNodeParameters.Instance.CurrentServer.ServerId))
            {
                return;
            }

            // Получение записей из SyncCommand, что связаны с объектом
            var syncCommands = _syncCommandRepository.GetByObjectIds(objectGuids);

            foreach (var command in syncCommands)
            {
                // Only commands already stored for these objects are re-stamped as deletions; an
                // object without a command gets none.
                Update(command, true);
            }

            _syncCommandRepository.CreateOrUpdate(syncCommands);
        }

        private MarshalSyncCommand Update(MarshalSyncCommand syncCommand, bool isDeletedInBd = false)
        {
            syncCommand.ServerId = ServerNodeParameters.Instance.CurrentServer.ServerId;

            syncCommand.TransId = Tx.LocalIdentifier; //TransId должен одинаковый
            syncCommand.IsDeleteInDb = isDeletedInBd;

            syncCommand.User = ContextDataHelper.GetClientLogin();
            // DateCreate and DateExecuted come from two separate clock reads, and an existing
            // command's DateCreate is overwritten too.
            syncCommand.DateCreate = DateTime.UtcNow;
            syncCommand.DateExecuted = DateTime.UtcNow;
            syncCommand.IsExecuted = true;

            return syncCommand;
        }
    }
}
