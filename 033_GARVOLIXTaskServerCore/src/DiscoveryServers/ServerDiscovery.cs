using GARVOLIX.Task.Core.NodeBase.Base;
using GARVOLIX.Task.Core.NodeBase.DiscoveryBase;

namespace GARVOLIX.TaskServer.Core.DiscoveryServers
{
    /// <summary>
    /// Класс для поиска серверов
    /// </summary>
    public class ServerDiscovery : ServerDiscoveryBase
    {
    }
}
