/*
 * Perimeter controller whose node factories wrap marshal objects in client objects and build the
 * node data types of the security user module. Server and device nodes get Guid.Empty as their
 * first argument; device and channel nodes are always created enabled, while server nodes follow
 * isActive.
 */
using System;
using GARVOLIX.ViewModels.TreeViewControl.Controller;
using GARVOLIX.ViewModels.TreeViewControl.Module.Perimeters;
using GARVOLIX.ViewModels.TreeViewControl.Module.Perimeters.DataBase;
using GARVOLIX.ViewModels.TreeViewControl.Module.SecurityOperations.User.Data;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Device;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

namespace GARVOLIX.ViewModels.TreeViewControl.Module.SecurityOperations.User
{
    public class SecurityPerimeterController : PerimeterController
    {
        public SecurityPerimeterController(ITreeViewControlVm treeControl, ModuleBase module)
            : base(treeControl, module)
        { }

        protected override ServerNodeDataBase GetServerNode(MarshalConfigServer server, bool isActive = true)
        {
            return new ServerNodeData(Guid.Empty, new clConfigServer(server), isActive);
        }

        protected override DeviceNodeDataBase GetDeviceNode(MarshalDevice device)
        {
            // A device node takes its server from device.Server, and a channel node below takes it
            // from the server of the channel's coupled device.
            return new DeviceNodeData(Guid.Empty, new clConfigServer(device.Server), new clDevice(device), true);
        }

        protected override ChannelNodeDataBase GetChannelNode(MarshalChannel channel)
        {
            return new ChannelNodeData(new clConfigServer(channel.CoupledDevice.Server), new clDevice(channel.CoupledDevice),
                                       new clChannel(channel), true);
        }
    }
}
