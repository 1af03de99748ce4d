/*
 * Base for the sync manager: subclasses supply the storage manager and SyncInternal, which a
 * recurrent task runs at a 10000 interval once Start succeeds. Start only proceeds when node
 * parameters enable sync, and it sets the static enable flag that the save and list methods check.
 * Storage writes and some reads run under one static lock shared by all instances. Subclasses call
 * RaiseFirstSynchronization to notify subscribers.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.Sync;
using GARVOLIX.MarshalObjects.Utils;
using GARVOLIX.TaskServer.Core.Sync.Storage;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.TaskServer.Core.Sync
{
    public abstract class AutoSyncManagerBase : IAutoSyncManager
    {
        private const int INTERVAL = 10000;
        protected IStorageManager _storageManager;
        private RecurrentTask _syncTask;
        private bool _isStarted;

        protected bool _isOneSearchExecuted;

        private static readonly object _lock = new object();
        /// <summary>
        /// Static, so setting IsEnable through any instance affects every manager in the process.
        /// </summary>
        private static bool _isEnable;
        public bool IsEnable {
            get
            {
                return _isEnable;
            }
            set
            {
                _isEnable = value;
            }
        }

        public virtual void Start()
        {
            // Repeated Start calls are ignored while running; after Stop, Start builds a fresh
            // task.
            if (_isStarted)
                return;

            // With sync disabled in node parameters, nothing starts and IsEnable keeps its earlier
            // value.
            if (!ServerNodeParameters.Instance.IsEnableSync) return;

            IsEnable = true;
            _syncTask = new RecurrentTask(INTERVAL, SyncInternal, "sync metadata database", false);
            _syncTask.Start();
            _isStarted = true;
        }

        public void Stop()
        {
            // Stop leaves IsEnable unchanged, so saves and reads keep working after the task
            // stops.
            if (_isStarted)
            {             
                _syncTask.Stop(); 
                _isStarted = false;
            }
        }

        public void SaveAsExecuted(MarshalSyncCommand mSyncCommand)
        {
            // The command is dropped without notice when sync is off either in node parameters or
            // through IsEnable.
            if (!ServerNodeParameters.Instance.IsEnableSync || !IsEnable)
                return;
            lock (_lock)
            {
                // The flag is set on the caller's own object before saving, so the caller sees it
                // as executed too.
                mSyncCommand.IsExecuted = true;
                _storageManager.Save(mSyncCommand);
            }
        }

        public void Save(List<MarshalSyncCommand> syncCommands)
        {
            if (!ServerNodeParameters.Instance.IsEnableSync || !IsEnable)
                return;
            lock (_lock)
            {
                // Commands are saved one by one under a single lock hold; an exception from one
                // save stops the rest and leaves the earlier ones stored.
                syncCommands.ForEach(sr =>_storageManager.Save(sr));
            }
        }

        public List<MarshalSyncCommand> GetSyncObjectsSendToServer(DateTime minDateCreate)
        {
            lock (_lock)
            {
                if (!IsEnable)
                {
                    // An empty list rather than null, so callers can iterate without a null check.
                    return new List<MarshalSyncCommand>();
                }
                // The batch is capped at 100 records; how minDateCreate filters them is left to
                // the storage manager.
                return _storageManager.GetSyncObjectsSendToServer(minDateCreate, 100);

            }
        }

        public DateTime GetLastCreateRecordDate()
        {
            DateTime dt;
            lock (_lock)
            {
                dt = _storageManager.GetLastCreateRecordDate();
            }
            return dt;
        }

        public MarshalSyncCommand GetLastSuccessCommand()
        {
            return _storageManager.GetLastSuccessCommand();
        }
        public int GetCount()
        {
            return _storageManager.GetCount();
        }
        
        /// <summary>
        /// Builds a status summary: this server's id, the stored command count, the creation date
        /// of the last successful command and the error of the first failed one; the date and error
        /// keep their defaults when no such command exists.
        /// </summary>
        public MarshalSyncServer GetServerInfo()
        {            
            var mServerInfo = new MarshalSyncServer();

            var count = _storageManager.GetCount();
            var lastSuccess = _storageManager.GetLastSuccessCommand();
            var firstError = _storageManager.GetFirstErrorCommand();

            mServerInfo.ServerId = ServerNodeParameters.Instance.CurrentServer.ServerId;
            mServerInfo.CountCommands = count;
            if (lastSuccess != null)
            {
                mServerInfo.LastDateUpdate = lastSuccess.DateCreate;
            }
            if (firstError != null)
            {
                mServerInfo.FirstError = firstError.Error;
            }
            return mServerInfo;
        }

        public event EventHandler OnFirstSynchronization;

        public void RemoveCommandsFromServer(string serverId)
        {            
            lock (_lock)
            {
                _storageManager.RemoveCommandsFromServer(serverId);
            }
        }

        /// <summary>
        /// Runs on each tick of the sync task; subclasses do the actual synchronization here.
        /// </summary>
        protected abstract void SyncInternal();

        protected virtual void RaiseFirstSynchronization()
        {
            // Copying the delegate to a local means a handler removed on another thread between
            // the null check and the call cannot cause a null invocation.
            var handler = OnFirstSynchronization;

            if (handler != null)
            {
                handler(this, new EventArgs());
            }
        }

    }
}
