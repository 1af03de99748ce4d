/*
 * Keeps the configuration perimeter tree in step with live perimeter events, using the
 * PerimeterController machinery with its own node data types. The factory overrides at the bottom
 * wrap marshal objects in client objects and config-specific node data. The event overrides pass
 * that node data to PartialRefreshInternal for nodes already in the tree. Server hints are
 * refreshed from two sources: server data change notifications and the perimeter change event of
 * the SystemPerimeters singleton, which the constructor subscribes to.
 */
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Device;
using GARVOLIX.Client.Security;
using GARVOLIX.MarshalObjects.Marshal;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.NodePerimeter.PerimeterEventArgs;
using GARVOLIX.MarshalObjects.Tasks.Events.ClientServer;
using GARVOLIX.TaskClient.Perimeters;
using GARVOLIX.TaskClient.Perimeters.PerimeterEventArgs;
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.ViewModels.Holders;
using GARVOLIX.ViewModels.TreeViewControl.Helpers;
using GARVOLIX.ViewModels.TreeViewControl.Module.ArchiveSystem;
using GARVOLIX.ViewModels.TreeViewControl.Module.ArchiveSystem.Data;
using GARVOLIX.ViewModels.TreeViewControl.Module.DriversDeviceTime.Data;
using GARVOLIX.ViewModels.TreeViewControl.Module.Perimeters;
using GARVOLIX.ViewModels.TreeViewControl.Module.Perimeters.DataBase;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.NodeInterface;
using System;
using System.Windows.Threading;
using System.Collections.Concurrent;

namespace GARVOLIX.ViewModels.TreeViewControl.Module.ConfigPerimeters
{
    public class ConfigPerimeterController : PerimeterController
    {
        private readonly ITreeViewControlVm _treeViewControlVm;

        /// <summary>
        /// Shared singleton; the constructor attaches a handler to its OnPerimeterChanged event, so
        /// each controller instance receives perimeter changes once constructed.
        /// </summary>
        private readonly ISystemPerimeters _systemPerimeters = SystemPerimeters.Instance;

        public ConfigPerimeterController(ITreeViewControlVm treeControl, GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.ModuleBase module)
            : base(treeControl, module)
        {
            _treeViewControlVm = treeControl;
            _systemPerimeters.OnPerimeterChanged += _systemPerimeters_OnPerimeterChanged;
        }

        /// <summary>
        /// Refreshes a device only when a node for it already exists, so status events never add
        /// new devices to the tree.
        /// </summary>
        protected override void OnDeviceStatusChanged(PerimeterDeviceStatusChanged data)
        {
            var deviceNode = GetExistDeviceNode(data.Device);
            if (deviceNode == null) return;

            PartialRefreshInternal(GetDeviceNode(data), null, true);
        }

        /// <summary>
        /// Stream status changes have no effect on this tree.
        /// </summary>
        protected override void OnStreamStatusChanged(TaskClient.Perimeters.PerimeterEventArgs.PerimeterStreamStatusChangedEventArgs data)
        {
        }

        /// <summary>
        /// Events without a channel are dropped before CoupledDevice is read. The channel is
        /// refreshed under its device node, and only if that device is already shown.
        /// </summary>
        protected override void OnPerimeterChannelChanged(PerimeterChannelEvent data)
        {
            var channel = data.Channel;
            if (channel == null) return;

            var deviceNode = GetExistDeviceNode(data.Channel.CoupledDevice);
            if (deviceNode == null) return;

            PartialRefreshInternal(GetChannelNode(data.Channel), deviceNode, true);
        }

        /// <summary>
        /// Runs the base handling first, then updates the server node's hint. The node is found
        /// among the top-level nodes by data equality. Nothing happens if it isn't shown or its
        /// data isn't the config ServerNodeData, and the hint is replaced only when ChangingHint
        /// reports a change for that server's Guid.
        /// </summary>
        protected override void ServerDataChangedExecute(NodeDataChanged eventData)
        {
            base.ServerDataChangedExecute(eventData);

            var serverNode = GetServerNode(eventData);
            var nodesRoot = _treeControl.GetTopNodes();
            var nodeServer = TreeHelper.GetNodeByData(nodesRoot, serverNode);
            if (nodeServer == null) return;

            var cfg_serverNode = serverNode as Data.ServerNodeData;
            if(cfg_serverNode == null) return;

            if (cfg_serverNode.ChangingHint(serverNode.Server.Guid))
                nodeServer.UpdateHint(cfg_serverNode.GetNewHint());
        }

        /// <summary>
        /// Walks the top-level nodes whose data implements IChangingHintServer and asks each
        /// whether the change to this device's server alters its hint; null nodes and other data
        /// types are skipped, and only nodes answering true get a new hint.
        /// </summary>
        protected void _systemPerimeters_OnPerimeterChanged(object sender, PerimeterChangedEventArgs e)
        {
            var topNodes = _treeViewControlVm.GetTopNodes();
            foreach (var node in topNodes)
            {
                if (node == null) continue;
                var nodeData = node.NodeData as IChangingHintServer;
                if (nodeData == null) continue;
                if (nodeData.ChangingHint(e.EventChanged.Device.Server.Guid))
                    node.UpdateHint(nodeData.GetNewHint());
                
            }
        }

        /// <summary>
        /// The factories wrap marshal objects in client objects. Devices and channels take their
        /// server from the device itself, and a channel's device is its CoupledDevice.
        /// </summary>
        protected override ServerNodeDataBase GetServerNode(MarshalConfigServer server, bool isActive = true)
        {
            return new Data.ServerNodeData(new clConfigServer(server), isActive);
        }

        protected override DeviceNodeDataBase GetDeviceNode(MarshalDevice device)
        {
            return new Data.DeviceNodeData(new clConfigServer(device.Server), new clDevice(device));
        }

        protected override ChannelNodeDataBase GetChannelNode(MarshalChannel channel)
        {
            return new Data.ChannelNodeData(new clConfigServer(channel.CoupledDevice.Server), new clDevice(channel.CoupledDevice), new clChannel(channel), true);
        }
    }
}
