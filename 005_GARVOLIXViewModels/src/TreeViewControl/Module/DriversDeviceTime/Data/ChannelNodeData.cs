/*
 * Node data for one channel in the records tree. It carries the day it was built for and the
 * playback records already filtered for it, so its children can be built without another query. It
 * exposes the channel for playback and export through explicit interface members.
 */
using GARVOLIX.Client.Archive;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Device;
using GARVOLIX.MarshalObjects;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.Utils.Logger;
using GARVOLIX.ViewModels.TreeViewControl.Controller;
using GARVOLIX.ViewModels.TreeViewControl.Helpers;
using GARVOLIX.ViewModels.TreeViewControl.Module.ArchiveSystem.Data;
using GARVOLIX.ViewModels.TreeViewControl.Module.Perimeters.DataBase;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.NodeInterface;
using System;
using System.Collections.Generic;

namespace GARVOLIX.ViewModels.TreeViewControl.Module.DriversDeviceTime.Data
{
    public class ChannelNodeData : ChannelNodeDataBase,
        INodeVideoChannel,
        INodeExportChannel,
        INodeExportRecords
    {
        private readonly DateTime _date;
        private readonly List<clPlayBackDeviceRecord> _records;

        public ChannelNodeData(clDevice device, clChannel channel, DateTime date, List<clPlayBackDeviceRecord> records)
            : base(device.Server, device, channel)
        {
            // Name joins the device and channel names, e.g. device "Gate" and channel "Cam1" give
            // "Gate:Cam1"; equality and hashing both rely on it.
            Name = string.Format("{0}:{1}", device.Name, channel.Name);
            _date = date;
            _records = records;
        }

        public override string NodeImageKey
        {
            // The icon depends only on whether the device is IPC, unlike the configuration tree's
            // device node, which also checks the channel count.
            get { return Device.DeviceTypeId == (int)GARVOLIX.MarshalObjects.Marshal.Device.MarshalDeviceType.IPC ? "RemotePerimeterModule.DeviceIpcDefaultColor" : "RemotePerimeterModule.DeviceDefaultColor"; } 
        }

        public override string NodeImageKey2
        {
            get { return String.Empty; } 
        }

        public override string NodeCaption
        {
            get { return Name; }
        }

        public override bool EqualsTo(ItemData obj)
        {
            var cNode = obj as ChannelNodeData;
            if (cNode == null) return false;
            // Equal nodes need the same name, channel Guid and server; a channel with a null
            // server never equals anything.
            return Name == cNode.Name && Channel.Guid == cNode.Channel.Guid && Channel.Server != null && Channel.Server.Equals(cNode.Channel.Server);
        }

        public override int GetHashCodeDict()
        {
            // The hash uses only Name and type, which equal nodes always share, so it agrees with
            // EqualsTo.
            return Name.GetHashCode() ^ GetType().GetHashCode();
        }

        #region Свойства

        public string Name { get; private set; }

        clChannel INodeVideoChannel.Channel
        {
            get { return Channel; }
        }

        public DateTime Date
        {
            get { return _date; }
        }

        public string Caption
        {
            // The caption appends the date in the current culture's short date format after the
            // name.
            get { return string.Format("{0} {1}", Name, _date.ToShortDateString()); }
        }

        clChannel INodeExportChannel.Channel
        {
            get { return Channel; }
        }

        public List<clPlayBackDeviceRecord> Records
        {
            get { return _records; }
        }
        #endregion
    }
}
