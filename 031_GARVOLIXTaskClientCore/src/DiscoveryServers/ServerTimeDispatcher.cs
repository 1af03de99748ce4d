/*
 * Keeps a running clock per server and reports it through OnServerTimeChanged. Every minute
 * SyncInternal asks each server in the holder for its current date and stores it. Every second
 * AddTimeInternal adds one second to each stored time of an active server and raises the event
 * with the result. Nothing is stored or raised until Start has supplied a holder and the first
 * sync has succeeded for a server.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Utils;
using GARVOLIX.Task.Core.DiscoveryServers;
using GARVOLIX.TaskClient.Core.Wcf;

namespace GARVOLIX.TaskClient.Core.DiscoveryServers
{
    public class ServerTimeChangedEventArgs:EventArgs
    {
        public string ServerId { get; private set; }
        public DateTime Date { get; private set; }
        public ServerTimeChangedEventArgs(string serverId, DateTime date)
        {
            ServerId = serverId;
            Date = date;
        }
    }

    public class ServerTimeDispatcher
    {
        public static readonly ServerTimeDispatcher Instance = new ServerTimeDispatcher();
        /// <summary>
        /// The one-second tick adds exactly one second per run, matching its 1000 interval, while
        /// the 60000 interval drives the network sync.
        /// </summary>
        private const int SYNC_INTERVAL = 60000;
        private const int INCREASE_TIMER_INTERVAL = 1000;
        private readonly RecurrentTask _syncTimeServers;
        private readonly RecurrentTask _addTimeServers;
        private ServerHolder _holder;
        private readonly ConcurrentDictionary<string,DateTime> _timeForServers = new ConcurrentDictionary<string, DateTime>();
        public event EventHandler<ServerTimeChangedEventArgs> OnServerTimeChanged;
        protected ServerTimeDispatcher()
        {
            _syncTimeServers = new RecurrentTask(
                SYNC_INTERVAL, SyncInternal, "sync time with network servers",  false);
            _addTimeServers = new RecurrentTask(
                INCREASE_TIMER_INTERVAL, AddTimeInternal, "add time for network servers", false);
        }

        /// <summary>
        /// Must be called before any times are kept, because both tasks read _holder and
        /// SyncInternal does nothing while it is null.
        /// </summary>
        public void Start(ServerHolder holder)
        {
            if (_syncTimeServers == null)
            {
                return;
            }
            _holder = holder;
            _syncTimeServers.Start();
            _addTimeServers.Start();
        }

        protected void SyncInternal()
        {
            if (_holder == null)
            {
                return;
            }
            foreach (var serverMetadata in _holder.GetAll())
            {
                try
                {
                    var date = ProcessManager.GetServerNetwork(serverMetadata).GetDateNow();
                    // A fresh server date replaces the locally advanced value, correcting any
                    // drift once per sync.
                    _timeForServers.AddOrUpdate(serverMetadata.ServerId, s => date, (s, time) => date);
                }
                catch
                {
                    // A server whose query throws keeps its previous time, and the tick keeps
                    // advancing that time while the server is active.
                    continue;
                }
               
            }
        }

        protected void AddTimeInternal()
        {
            
            // ToArray takes a snapshot, so entries added or replaced by a concurrent sync do not
            // disturb this loop.
            foreach (var item in _timeForServers.ToArray())
            {
                var serverId = item.Key;
                var time = item.Value;
                var serverMetadata = _holder.Get(serverId);
                // Unknown or inactive servers keep a frozen time and raise no event until they
                // become active again.
                if (serverMetadata == null || !serverMetadata.IsActive)
                {
                    continue;
                }
                // If a sync writes the key between the remove and the add, TryAdd fails and the
                // synced value stays, though the event still reports the incremented time.
                _timeForServers.TryRemove(serverId, out time);
                time = time.AddSeconds(1);
                _timeForServers.TryAdd(serverId, time);
                RaiseServerTimeChanged(serverId, time);
            }
        }

        private void RaiseServerTimeChanged(string serverId, DateTime date)
        {
            if (OnServerTimeChanged != null)
            {
                OnServerTimeChanged(this, new ServerTimeChangedEventArgs(serverId, date));
            }
        }
    }
}
