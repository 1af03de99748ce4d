/*
 * Refreshes and builds the configuration tree's server, device and channel nodes from the live
 * perimeter, using the ConfigPerimeters Data node classes. Servers are shown expanded with
 * children, both when added under the root and when refreshed. Devices are shown collapsed with
 * children, and channels as leaves. Each refresh method casts the tree's current node to the
 * concrete Data type, looks the item up again in clPerimeter, and returns a remove result when it
 * has disappeared. A selected server can be read from the tree's create parameters through
 * GetServerFromParameters.
 */
using System;
using System.Linq;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Device;
using GARVOLIX.Client.Perimeter;
using GARVOLIX.ViewModels.TreeViewControl.Module.ConfigPerimeters.Data;
using GARVOLIX.ViewModels.TreeViewControl.Module.Perimeters;
using GARVOLIX.ViewModels.TreeViewControl.Module.Perimeters.DataBase;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

namespace GARVOLIX.ViewModels.TreeViewControl.Module.ConfigPerimeters
{
    public class BasicScenario : PerimeterBasicScenarioBase
    {
        #region Overrides of RootPerimeterScenario

        protected override NodeViewData GetServerNodeForRootNodeData(NodeProviderData providerData, ServerNodeDataBase item, bool isChanged)
        {
            // Every server added under the root starts expanded with children, whatever isChanged
            // says.
            return new NodeViewData(item, providerData, NodeStatus.ExpandedWithChildren); ;
        }

        protected override GetNodeResult GetServerNodeData(NodeProviderData providerData, GetNodeParams parameters)
        {
            // The cast requires node data of the ConfigPerimeters ServerNodeData type; node data
            // of any other type throws InvalidCastException.
            ServerNodeData serverNd = (ServerNodeData)parameters.NodeData;

            clConfigServer server = clPerimeter.GetServers().FirstOrDefault(rs => rs.ServerId == serverNd.Server.ServerId);
            if (server == null)
            {
                return GetNodeResult.CreateRemove();
            }

            ServerNodeDataBase serverNode = GetServerNode(parameters, server);
            NodeViewData nodeViewData = new NodeViewData(serverNode, providerData, NodeStatus.ExpandedWithChildren);
            return new GetNodeResult(nodeViewData);
        }

        protected override GetNodeResult GetDeviceNodeData(GetNodeParams parameters)
        {
            NodeProviderData provider = parameters.Provider;
            DeviceNodeData deviceNd = (DeviceNodeData)parameters.NodeData;

            // The device is looked up only within the node's own server and matched by Guid. A
            // device that is no longer found removes the node.
            clDevice device = clPerimeter.GetDevices(deviceNd.Server).FirstOrDefault(d => d.Guid == deviceNd.Device.Guid);
            if (device == null)
            {
                return GetNodeResult.CreateRemove();
            }

            DeviceNodeDataBase deviceNode = GetDeviceNode(parameters, deviceNd.Server, device);
            NodeViewData nodeViewData = new NodeViewData(deviceNode, provider, NodeStatus.CollapsedWithChildren);
            return new GetNodeResult(nodeViewData);
        }

        protected override GetNodeResult GetChannelNodeData(GetNodeParams parameters)
        {
            NodeProviderData provider = parameters.Provider;
            ChannelNodeData channelNd = (ChannelNodeData)parameters.NodeData;

            clChannel channel = clPerimeter.GetChannelByGuid(channelNd.Server, channelNd.Channel.Guid);
            if (channel == null)
            {
                return GetNodeResult.CreateRemove();
            }

            // Loads the streams of the freshly found channel before its node data is created.
            channel.LoadStreams();

            ChannelNodeDataBase channelNode = GetChannelNode(parameters, channel.Server, channel);
            NodeViewData nodeViewData = new NodeViewData(channelNode, provider, NodeStatus.Empty);
            return new GetNodeResult(nodeViewData);
        }

        protected override ServerNodeDataBase GetServerNode(clConfigServer server, NodeProviderData providerData)
        {
            return new Data.ServerNodeData(server);
        }

        protected override DeviceNodeDataBase GetDeviceNode(clConfigServer server, clDevice device, bool isEnabled, NodeProviderData providerData)
        {
            return new Data.DeviceNodeData(server, device);
        }

        protected override ChannelNodeDataBase GetChannelNode(clConfigServer server, clDevice device, clChannel channel, bool isEnabled, NodeProviderData providerData)
        {
            return new Data.ChannelNodeData(server, device, channel);
        }

        /// <summary>
        /// The refresh methods above call these GetNodeParams overloads, which build nodes from the
        /// configuration objects passed in.
        /// </summary>
        protected override ServerNodeDataBase GetServerNode(GetNodeParams parameters, clConfigServer item)
        {
            return new ServerNodeData(item);
        }

        protected override DeviceNodeDataBase GetDeviceNode(GetNodeParams parameters, clConfigServer server, clDevice device)
        {
            return new DeviceNodeData(server, device);
        }

        protected override ChannelNodeDataBase GetChannelNode(GetNodeParams parameters, clConfigServer server, clChannel channel)
        {
            // The channel's CoupledDevice supplies the device for the node.
            return new ChannelNodeData(server, channel.CoupledDevice, channel);
        }

        protected virtual clConfigServer GetServerFromParameters(NodeProviderData providerData)
        {
            // Returns the server stored under ParameterKeys.SelectedServer in the tree create
            // parameters. Subclasses may override where the server comes from.
            return providerData.TreeCreateParameters.GetParameter<clConfigServer>(ConfigPerimetersModule.ParameterKeys.SelectedServer);
        }
        #endregion

        #region Overrides of INodeScenario

        public override string ID
        {
            get { return "ConfigPerimetersModule.ActionScenario"; }
        }

        #endregion
    }
}
