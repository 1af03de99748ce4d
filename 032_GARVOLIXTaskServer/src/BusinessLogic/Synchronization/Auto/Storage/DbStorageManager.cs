/*
 * Persists synchronization commands through a sync command repository resolved from the container
 * when the manager is constructed. Save, GetWaitingSyncRecord and GetSyncObjectsSendToServer all
 * take the same lock, so on one instance they never run concurrently with each other. The
 * remaining queries and RemoveCommandsFromServer call the repository without that lock.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.Sync;
using GARVOLIX.Repository.Interfaces.Sync;
using GARVOLIX.TaskServer.BusinessLogic.Synchronization.Auto.Exceptions;
using GARVOLIX.TaskServer.Core.Sync;
using GARVOLIX.TaskServer.Core.Sync.Storage;

namespace GARVOLIX.TaskServer.BusinessLogic.Synchronization.Auto.Storage
{
    /// <summary>
    /// Синхронизация данных на сервере. 
    /// </summary>
    public class DbStorageManager : IStorageManager
    {
        private readonly object _syncObj = new object();
        private readonly ISyncCommandRepository _syncCommandRepository = IoCServiceServer.Instance.Get<ISyncCommandRepository>();

        #region IStorageManager Members

        public void Save(MarshalSyncCommand mSyncRecord)
        {
            lock (_syncObj)
            {
                // The command's deleted flag decides the operation: flagged commands are removed,
                // and all others are created or updated.
                if (mSyncRecord.IsDeleted)
                {
                    _syncCommandRepository.Delete(mSyncRecord);
                }
                else
                {
                    _syncCommandRepository.CreateOrUpdate(mSyncRecord);
                }
            }
        }

        public Dictionary<string, List<MarshalSyncCommand>> GetWaitingSyncRecord(int maxCount = 100)
        {
            lock (_syncObj)
            {
                // maxCount, 100 by default, is passed straight to the repository, and the grouping
                // into the dictionary comes from the repository as well.
                return _syncCommandRepository.GetWaitingSyncRecord(maxCount);
            }
        }

        public List<MarshalSyncCommand> GetSyncObjectsSendToServer(DateTime minDateCreate, int maxCount = 100)
        {
            lock (_syncObj)
            {
                List<MarshalSyncCommand> lst = _syncCommandRepository.GetSyncObjectsSendToServer(minDateCreate, maxCount);

                // Commands picked for resending have their execution state reset to not executed,
                // DateExecuted MinValue and an empty error. The reset applies only to the returned
                // objects and is not saved here.
                lst.ForEach(sr =>
                {
                    sr.IsExecuted = false;
                    sr.DateExecuted = DateTime.MinValue;
                    sr.Error = string.Empty;
                });

                return lst;
            }
        }

        public DateTime GetLastCreateRecordDate()
        {
            return _syncCommandRepository.GetLastCreateRecordDate(DateTime.MinValue);
        }

        public MarshalSyncCommand GetLastSuccessCommand()
        {
            return _syncCommandRepository.GetLastSuccessCommand();
        }

        public MarshalSyncCommand GetFirstErrorCommand()
        {
            return _syncCommandRepository.GetFirstErrorCommand();
        }

        public int GetCount()
        {
            return _syncCommandRepository.GetCount();
        }

        public void RemoveCommandsFromServer(string serverId)
        {
            _syncCommandRepository.RemoveCommandsFromServer(serverId);
        }

        #endregion
    }
}
