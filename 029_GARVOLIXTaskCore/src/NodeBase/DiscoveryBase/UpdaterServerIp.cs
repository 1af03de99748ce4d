/*
 * Finds a server's current address by discovery, matching on its server id, and writes the found
 * address back into the server metadata. FindAndUpdateUrl subscribes to the discovery's progress
 * and completion events, starts an asynchronous search, and blocks on a reset event. It stops
 * waiting when a matching server arrives, when completion fires, or when the wait times out. The
 * event handlers and the waiting call share the found-server field, the target id and the reset
 * event, so two lookups running at once on one instance would overwrite each other's target and
 * result.
 */
using System;
using System.Threading;
using GARVOLIX.Task.Core.DiscoveryServers;
using GARVOLIX.Task.Core.NodeBase.DiscoveryBase.EventArgs;
using GARVOLIX.Task.Core.Wcf.Holders;

namespace GARVOLIX.Task.Core.NodeBase.DiscoveryBase
{
    /// <summary>
    /// Обновление IP-адреса метадаты сервера (UDP)
    /// </summary>
    public abstract class UpdaterServerIp: IUpdaterServerIp
    {
        /// <summary>
        /// Set by the first matching server or by search completion; FindAndUpdateUrl resets it
        /// before each search.
        /// </summary>
        private readonly ManualResetEventSlim _eventSlim = new ManualResetEventSlim();
        private DiscoveryServerFind _discoveryServerFind;
        private string _serverId;

        //Discovery для поиска сервера
        private readonly IServerDiscoveryBase _clientServerDiscovery;

        protected UpdaterServerIp(IServerDiscoveryBase clientServerDiscovery)
        {
            _clientServerDiscovery = clientServerDiscovery;
        }

        /// <summary>
        /// Найти и обновить Url сервера
        /// </summary>
        public virtual bool FindAndUpdateUrl(ServerMetadata sm, out NetworkContext resultNetworkContext, int time = 5000)
        {
            resultNetworkContext = null;
            if (sm == null)
            {
                return false;
            }
            try
            {
                var url = sm.Address;
                // Cleared before subscribing so that a result from an earlier search cannot be
                // applied to this server.
                _discoveryServerFind = null;
                _serverId = sm.ServerId;
                _eventSlim.Reset();
                _clientServerDiscovery.OnProgress += Discovery_OnProgress;
                _clientServerDiscovery.OnComplete += Discovery_OnComplete;
                _clientServerDiscovery.FindAsync(time);
                // Waits one second longer than the search time so that the completion event of a
                // search that runs its full time can still arrive. For example, a time of 5000
                // gives a 6000 ms wait.
                _eventSlim.Wait(time + 1000);
                if (_discoveryServerFind != null)
                {
                    sm.SetUrl(_discoveryServerFind.RemoteAddress);
                    resultNetworkContext = _discoveryServerFind.NetworkContext;
                }
                // Returns true only when the address text changed. No match, or a match at the
                // same address, gives false, while resultNetworkContext is filled whenever a match
                // was found.
                return !url.Equals(sm.Address);
            }
            finally
            {
                // The handlers are removed even if the search throws, so later searches on the
                // same discovery do not call into this lookup.
                _clientServerDiscovery.OnProgress -= Discovery_OnProgress;
                _clientServerDiscovery.OnComplete -= Discovery_OnComplete;
            }
        }
        
        /// <summary>
        /// Доступно ли обновление для сервера
        /// Обычно доступно всегда, если же указан IP-адрес, то обновление недоступно
        /// </summary>
        public virtual bool CanUpdate(ServerMetadata sm)
        {
            return true;
        }

        private void Discovery_OnProgress(object sender, ServerFindProgressEventArgs e)
        {
            SetNetworkContext(e.Server);
        }

        private void Discovery_OnComplete(object sender, ServerFindCompleteEventArgs e)
        {
            // If a progress event has already matched, completion is ignored so that the first
            // match is kept.
            if (_eventSlim.IsSet)
            {
                return;
            }
            foreach (var item in e.Servers)
            {
                SetNetworkContext(item);
            }
            _eventSlim.Set();
        }

        private void SetNetworkContext(DiscoveryServerFind serverFind)
        {
            if (serverFind == null)
            {
                return;
            }
            var ni = serverFind.NetworkContext;
            // A server counts only if its network context carries the same server id as the
            // metadata being updated.
            if (ni != null && _serverId == ni.ServerId)
            {
                _discoveryServerFind = serverFind;
                _eventSlim.Set();
            }
        }
    }

}
