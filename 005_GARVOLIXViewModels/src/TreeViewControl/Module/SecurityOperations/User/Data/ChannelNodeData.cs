/*
 * Channel leaf node of a per-user channel tree. It decides equality with another node by comparing
 * server id, device and channel, so a rebuilt node can be matched to the one it replaces.
 */
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Device;
using GARVOLIX.MarshalObjects;
using GARVOLIX.ViewModels.TreeViewControl.Module.Perimeters.DataBase;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.NodeInterface;

namespace GARVOLIX.ViewModels.TreeViewControl.Module.SecurityOperations.User.Data
{
    /// <summary>
    /// Channel leaf of a user's channel tree.
    /// </summary>
    public class ChannelNodeData : ChannelNodeDataBase, INodeLeaf
    {
        #region constructors

        /// <summary>
        /// isEnabled defaults to true, so callers that do not pass it create enabled nodes.
        /// </summary>
        public ChannelNodeData(clConfigServer server, clDevice device, clChannel channel, bool isEnabled = true)
            : base(server, device, channel, isEnabled)
        {
        }

        #endregion

        #region override

        public override bool EqualsTo(ItemData obj)
        {
            // Null, or a node of another type, fails the 'as' cast and compares unequal. Instances
            // of a derived type still pass the cast.
            ChannelNodeData nd = obj as ChannelNodeData;

            if (nd == null)
            {
                return false;
            }

            // Equal only when server id, device and channel all match.
            return Server.ServerId == nd.Server.ServerId &&
                   Device.Equals(nd.Device) &&
                   Channel.Equals(nd.Channel);
        }

        #endregion
    }
}
