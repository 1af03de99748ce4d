/*
 * Represents one channel as a leaf node in the device configuration tree that can be dragged and
 * dropped as a channel set, and is marked as not multi-selectable. Identity rests on three ids, so
 * two instances built separately for the same server, device and channel compare equal. That is
 * what lets the controller find an existing node from freshly built data.
 */
using System.Collections.Generic;
using GARVOLIX.Client.Configs;
using GARVOLIX.MarshalObjects;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.ViewModels.TreeViewControl.Module.Perimeters;
using GARVOLIX.ViewModels.TreeViewControl.Module.Perimeters.DataBase;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.NodeInterface;
using System;
using GARVOLIX.Client.Device;

namespace GARVOLIX.ViewModels.TreeViewControl.Module.ConfigDevices.Data
{
	public class ChannelNodeData : ChannelNodeDataBase,
			INodeDragDrop, INodeDropChannels, INodeLeaf, INodeMultiSelectFalse
	{
		public ChannelNodeData(clConfigServer server, clDevice device, clChannel channel, bool isEnabled = true)
			:base(server, device, channel, isEnabled)
		{
		}

		/// <summary>
		/// Compares server id, device Guid and channel Guid. The enabled flag plays no part. Any
		/// object that is not a ChannelNodeData, null included, is never equal.
		/// </summary>
		public override bool EqualsTo(MarshalObjects.ItemData obj)
		{
			var data = obj as ChannelNodeData;
			if (data == null) return false;
			return Server.ServerId == data.Server.ServerId && Device.Guid == data.Device.Guid && Channel.Guid == data.Channel.Guid;
		}

        clConfigServer INodeDropChannels.Server
        {
            get
            {
                return Server;

            }
        }

        /// <summary>
        /// Builds a new one-element list on every read, so a drop target receives only this node's
        /// channel, and changes to the list do not reach the node.
        /// </summary>
        List<clChannel> INodeDropChannels.Channels
        {
            get { return new List<clChannel> { Channel }; }
        }

        #region Unused

        /// <summary>
        /// Returns an empty string, so this node supplies no image key.
        /// </summary>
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
