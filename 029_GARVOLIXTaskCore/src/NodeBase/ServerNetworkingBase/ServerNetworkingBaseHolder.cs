/*
 * Stores server metadata keyed by its address. If GetValue already returns an entry for that
 * address, later registrations are ignored and the first one stays.
 */
using GARVOLIX.Task.Core.NodeBase.Base;

namespace GARVOLIX.Task.Core.NodeBase.ServerNetworkingBase
{
    public abstract class ServerNetworkingBaseHolder<T> : NodeBaseHolder<T> where T : ServerNetworkingBaseMetadata
    {
        public override void Register(T sm)
        {
            if (GetValue(sm.Address) == null)
                SetValue(sm.Address, sm);
        }
    }
}
