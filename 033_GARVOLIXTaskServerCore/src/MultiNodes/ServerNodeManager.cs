using System.ServiceModel;
using GARVOLIX.MarshalObjects;
using GARVOLIX.MarshalObjects.MethodCallService;
using GARVOLIX.MarshalObjects.Utils;
using GARVOLIX.TaskServer.Core.MultiNodes.Satellite;
using GARVOLIX.Task.Core.NodeBase.Base;
using GARVOLIX.TaskServer.Core.MultiNodes.Configuration;
using GARVOLIX.Task.Core.DiscoveryServers;
using GARVOLIX.TaskServer.Interface;
using GARVOLIX.TaskServer.Interface.Interfaces.Network;

namespace GARVOLIX.TaskServer.Core.MultiNodes
{
    public static class ServerNodeManager
    {
        /// <summary>
        /// Gets the process dispatcher - client contract.
        /// </summary>
        /// <param name="satellite">The satellite.</param>
        /// <returns>The process dispatcher-client contract.</returns>
        public static IProcessDispatcher GetProcessDispatcher(SatelliteMetadata satellite)
        {
            // A new client contract is created on every call; none is cached or shared.
            return new ProcessDispatcherClientContract(satellite);
        }

        /// <summary>
        /// Gets the satellite - client contract.
        /// </summary>
        /// <param name="satellite">The satellite.</param>
        /// <returns>The satellite-client contract.</returns>
        public static ISatellite GetSatellite(SatelliteMetadata satellite)
        {
            // Each call returns a new contract, so polling and initialization each build their own
            // client.
            return new SatelliteClientContract(satellite);
        }

        /// <summary>
        /// Gets the server network - client contract.
        /// </summary>
        /// <param name="serverMetadata">The server metadata.</param>
        /// <returns>The server network interface that created.</returns>
        public static IServerNetwork GetServerNetwork(ServerMetadata serverMetadata)
        {
            return new ServerNetworkClientContract(serverMetadata);
        }
    }
}
