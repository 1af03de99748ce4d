using System.Linq;
using System.ServiceModel;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.MarshalObjects.Wcf;
using GARVOLIX.Task.Core.Wcf.Holders;
using GARVOLIX.TaskServer.Core.MultiNodes.Configuration;
using GARVOLIX.TaskServer.Core.MultiServers;
using GARVOLIX.TaskServer.Core.ServerParams;
using GARVOLIX.TaskServer.Core.Tasks;
using GARVOLIX.TaskServer.Interface;
using GARVOLIX.TaskServer.Interface.Interfaces;
using GARVOLIX.TaskServer.Interface.Interfaces.Network;

namespace GARVOLIX.TaskServer.Core.Starters.MainServer
{
    /// <summary>
    /// Registers the main server's own services (task dispatcher, server network, data streaming,
    /// server parameters) and its UDP discovery endpoint with the service holder. The names are the
    /// ones clients and other servers connect to.
    /// </summary>
    public static class MainServerWcfRegister
    {
        public static void FillWcfServiceHolder(MainServerConfigurationSection serverConfig, MarshalConfigServer currentServer,
                                                MarshalConfigSystem systemConfig)
        {
            ServiceHolder.Instance.Add(typeof(ProcessDispatcherImp), typeof(IProcessDispatcher), NetworkConstants.ProcessDispatcher, TransferMode.Buffered);
            ServiceHolder.Instance.Add(typeof(ServerNetwork), typeof(IServerNetwork), NetworkConstants.ServerNetwork, TransferMode.Buffered);
            // Large data goes as a stream, not as one buffered message.
            ServiceHolder.Instance.Add(typeof(DataStreaming.DataStreaming), typeof(IDataStreaming), NetworkConstants.DataStreaming, TransferMode.Streamed);
            ServiceHolder.Instance.Add(typeof(ServerParamImp), typeof(IServerParamImp), NetworkConstants.ServerParam, TransferMode.Buffered);

            // Discovery answers carry this server's identity: the address stored in the
            // configuration and every external address of the machine.
            string ipInDb = serverConfig.ServerEndpoint.Ip;
            var ips = IPAddressExtensions.GetAllExternalNetworkAddress()
                .Select(ip => new MarshalServerIp(ip, IPAddressExtensions.GetSubnetMask(ip))).ToList();
            var context = new NetworkContext(currentServer, new MarshalServerIp(ipInDb, IPAddressExtensions.GetSubnetMask(ipInDb)), ips,
                                             systemConfig != null ? systemConfig.Name : string.Empty);
            ServiceHolder.Instance.AddUdpDiscovery(typeof(UdpServerNetwork), typeof(IUdpServerNetwork), NetworkConstants.UdpServerNetwork, context);
        }
    }
}
