/*
 * Default tree source for the perimeter wizard. The root lists the devices of every known server
 * that the current user may see, and each device expands into its visible channels. GetNodes
 * builds children when a node is expanded. GetNode rebuilds a single device or channel node from
 * current perimeter data and asks for the node's removal when the device or channel is gone.
 * Admins see everything; other users see only devices that have at least one of their channels,
 * and only those channels. The AddFor methods are virtual, so a subclass can change the children.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Device;
using GARVOLIX.Client.Perimeter;
using GARVOLIX.Task.Core.DiscoveryServers;
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.ViewModels.TreeViewControl.Module.Perimeters.DataBase;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

namespace GARVOLIX.ViewModels.TreeViewControl.Module.WizardSource
{
    public class BasicScenario:NodeProviderBase
    {

        #region public 

        public override ObservableCollection<NodeViewData> GetNodes(NodeViewData nodeViewData)
        {

            List<NodeViewData> result = new List<NodeViewData>();

            NodeProviderData providerData = nodeViewData.ProviderData;

            // Root and device are separate checks; any other node type, such as a channel, gets an
            // empty collection.
            RootNodeData rootNodeData = nodeViewData.NodeData as RootNodeData;
            if (rootNodeData != null)
            {
                AddForRootNodeData(nodeViewData, providerData, result);
            }

            DeviceNodeDataBase deviceNodeData = nodeViewData.NodeData as DeviceNodeDataBase;
            if (deviceNodeData != null)
            {
                AddForDeviceNodeData(nodeViewData, providerData, result);
            }

            return result.ToObservableCollection();

        }

        public override string ID
        {
            get
            {
                return "WizardScenarioModule.ActionScenario";
            }
        }

        /// <summary>
        /// Refreshes one node: device and channel data are looked up again, and any other type gets
        /// a not-supported result.
        /// </summary>
        public override GetNodeResult GetNode(GetNodeParams parameters)
        {

            if (parameters.NodeData is DeviceNodeDataBase)
            {
                return GetDeviceNodeData(parameters);
            }
            else
                if (parameters.NodeData is ChannelNodeDataBase)
                {
                    return GetChannelNodeData(parameters);
                }

            return GetNodeResult.CreateNotSupported();

        }

        #endregion

        #region virtual

        protected virtual void AddForRootNodeData(NodeViewData nodeViewData, NodeProviderData providerData, List<NodeViewData> result)
        {

            // ReSharper disable once PossibleNullReferenceException
            RootNodeData rootNodeData = nodeViewData.NodeData as RootNodeData;

            if (rootNodeData == null)
            {
                return;
            }

            // User rights are read on each call, so a change to the user's channels shows the next
            // time the root is expanded.
            bool isAdmin = Client.Helper.CurrentUserHelper.IsCurrentUserAdmin();
            List<System.Guid> currentUserChannels = Client.Helper.CurrentUserHelper.GetCurrentUser().Channels;

            // Servers do not appear as nodes; their devices go straight under the root.
            List<ServerMetadata> servers = ServerHolder.Instance.GetAll();

            foreach (ServerMetadata server in servers)
            {
                List<clDevice> devices = clPerimeter.GetDevices(server.ServerId);

                foreach (clDevice device in devices)
                {
                    // Example: a non-admin whose channel list holds one channel of device A and
                    // none of device B sees A but not B.
                    if (isAdmin || device.HasAnyChannel(currentUserChannels))
                    {
                        // The device's own Server config is passed, while the enabled flag comes
                        // from the server metadata's IsActive.
                        DeviceNodeDataBase nodeData = GetDeviceNode(device.Server, device, server.IsActive, providerData);
                        NodeViewData nd = new NodeViewData(nodeData, providerData, NodeStatus.CollapsedWithChildren);
                        result.Add(nd);
                    }
                }
            }
        }

        protected virtual void AddForDeviceNodeData(NodeViewData nodeViewData, NodeProviderData providerData, List<NodeViewData> result)
        {
            DeviceNodeDataBase nodeData = nodeViewData.NodeData as DeviceNodeDataBase;

            if (nodeData == null)
            {
                return;
            }

            bool isAdmin = Client.Helper.CurrentUserHelper.IsCurrentUserAdmin();
            List<System.Guid> currentUserChannels = Client.Helper.CurrentUserHelper.GetCurrentUser().Channels;

            //BasicScenario fill channel by default
            foreach (clChannel channel in nodeData.Device.Channels)
            {
                // Each channel is checked against the user's channel guids, so a visible device
                // may list only part of its channels.
                if (isAdmin || currentUserChannels.Contains(channel.Guid))
                {
                    // Channel nodes take the device node's IsEnabled and are leaves
                    // (NodeStatus.Empty).
                    ChannelNodeDataBase nodeD = GetChannelNode(nodeData.Server, nodeData.Device, channel, nodeData.IsEnabled, providerData);
                    NodeViewData nd = new NodeViewData(nodeD, providerData, NodeStatus.Empty);

                    result.Add(nd);
                }
            }
        }

        protected GetNodeResult GetDeviceNodeData(GetNodeParams parameters)
        {
            NodeProviderData providerData = parameters.Provider;

            var deviceNd = parameters.NodeData as Data.DeviceNodeData;
            // The device is fetched again by guid from the server's current device list, so the
            // rebuilt node holds the latest device object.
            clDevice device = clPerimeter.GetDevices(deviceNd.Server).FirstOrDefault(d => d.Guid == deviceNd.Device.Guid);

            if (device == null)
            {
                // The device is no longer on the server, so the tree is told to drop the node.
                return GetNodeResult.CreateRemove();
            }

            DeviceNodeDataBase nodeData = GetDeviceNode(parameters, deviceNd.Server, device);
            NodeViewData nd = new NodeViewData(nodeData, providerData, NodeStatus.CollapsedWithChildren);
            return new GetNodeResult(nd);
        }

        protected GetNodeResult GetChannelNodeData(GetNodeParams parameters)
        {
            NodeProviderData providerData = parameters.Provider;

            Data.ChannelNodeData channelNodeData = parameters.NodeData as Data.ChannelNodeData;
            // Looks up the channel by guid on the node's server; null means the channel no longer
            // exists.
            clChannel channel = clPerimeter.GetChannelByGuid(channelNodeData.Server, channelNodeData.Channel.Guid);

            if (channel == null)
            {
                return GetNodeResult.CreateRemove();
            }

            //BasicScenario fill channel by default
            channel.LoadStreams();

            // The server and the parent device (CoupledDevice) come from the reloaded channel, not
            // from the old node data.
            ChannelNodeDataBase nodeData = GetChannelNode(parameters, channel.Server, channel);
            NodeViewData nd = new NodeViewData(nodeData, providerData, NodeStatus.Empty);
            return new GetNodeResult(nd);
        }

        protected DeviceNodeDataBase GetDeviceNode(clConfigServer server, clDevice device, bool isEnabled, NodeProviderData providerData)
        {
            return new Data.DeviceNodeData(server, device, isEnabled);
        }

        protected ChannelNodeDataBase GetChannelNode(clConfigServer server, clDevice device, clChannel channel, bool isEnabled, NodeProviderData providerData)
        {
            return new Data.ChannelNodeData(server, device, channel, isEnabled);
        }

        protected DeviceNodeDataBase GetDeviceNode(GetNodeParams parameters, clConfigServer server, clDevice device)
        {
            // On the refresh path the enabled flag comes from the request parameters, not from
            // server state.
            return new Data.DeviceNodeData(server, device, parameters.IsEnable);
        }

        protected ChannelNodeDataBase GetChannelNode(GetNodeParams parameters, clConfigServer server, clChannel channel)
        {
            clDevice parentDevice = channel.CoupledDevice;
            return new Data.ChannelNodeData(server, parentDevice, channel, parameters.IsEnable);
        }

        #endregion
    }
}
