/*
 * Answers the UDP network interface's single query with the current server's id from
 * ServerNodeParameters.
 */
using GARVOLIX.TaskServer.Interface.Interfaces.Network;

namespace GARVOLIX.TaskServer.Core.MultiServers
{
    /// <summary>
    /// Интерфейс для коммуникации между серверами
    /// </summary>
    public class UdpServerNetwork:IUdpServerNetwork
    {
        public string GetServerId()
        {
            return ServerNodeParameters.Instance.CurrentServer.ServerId;
        }
    }
}
