/*
 * Node data types for the wizard tree's channels, devices and servers, each with its own equality
 * rule and display values. Channel and device nodes compare their server with Server.Equals and
 * are never equal when their own Server is null. Server nodes compare by ServerId. The image keys
 * here are empty apart from the device key, which depends on the device type.
 */
using System;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Device;
using GARVOLIX.MarshalObjects;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.ViewModels.TreeViewControl.Module.Perimeters.DataBase;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.NodeInterface;
using GARVOLIX.MarshalObjects.NodePerimeter;
using System.Windows;

namespace GARVOLIX.ViewModels.TreeViewControl.Module.WizardSource.Data
{ 
    public class ChannelNodeData : ChannelNodeDataBase
    {
        public ChannelNodeData(clConfigServer server, clDevice device, clChannel channel, System.DateTime date, bool isEnabled = true)
            : base(server, device, channel, isEnabled)
        {
        }
        /// <summary>
        /// This constructor passes DateTime.Today on to the constructor that takes a date.
        /// </summary>
        public ChannelNodeData(clConfigServer server, clDevice device, clChannel channel, bool isEnabled = true)
            : this(server, device, channel, DateTime.Today, isEnabled)
        {
        }
        public override string NodeImageKey { get { return string.Empty; } }
        public override string NodeImageKey2 { get { return string.Empty; } }
        /// <summary>
        /// The hint is always the channel's name.
        /// </summary>
        public override string NodeHint
        {
            get { return Channel.Name; }
        }


        public override bool EqualsTo(ItemData obj)
        {
            ChannelNodeData n = obj as ChannelNodeData;

            if (n == null) return false;

            // The device is compared through Channel.CoupledDevice rather than the Device field.
            // Because of the Server null check, two nodes that both lack a server are never equal.
            return Channel.Guid == n.Channel.Guid &&
                   Channel.CoupledDevice.Guid == n.Channel.CoupledDevice.Guid &&
                   Server != null && Server.Equals(n.Server);
        }
    }

    public class DeviceNodeData : DeviceNodeDataBase
    {

        private string _Name;
        public string Name
        {
            get { return _Name; }
            private set { _Name = value; }
        }

        public readonly string Hint;

        public DeviceNodeData(clConfigServer server, clDevice device, bool isEnabled = true)
            : base(server, device, isEnabled)
        {
            // The name is copied once at construction, so renaming the device later does not
            // change the caption of this node.
            Name = device.Name;
            // The hint is the device name when AdditionDate is set, and empty otherwise.
            Hint = device.AdditionDate != null ? device.Name : "";
        }

        public override string NodeImageKey
        {
            get
            {
                // IP camera devices get their own image key, and every other device type gets the
                // default key.
                if (Device.DeviceTypeId == (int)GARVOLIX.MarshalObjects.Marshal.Device.MarshalDeviceType.IPC)
                {
                    return "RemotePerimeterModule.DeviceIpcDefaultColor";
                }
                return "RemotePerimeterModule.DeviceDefaultColor";
            }
        }
        public override string NodeImageKey2 { get { return string.Empty; } }

        public override string NodeCaption {get { return Name; }}

        public override string NodeHint { get { return Hint; }}

        public override bool EqualsTo(ItemData obj)
        {
            DeviceNodeData n = obj as DeviceNodeData;

            if (n == null) return false;

            // Server equality relies on clConfigServer.Equals, not on ServerId as the server node
            // below does.
            return Device.Guid == n.Device.Guid && Server != null && Server.Equals(n.Server);
        }
    }

    public class ServerNodeData : ServerNodeDataBase, INodeServer
    {
        public ServerNodeData(clConfigServer server, bool isEnabled = true)
            : base(server, isEnabled)
        {
        }
        public override string NodeImageKey
        {
            get
            {
                return "";
            }
        }
        public override bool EqualsTo(ItemData obj)
        {
            ServerNodeData n = obj as ServerNodeData;

            if (n == null) return false;

            // Only ServerId is compared, so two server objects with the same id count as one node.
            return Server.ServerId == n.Server.ServerId;
        }

        clConfigServer INodeServer.Server
        {
            get { return Server; }
        }
    }
   
}
