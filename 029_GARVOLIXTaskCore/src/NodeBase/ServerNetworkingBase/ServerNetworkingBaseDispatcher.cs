/*
 * Periodically searches the network by UDP discovery for services exposing IUdpServerNetwork and
 * passes each finished search to a handler that subclasses supply. RegisterSatellites starts a
 * recurring task that runs every 10000 ms. Each run creates a new discovery client, attaches the
 * subclass handler and then a disposal handler, and starts an asynchronous search that lasts 5000
 * ms.
 */
using System;
using System.Diagnostics;
using System.ServiceModel.Discovery;
using GARVOLIX.MarshalObjects.Utils;
using GARVOLIX.Task.Core.NodeBase.Base;
using GARVOLIX.TaskServer.Interface.Interfaces.Network;

namespace GARVOLIX.Task.Core.NodeBase.ServerNetworkingBase
{
    public abstract class ServerNetworkingBaseDispatcher<T> : NodeBaseDispatcher<T> where T : ServerNetworkingBaseMetadata
    {
        private const int INTERVAL = 10000;
        private const int INTERVAL_DISCOVERY_SERVERS = 5000;

        private RecurrentTask _discoveryServers;

        protected abstract void discoveryClient_FindCompleted(object sender, FindCompletedEventArgs e);

        protected ServerNetworkingBaseDispatcher(ServerNetworkingBaseHolder<T> holder)
            : base(holder)
        {
            _isStartSatellitesPoller = true;
        }

        protected override void RegisterSatellites()
        {
            _discoveryServers = new RecurrentTask(INTERVAL, DiscoveryServers, "discovery network servers", false);
            _discoveryServers.Start();
        }

        private void DiscoveryServers()
        {
            var discoveryClient = new DiscoveryClient(new UdpDiscoveryEndpoint());
            {
                discoveryClient.FindCompleted += discoveryClient_FindCompleted;
                // This handler is added after the subclass handler, so that handler reads the
                // results before the client is disposed. Each client serves one search only.
                discoveryClient.FindCompleted += (sender, e) => ((IDisposable)discoveryClient).Dispose();

                discoveryClient.FindAsync(new FindCriteria(typeof(IUdpServerNetwork))
                    {
                        Duration = TimeSpan.FromMilliseconds(INTERVAL_DISCOVERY_SERVERS)
                    });
            }
        }

        protected override int GetIdProccess(T satelliteMetadata)
        {
            // The metadata is ignored, so every satellite reports the current process id.
            return Process.GetCurrentProcess().Id;
        }
    }
}
