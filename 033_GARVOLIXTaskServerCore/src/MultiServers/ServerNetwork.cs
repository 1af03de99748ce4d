/*
 * Answers inter-server calls about the local node: identity checks, current network data, the
 * integration endpoint and the clock. It also passes raw message batches through to the task
 * dispatcher adapter. Every answer is built from ServerNodeParameters.Instance.CurrentServer or
 * computed on the spot, and the class itself keeps no state.
 */
using System;
using System.Linq;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.MarshalObjects.Marshal.Nodes.ClientServer;
using GARVOLIX.MarshalObjects.Marshal.Nodes.Nodes;
using GARVOLIX.MarshalObjects.Wcf;
using GARVOLIX.TaskServer.Core.Tasks;
using GARVOLIX.TaskServer.Interface.Interfaces.Network;

namespace GARVOLIX.TaskServer.Core.MultiServers
{
    /// <summary>
    /// Интерфейс для коммуникации между серверами
    /// </summary>
    public class ServerNetwork : IServerNetwork
    {
        public bool Poll(string serverId)
        {
            // A null or empty id counts as a match, so a caller without a target id always gets
            // true; otherwise the id must equal the current server's id exactly.
            if (!String.IsNullOrEmpty(serverId))
            {
                return serverId == ServerNodeParameters.Instance.CurrentServer.ServerId;
            }

            return true;
        }

        /// <summary>
        /// Получить данные сервера
        /// </summary>
        /// <returns></returns>
        public MarshalServerData GetData(string clientId)
        {
            var marshalConfigServer = ServerNodeParameters.Instance.CurrentServer;
            var ips = IPAddressExtensions.GetAllExternalNetworkAddress();
            // Each external address is paired with its subnet mask. The list is assigned to the
            // CurrentServer object's ServerIps before wrapping, so it reflects the addresses at
            // the time of the call.
            var serverIps = ips.Select(ip => new MarshalServerIp(ip, IPAddressExtensions.GetSubnetMask(ip))).ToList();
            marshalConfigServer.ServerIps = serverIps;
            return new MarshalServerData(marshalConfigServer);
        }

        /// <summary>
        /// Инициализация сообщения
        /// </summary>
        /// <returns></returns>
        public MarshalServerMessagingInitialized InitializationMessaging(MarshalClientMessagingInitData data)
        {
            return new MarshalServerMessagingInitialized();
        }

        public MarshalServerMessagingInitialized InitializationMessaging(MarshalServerMessagingInitData data)
        {
            return new MarshalServerMessagingInitialized();
        }

        /// <summary>
        /// Получить интеграционные параметры сервера
        /// </summary>
        /// <returns></returns>
        public MarshalIntegrationData GetIntegrationNode()
        {
            var currentServerData = ServerNodeParameters.Instance.CurrentServer;
            var integration = new MarshalIntegrationData
            {
                IP = currentServerData.IP,
                Port = currentServerData.Port,
                Protocol = currentServerData.Protocol
            };
            return integration;
        }

        public DateTime GetDateNow()
        {
            // Local server time, not UTC.
            return DateTime.Now;
        }

        public byte[] ProcessMessages(byte[] messages)
        {
            // The byte arrays are neither inspected nor altered here.
            return TaskDispatcherClientAdapter.Instance.ProcessMessages(messages);
        }
    }
}
