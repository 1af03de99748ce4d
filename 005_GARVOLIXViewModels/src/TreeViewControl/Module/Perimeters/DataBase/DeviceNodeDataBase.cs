/*
 * Holds the tree-node data for a device on a configuration server and derives how that node looks
 * from the server, the device and a mutable enabled flag. The caption is the device name, and the
 * icon key is recomputed from the device type, the flag and the device status each time it is
 * read. Node identity is the pair of server id and device GUID, used by both EqualsTo and
 * GetHashCodeDict. Explicit interface members forward to the public fields and properties, so
 * every interface view sees the same data.
 */
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Device;
using GARVOLIX.MarshalObjects;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.NodeInterface;
using System.Collections.Generic;

namespace GARVOLIX.ViewModels.TreeViewControl.Module.Perimeters.DataBase
{
    public abstract class DeviceNodeDataBase : 
        NodeDataBase,
        INodeSelectCtrl,
        INodeDevice,
        INodeEnabled,
        INodeChannels,
        INodeCtrlA
    {
        /// <summary>
        /// Starts from the constructor argument and changes only through SetIsEnable. IsEnabled,
        /// GetIsEnable and GetStatusIcon all read it.
        /// </summary>
        private bool _isEnabled;

        public readonly clConfigServer Server;
        public readonly clDevice Device;

        protected DeviceNodeDataBase(clConfigServer server, clDevice device, bool isEnabled = true)
        {
            Server = server;
            Device = device;
            _isEnabled = isEnabled;
        }

        /// <summary>
        /// Has no cache, so a change to the enabled flag or the device status shows up on the next
        /// read.
        /// </summary>
        public override string NodeImageKey
        {
            get
            {
                return GetStatusIcon();
            }
        }

        public override string NodeCaption
        {
            get { return Device.Name; }
        }

        public override bool IsEnabled
        {
            get { return _isEnabled; }
        }

        /// <summary>
        /// Accepts any DeviceNodeDataBase subclass, so two nodes match when their server id and
        /// device GUID are equal, whatever their concrete type.
        /// </summary>
        public override bool EqualsTo(ItemData obj)
        {
            var newItem = obj as DeviceNodeDataBase;
            if (newItem == null)
                return false;

            return Server.ServerId == newItem.Server.ServerId &&
                   Device.Guid == newItem.Device.Guid;
        }

        /// <summary>
        /// XORs the hashes of the device GUID, the server id and the runtime type. Two nodes with
        /// the same ids but different concrete types therefore usually get different hashes.
        /// </summary>
        public override int GetHashCodeDict()
        {
            return Device.Guid.GetHashCode() ^
                   Server.ServerId.GetHashCode() ^
                   GetType().GetHashCode();
        }

        clDevice INodeDevice.Device
        {
            get { return Device; }
        }

        /// <summary>
        /// Unlike IsEnabled, this also returns false when the device status is NotAvailable, even if the
        /// node is enabled.
        /// </summary>
        public bool GetIsEnable()
        {
            return _isEnabled && Device.Status != MarshalDeviceStatuses.NotAvailable;
        }

        public void SetIsEnable(bool isEnable)
        {
            _isEnabled = isEnable;
        }

        string INodeEnabled.NodeImageKey
        {
            get { return NodeImageKey; }
        }

        string INodeEnabled.NodeImageKey2
        {
            get { return NodeImageKey2; }
        }

        clConfigServer INodeEnabled.Server
        {
            get { return Server; }
        }

        public List<clChannel> Channels
        {
            get { return Device.Channels; }
        }

        /// <summary>
        /// The disabled flag wins over device status. Statuses other than NotAvailable and Connected give an
        /// empty key.
        /// </summary>
        private string GetStatusIcon()
        {
            // An IPC device type picks the DeviceIpc family of keys, and any other type picks the
            // Device family.
            var isIpc = Device.DeviceTypeId == (int)MarshalDeviceType.IPC;
            if (isIpc)
            {
                // A disabled node gets the disconnect key whatever its status. For example, a
                // disabled IPC device that is Connected still gets DeviceIpcDisconnectNetwork.
                if (!_isEnabled)
                {
                    return "RemotePerimeterModule.DeviceIpcDisconnectNetwork";
                }

                switch (Device.Status)
                {
                    case MarshalDeviceStatuses.NotAvailable:
                        return "RemotePerimeterModule.DeviceIpcVideoTimeoutFault";
                    case MarshalDeviceStatuses.Connected:
                        return "RemotePerimeterModule.DeviceIpcActive";
                }
            }
            else
            {
                if (!_isEnabled)
                {
                    return "RemotePerimeterModule.DeviceDisconnectNetwork";
                }

                switch (Device.Status)
                {
                    case MarshalDeviceStatuses.NotAvailable:
                        return (
                            "RemotePerimeterModule.DeviceVideoTimeoutFault");
                    case MarshalDeviceStatuses.Connected:
                        return "RemotePerimeterModule.DeviceActive";
                }
            }

            // Reached only by an enabled device whose status is neither NotAvailable nor
            // Connected, for either device type.
            return string.Empty;
        }
    }
}
