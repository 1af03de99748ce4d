/*
 * Provides the concrete tree-node data for one device on a configuration server. It builds on
 * DeviceNodeDataBase for caption, icon and enabled state, tightens equality to this exact node
 * kind, and exposes the server and the device's channel list through the drop-channels interface.
 */
using System.Collections.Generic;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Device;
using GARVOLIX.ViewModels.TreeViewControl.Module.Perimeters;
using GARVOLIX.ViewModels.TreeViewControl.Module.Perimeters.DataBase;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.NodeInterface;
using GARVOLIX.MarshalObjects;

namespace GARVOLIX.ViewModels.TreeViewControl.Module.ConfigDevices.Data
{
    public class DeviceNodeData : DeviceNodeDataBase,
        INodeDragDrop,
        INodeDropChannels,
        INodeMultiSelectFalse
    {
        public DeviceNodeData(clConfigServer server, clDevice device, bool isEnabled = true) 
            : base(server, device, isEnabled)
        {
        }

        public override bool EqualsTo(ItemData obj)
        {
            // Only another DeviceNodeData (or a subclass of it) can match. A different
            // DeviceNodeDataBase subclass with the same server id and device GUID returns false
            // here.
            var newItem = obj as DeviceNodeData;
            if (newItem == null)
                return false;

            return Server.ServerId == newItem.Server.ServerId &&
                   Device.Guid == newItem.Device.Guid;
        }

        clConfigServer INodeDropChannels.Server
        {
            get { return Server; }
        }

        /// <summary>
        /// Returns Device.Channels itself, the same list the base class's public Channels property
        /// gives.
        /// </summary>
        List<clChannel> INodeDropChannels.Channels
        {
            get { return Device.Channels; }
        }
    }
}
