/*
 * Abstract server metadata that passes address, ip and port unchanged to the node metadata base
 * and adds no state.
 */
using GARVOLIX.Task.Core.NodeBase.Base;

namespace GARVOLIX.Task.Core.NodeBase.ServerNetworkingBase
{
    public abstract class ServerNetworkingBaseMetadata : NodeBaseMetadata
    {
        protected ServerNetworkingBaseMetadata(string address, string ip, ushort port)
            : base(address, ip, port)
        {
        }
    }
}
