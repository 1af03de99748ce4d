/*
 * Leaf node data for a channel in the archive tree. It shows no images and uses the channel name
 * as its hint. It equals another channel node for the same channel, the same coupled device and an
 * equal server.
 */
#region using
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Device;
using GARVOLIX.MarshalObjects;
using System;
using GARVOLIX.ViewModels.TreeViewControl.Module.Perimeters.DataBase;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.NodeInterface;

#endregion

namespace GARVOLIX.ViewModels.TreeViewControl.Module.ArchiveSystem.Data
{
    public class ChannelNodeData : ChannelNodeDataBase, INodeLeaf
    {
        #region Constructor
        public ChannelNodeData(clConfigServer server, clDevice device, clChannel channel, DateTime date, bool isEnabled = true) : base(server, device, channel, isEnabled)
        {
        }

        /// <summary>
        /// Callers without a date get today's date through the other constructor.
        /// </summary>
        public ChannelNodeData(clConfigServer server, clDevice device, clChannel channel, bool isEnabled = true) : this(server, device, channel, DateTime.Today, isEnabled)
        {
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

        public override string NodeHint
        {
            get
            {
                return Channel.Name;
            }
        }

        public override bool EqualsTo(ItemData obj)
        {
            ChannelNodeData item = obj as ChannelNodeData;

            // A non-null Server is required on this side only, and the other node's Server is
            // passed to Equals. The device is compared through the channel's CoupledDevice, not
            // through the Device property.
            return item != null &&
                this.Channel.Guid == item.Channel.Guid &&
                this.Channel.CoupledDevice.Guid == item.Channel.CoupledDevice.Guid &&
                this.Server != null &&
                this.Server.Equals(item.Server);
        }
        #endregion
    }
}
