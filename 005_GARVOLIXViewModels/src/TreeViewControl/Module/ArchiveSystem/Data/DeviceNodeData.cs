/*
 * Node data for a device in the archive tree. Its caption and hint are fixed when it is built, and
 * its icon is chosen by device type and channel count. Two instances are equal when they refer to
 * the same device Guid on an equal server.
 */
#region using

using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Device;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.NodeInterface;
using System;
using GARVOLIX.MarshalObjects;
using GARVOLIX.ViewModels.TreeViewControl.Module.Perimeters.DataBase;

#endregion

namespace GARVOLIX.ViewModels.TreeViewControl.Module.ArchiveSystem.Data
{
    public class DeviceNodeData : DeviceNodeDataBase
    {
        #region Properties
        public readonly string Hint;

        private string nameValue;
        public string Name
        {
            get { return nameValue; }
            private set { nameValue = value; }
        }
        #endregion

        #region Constructor
        public DeviceNodeData(clConfigServer server,clDevice device, bool isEnabled = true) : base(server, device, isEnabled)
        {
            // Name and Hint are copied once here, so a later rename of the device does not change
            // the caption until new node data is made. The hint is the name only when the device
            // has an AdditionDate; otherwise it is empty.
            Name = device.Name;
            Hint = device.AdditionDate != null ? device.Name : "";

        }
        #endregion
        
        #region Overrides of NodeDataBase
        public override string NodeImageKey
        {
            get
            {
                // Devices of type IPC, and any device with exactly one channel, get the first key.
                // A device of another type with two channels gets the default key.
                if (Device.DeviceTypeId == (int)MarshalDeviceType.IPC || Device.Channels.Count == 1)
                {
                    return "RemotePerimeterModule.DeviceIpcDefaultColor"; 
                }
                return "RemotePerimeterModule.DeviceDefaultColor";
            }
        }
        public override string NodeImageKey2
        {
            get { return string.Empty; }
        }

        public override string NodeCaption
        {
            get
            {
                return Name;
            }
        }

        public override string NodeHint
        {
            get
            {
                return Hint;
            }
        }

        public override bool EqualsTo(ItemData obj)
        {
            DeviceNodeData item = obj as DeviceNodeData;
            return item != null && Device.Guid == item.Device.Guid && Server != null && Server.Equals(item.Server); 
        }
        #endregion


    }
}
