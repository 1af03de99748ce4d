/*
 * Tree node data for a device. Two nodes count as the same when server id and device Guid match.
 * As a drop source it carries the server and every channel of the device.
 */
using System.Collections.Generic;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Device;
using GARVOLIX.ViewModels.TreeViewControl.Module.Perimeters.DataBase;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.NodeInterface;
using GARVOLIX.MarshalObjects;

namespace GARVOLIX.ViewModels.TreeViewControl.Module.Perimeters.Data
{
    /// <summary>Класс нода данных устройства.</summary>
    public class DeviceNodeData : DeviceNodeDataBase, INodeDragDrop, INodeDropChannels, INodeMultiSelectFalse
    {
        public DeviceNodeData(clConfigServer server, clDevice device, bool isEnabled = true)
            : base(server, device, isEnabled)
        {
        }

        public override bool EqualsTo(ItemData obj)
        {
            DeviceNodeData n = obj as DeviceNodeData;

            if (n == null) return false;

            // The channels are not compared, so a device node is still equal after its channel
            // list has changed.
            return Server.ServerId == n.Server.ServerId && Device.Guid == n.Device.Guid;
        }

        clConfigServer INodeDropChannels.Server
        {
            get { return Server; }
        }

        List<clChannel> INodeDropChannels.Channels
        {
            // Dropping a device node passes along all of the device's channels, as held in
            // Device.Channels.
            get { return Device.Channels; }
        }
    }
}
