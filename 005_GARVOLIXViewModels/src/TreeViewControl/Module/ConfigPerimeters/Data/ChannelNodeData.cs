/*
 * Channel leaf node data for the configuration tree that also allows multi-selection and shows no
 * images. Two nodes are equal when their server ids, device Guids and channel Guids all match. The
 * device is taken from the Device property, not from the channel.
 */
#region using
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Device;
using GARVOLIX.MarshalObjects;
using GARVOLIX.ViewModels.TreeViewControl.Module.Perimeters.DataBase;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.NodeInterface;

#endregion

namespace GARVOLIX.ViewModels.TreeViewControl.Module.ConfigPerimeters.Data
{
    public class ChannelNodeData : ChannelNodeDataBase, INodeLeaf, INodeMultiSelectTrue
    {
        #region Constructor
        public ChannelNodeData(clConfigServer server, clDevice device, clChannel channel, bool isEnabled = true) : base(server, device, channel, isEnabled)
        {
        }
        #endregion

        #region Overrides of NodeDataBase

        public override bool EqualsTo(ItemData obj)
        {
            ChannelNodeData item = obj as ChannelNodeData;
            // Comparing ServerId rather than server objects lets nodes built from separate config
            // objects for one server still match.
            return item != null && Server.ServerId == item.Server.ServerId && Device.Guid == item.Device.Guid &&
                this.Channel.Guid == item.Channel.Guid;
        }
        #endregion
        #region Overrides of NodeDataBase
        public override string NodeImageKey
        {
            get { return string.Empty; }
        }
        public override string NodeImageKey2
        {
            get { return string.Empty; }
        }
        #endregion
    }
}
