/*
 * Node data for a device in the configuration perimeter tree, marked through interfaces for drag
 * and drop, dropping channels and multi-selection. Identity is the server id plus the device Guid,
 * and the icon depends on the device type and the channel count.
 */
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Device;
using GARVOLIX.Client.Helper;
using GARVOLIX.Client.Security;
using GARVOLIX.MarshalObjects;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.ViewModels.Holders;
using GARVOLIX.ViewModels.TreeViewControl.Module.ArchiveSystem.Data;
using GARVOLIX.ViewModels.TreeViewControl.Module.Perimeters;
using GARVOLIX.ViewModels.TreeViewControl.Module.Perimeters.DataBase;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.NodeInterface;
using System;
using System.Collections.Concurrent;

namespace GARVOLIX.ViewModels.TreeViewControl.Module.ConfigPerimeters.Data
{
    public class DeviceNodeData : DeviceNodeDataBase, 
        INodeDragDrop, 
        INodeDropChannels,
        INodeMultiSelectTrue
    {
        public DeviceNodeData(clConfigServer server, clDevice device, bool isEnabled = true)
            : base(server, device, isEnabled) {}

        /// <summary>
        /// Two nodes are equal when both are this type and share ServerId and device Guid; the
        /// device name plays no part.
        /// </summary>
        public override bool EqualsTo(ItemData obj)
        {
            var device = obj as DeviceNodeData;
            if (device == null) return false;
            return Server.ServerId == device.Server.ServerId && Device.Guid == device.Device.Guid;
        }

        public override string NodeImageKey
        {
            get
            {
                // IPC devices and any device with exactly one channel use the IPC icon. For
                // example, a non-IPC device with one channel gets it, while one with four channels
                // gets the default icon.
                if(Device.DeviceTypeId == (int)GARVOLIX.MarshalObjects.Marshal.Device.MarshalDeviceType.IPC ||
                   Device.Channels.Count == 1)
                    return "RemotePerimeterModule.DeviceIpcDefaultColor";

                return "RemotePerimeterModule.DeviceDefaultColor";
            }
        }

        clConfigServer INodeDropChannels.Server
        {
            get { return Server; }
        }
    }
}
