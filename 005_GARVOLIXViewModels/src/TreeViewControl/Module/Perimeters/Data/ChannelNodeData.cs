/*
 * Tree node data for a single channel. Two nodes count as the same when server id, device Guid and
 * channel Guid all match. The node can act as a drop source carrying just its own channel. It
 * stores the main and additional stream statuses handed to it and exposes the image keys through
 * INodeStreamStatus.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Device;
using GARVOLIX.ViewModels.TreeViewControl.Module.Perimeters.DataBase;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.NodeInterface;
using GARVOLIX.MarshalObjects;
using GARVOLIX.TaskClient.Perimeters;

namespace GARVOLIX.ViewModels.TreeViewControl.Module.Perimeters.Data
{
    /// <summary>Класс нода данных канала.</summary>
    public class ChannelNodeData : ChannelNodeDataBase, INodeDragDrop, INodeDropChannels, INodeLeaf, INodeStreamStatus, INodeMultiSelectFalse
    {
        public ChannelNodeData(clConfigServer server, clDevice device, clChannel channel, bool isEnabled = true)
            : base(server, device, channel, isEnabled)
        {
        }

        public override bool EqualsTo(ItemData obj)
        {
            ChannelNodeData n = obj as ChannelNodeData;

            if (n == null) return false;

            // All three ids must match, because the same channel Guid under another device or
            // server is a different node.
            return Server.ServerId == n.Server.ServerId && Device.Guid == n.Device.Guid && Channel.Guid == n.Channel.Guid;
        }


        clConfigServer INodeDropChannels.Server
        {
            get { return Server; }
        }

        List<clChannel> INodeDropChannels.Channels
        {
            // A new one-item list is made on each read, so a drop from a channel node carries only
            // that channel.
            get { return new List<clChannel> { Channel }; }
        }

        public Guid ChannelGuid
        {
            get { return Channel.Guid; }
        }

        public void SetMainStatus(StreamStatus status) 
        {
            // Only the base field is updated here; nothing in this method refreshes the view.
            _mainStatus = status;
        }

        public void SetAdditionalStatus(StreamStatus status) 
        {
            _additionalStatus = status;
        }
        string INodeStreamStatus.NodeImageKey
        {
            // The explicit interface members forward to the base image key properties.
            get { return NodeImageKey; }
        }
        string INodeStreamStatus.NodeImageKey2
        {
            get { return NodeImageKey2; }
        }
    }
}
