using GARVOLIX.Task.Core.NodeBase.Base;
using GARVOLIX.Task.Core.NodeBase.DiscoveryBase;
using GARVOLIX.TaskServer.Core.MultiNodes.Server;

namespace GARVOLIX.TaskServer.Core.DiscoveryServers
{
    /// <summary>
    /// Класс для поиска серверов
    /// </summary>
    public class ServerDiscovery : ServerDiscoveryBase
    {
    }
}
