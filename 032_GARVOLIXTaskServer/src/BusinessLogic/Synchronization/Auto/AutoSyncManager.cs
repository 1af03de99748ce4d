/*
 * Replays queued synchronization commands by pulling each command's object from the server where
 * the command was made. At startup it also copies missing commands from the satellite whose
 * command log is newest. Start first runs Initialization, which may hand fetched commands to Save
 * and always raises the first-synchronization event, and then starts the base class. Each pass of
 * SyncInternal takes waiting command groups from the storage manager and runs each group under a
 * global lock inside a read-uncommitted transaction. Each command ends up marked executed; on the
 * first failure the error is recorded and the pass stops.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.MarshalObjects.Marshal.Sync;
using GARVOLIX.Synchronization.Enums;
using GARVOLIX.TaskServer.BusinessLogic.Synchronization.Auto.Exceptions;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Core.Sync;
using GARVOLIX.TaskServer.Core.Sync.Storage;
using GARVOLIX.TaskServer.Core.Trx;
using GARVOLIX.TaskServer.Wcf;
using GARVOLIX.Task.Core.DiscoveryServers;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.TaskServer.BusinessLogic.Synchronization.Auto
{
    public class AutoSyncManager : AutoSyncManagerBase
    {
        private readonly IOrchestratorManager _orchestratorManager;
        /// <summary>
        /// Read once from the singleton when the instance is built and used only by Initialization;
        /// the per-command code reads ServerHolder.Instance directly.
        /// </summary>
        private readonly ServerHolder _serverHolder = ServerHolder.Instance;

        public AutoSyncManager(IOrchestratorManager orchestratorManager, IStorageManager storageManager)
        {
            _orchestratorManager = orchestratorManager;
            // _storageManager is a base-class field; both SyncInternal and Initialization read and
            // write command records through it.
            _storageManager = storageManager;
        }

        public override void Start()
        {
            try
            {
                Initialization();
            }
            finally
            {
                // Placed in finally so the base class starts even when Initialization throws; that
                // exception still leaves Start afterwards.
                base.Start();
            }
        }

        protected override void SyncInternal()
        {
            // Both the node-wide switch and IsEnable, which Initialization sets to true, must be
            // on; otherwise the pass does nothing.
            if (!ServerNodeParameters.Instance.IsEnableSync || !IsEnable)
                return;
            
            // Each entry maps a string key to one group of commands. The ordering below reads
            // Value[0], so a group with no commands would throw there.
            Dictionary<string, List<MarshalSyncCommand>> datas = _storageManager.GetWaitingSyncRecord(100);

            // The groups (transactions) run in the order they were made, as each group's commands do: a user
            // taken before the role it is in was saved without it.
            foreach (var data in datas.OrderBy(d => d.Value[0].DateCreate))
            {
                try
                {
                    // The lock is held for one whole group at a time, around the transaction that
                    // runs that group's commands.
                    using (var locker = SyncGlobalLocker.Lock())
                    {
                        new Tx().RequiredReadUncommitted(() => SyncInternal(data.Value));
                    }
                }
                catch (SyncException ex)
                {
                    // By now the lock is released, and returning leaves every later group for the
                    // next pass. Example: with groups A, B and C in date order, a failure in B
                    // saves B's failing command with its message, and C isn't tried.
                    SaveErrorRecord(ex.SyncRecord, ex.Message);
                    return;
                }
            }
        }

        /// <summary>
        /// Processes one group's commands in order and stops at the first failure. A command whose
        /// server is unknown or inactive ends the group quietly: that command and the rest stay
        /// unmarked and no error is saved. Any other failure is rethrown as SyncException carrying
        /// the command, so the caller can store the error on it.
        /// </summary>
        private void SyncInternal(List<MarshalSyncCommand> syncRecords)
        {
            foreach (MarshalSyncCommand syncRecord in syncRecords)
            {
                try
                {
                    ServerMetadata serverMetadata = ServerHolder.Instance.Get(syncRecord.ServerId);
                    if (serverMetadata == null || !serverMetadata.IsActive)
                    {
                        return;
                    }

                    // The command was made on its ServerId: that server's copy of the object is taken here (an
                    // upload sent this server's copy back to it, and where this server had none, deleted it there).
                    var syncOrchestrator = _orchestratorManager.CreateSyncOrchestrator(syncRecord.ServerId,
                                                                                       SyncDirectionOrder.Download, true);
                    syncOrchestrator.Synchronize(syncRecord.TableName, syncRecord.ObjectId);

                    syncRecord.SetEdited();
                    // Error is set to null so a message from an earlier failed attempt doesn't
                    // stay on a record that is now executed.
                    syncRecord.Error = null;
                    syncRecord.IsExecuted = true;
                    syncRecord.DateExecuted = DateTime.UtcNow;
                    _storageManager.Save(syncRecord);
                }
                catch (System.Data.Entity.Validation.DbEntityValidationException ex)
                {
                    // Each validation error adds a resource header line followed by the server,
                    // table, object id, property and message. These all run together on one line,
                    // as AppendFormat adds no break, so two errors give two such blocks.
                    var sb = new System.Text.StringBuilder();

                    foreach (var eve in ex.EntityValidationErrors)
                    {
                        foreach (var ve in eve.ValidationErrors)
                        {
                            sb.AppendLine(Resource.AutoSyncManager_ValidationErrorWhileSynchronizingObject);
                            sb.AppendFormat("   ServerId=\"{0}\"", syncRecord.ServerId);
                            sb.AppendFormat("   TableName=\"{0}\"", syncRecord.TableName);
                            sb.AppendFormat("   ObjectId=\"{0}\"", syncRecord.ObjectId);
                            sb.AppendFormat("   PropertyName=\"{0}\"", ve.PropertyName);
                            sb.AppendFormat("   ErrorMessage=\"{0}\"", ve.ErrorMessage);
                        }
                    }
                    throw new SyncException(syncRecord, sb.ToString());
                }
                catch (Exception ex)
                {
                    // The SyncException thrown by the validation handler above isn't caught here,
                    // since sibling catch blocks don't catch each other's throws. For any other
                    // exception only its message is kept.
                    throw new SyncException(syncRecord, ex.Message);
                }
            }
        }

        /// <summary>
        /// The finally block logs the end and raises the first-synchronization event on every exit:
        /// sync disabled, no satellite left, matching dates, after saving, or on an exception.
        /// </summary>
        private void Initialization()
        {
            try
            {
                if (!ServerNodeParameters.Instance.IsEnableSync)
                    return;

                IsEnable = true;

                Utils.Logger.Logger.Debug(TaskServerResources.SyncManager_BeginSync);

                // Candidates are active satellites other than this server; those with the default
                // IP are dropped next and only logged.
                List<ServerMetadata> satellites = _serverHolder.GetAllSatellites().Values
                    .Where(sm => sm.IsActive && !sm.ServerId.Equals(ServerNodeParameters.Instance.CurrentServer.ServerId)).ToList();

                List<ServerMetadata> servers = satellites.Where(sm => sm.IP.Equals(ServerNodeParameters.Instance.DefaultIpServer)).ToList();
                foreach (ServerMetadata server in servers)
                {
                    ServerMetadata server1 = server;
                    // The loop runs over servers, a separate list, so removing from satellites
                    // doesn't disturb it.
                    satellites.Remove(server1);
                    Utils.Logger.Logger.Debug(TaskServerResources.SyncManager_ServerWithDefaultIP, server1.IP, server1.Port, server1.ServerId);
                }
                if (satellites.Count == 0)
                {
                    Utils.Logger.Logger.Debug(TaskServerResources.SyncManager_NotServerEndSync);
                    return;
                }

                var allSatellitesLastRecordDates = new Dictionary<ServerMetadata, DateTime>();
                foreach (ServerMetadata sat in satellites)
                {
                    ServerMetadata sat1 = sat;
                    // One remote call per satellite; a failure here leaves Initialization after
                    // the finally block runs.
                    var recordDate = TaskServerNodeManager.GetServerSynchronizationFacade(sat1).GetLastCreateRecordDate();
                    allSatellitesLastRecordDates.Add(sat1, recordDate);
                }

                DateTime maxRecordDate = allSatellitesLastRecordDates.Values.Max(srv => srv);
                DateTime lastCreateRecordDate = GetLastCreateRecordDate();

                // Only an exact match with this node's last create date ends the step. Example:
                // satellites at 10:00 and 11:00 with a local 10:30 give a maximum of 11:00, which
                // differs, so commands come from the 11:00 server; a local 11:00 stops here.
                if (maxRecordDate == lastCreateRecordDate)
                    return;

                // When several satellites share the maximum date, the first one enumerated is
                // taken.
                ServerMetadata maxDateTimeServer = allSatellitesLastRecordDates
                    .Where(pair => pair.Value == maxRecordDate)
                    .Select(pair => pair.Key)
                    .FirstOrDefault();

                // The storage manager's own last create date, not the one compared above, is what
                // is sent to the chosen server with the request.
                DateTime dateAfterRecordDate = _storageManager.GetLastCreateRecordDate();

                List<MarshalSyncCommand> commands = TaskServerNodeManager.GetServerSynchronizationFacade(maxDateTimeServer).GetSyncRecords(dateAfterRecordDate);
                // Fetched commands are reset as new and unexecuted, losing the source server's
                // execution date and error, before being passed to Save.
                commands.ForEach(sr =>
                                     {
                                         sr.SetCreated();
                                         sr.IsExecuted = false;
                                         sr.DateExecuted = DateTime.MinValue;
                                         sr.Error = string.Empty;
                                     });
                Save(commands);
                Utils.Logger.Logger.Debug(TaskServerResources.SyncManager_SyncObjectCount, commands.Count);
            }
            finally
            {
                Utils.Logger.Logger.Debug(TaskServerResources.SyncManager_EndSync);
                RaiseFirstSynchronization();
            }
        }



        /// <summary>
        /// Leaves the failed command unexecuted with its error text and saves it through the
        /// storage manager.
        /// </summary>
        private void SaveErrorRecord(MarshalSyncCommand syncRecord, string error)
        {
            syncRecord.IsExecuted = false;
            syncRecord.Error = error;
            _storageManager.Save(syncRecord);
        }
    }
}
