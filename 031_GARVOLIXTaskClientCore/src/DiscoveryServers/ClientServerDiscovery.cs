/*
 * Client-side server discovery that reuses ServerDiscoveryBase unchanged.
 */
using GARVOLIX.Task.Core.NodeBase.DiscoveryBase;

namespace GARVOLIX.TaskClient.Core.DiscoveryServers
{
    public class ClientServerDiscovery : ServerDiscoveryBase
    {
    }
}
