/*
 * Declares a contract over ServerMetadata: a bool check, and a bool search that outputs a
 * NetworkContext, time defaulting to 5000.
 */
using GARVOLIX.Task.Core.DiscoveryServers;
using GARVOLIX.Task.Core.Wcf.Holders;

namespace GARVOLIX.Task.Core.NodeBase.DiscoveryBase
{
    public interface IUpdaterServerIp
    {
        bool FindAndUpdateUrl(ServerMetadata sm, out NetworkContext resultNetworkContext, int time = 5000);
        bool CanUpdate(ServerMetadata sm);
    }
}
