/*
 * Builds the node data for the device settings tree on top of the shared perimeter scenario. When
 * a node is asked for again, the server, device or channel is looked up afresh in clPerimeter. A
 * node whose object is gone is removed; otherwise a new node is built from the current object.
 * Servers come back expanded, devices collapsed with children and channels as empty leaves. Server
 * nodes use the perimeter module's data type, while device and channel nodes use this module's
 * Data types.
 */
using System.Linq;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Device;
using GARVOLIX.Client.Perimeter;
using GARVOLIX.ViewModels.TreeViewControl.Module.ConfigDevices.Data;
using GARVOLIX.ViewModels.TreeViewControl.Module.Perimeters;
using GARVOLIX.ViewModels.TreeViewControl.Module.Perimeters.DataBase;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

namespace GARVOLIX.ViewModels.TreeViewControl.Module.ConfigDevices
{
    /// <summary>
    /// Tree of the device settings screen: servers (as in the perimeter tree, see
    /// TreePerimeterController) with this module's device and channel nodes, the ones the
    /// ConfigDevicesController builds for perimeter changes too.
    /// </summary>
    public class BasicScenario : PerimeterBasicScenarioBase
    {
        #region Overrides of PerimeterBasicScenarioBase

        /// <summary>
        /// Servers under the root always appear expanded.
        /// </summary>
        protected override NodeViewData GetServerNodeForRootNodeData(NodeProviderData providerData, ServerNodeDataBase item, bool isChanged)
        {
            // The isChanged flag plays no part: a server under the root is always shown expanded
            // with its children.
            return new NodeViewData(item, providerData, NodeStatus.ExpandedWithChildren);
        }

        /// <summary>
        /// A server gone from the perimeter removes its node; otherwise the node is rebuilt.
        /// </summary>
        protected override GetNodeResult GetServerNodeData(NodeProviderData providerData, GetNodeParams parameters)
        {
            // The cast throws InvalidCastException if the node data is not a server node.
            var serverNd = (ServerNodeDataBase)parameters.NodeData;

            // The server is matched by ServerId in the current perimeter list. FirstOrDefault
            // gives null when no server has that id any more.
            clConfigServer server = clPerimeter.GetServers().FirstOrDefault(rs => rs.ServerId == serverNd.Server.ServerId);
            if (server == null)
            {
                return GetNodeResult.CreateRemove();
            }

            // The new node wraps the freshly looked-up server with the enabled state taken from
            // the request.
            return new GetNodeResult(new NodeViewData(GetServerNode(parameters, server), providerData, NodeStatus.ExpandedWithChildren));
        }

        protected override GetNodeResult GetDeviceNodeData(GetNodeParams parameters)
        {
            var deviceNd = (DeviceNodeDataBase)parameters.NodeData;

            // Devices are searched only within the node's own server and matched by Guid, so a
            // device moved to another server counts as gone.
            clDevice device = clPerimeter.GetDevices(deviceNd.Server).FirstOrDefault(d => d.Guid == deviceNd.Device.Guid);
            if (device == null)
            {
                return GetNodeResult.CreateRemove();
            }

            // Devices come back collapsed but marked as having children, so their channels are
            // loaded when the node is opened.
            return new GetNodeResult(new NodeViewData(GetDeviceNode(parameters, deviceNd.Server, device), parameters.Provider, NodeStatus.CollapsedWithChildren));
        }

        protected override GetNodeResult GetChannelNodeData(GetNodeParams parameters)
        {
            var channelNd = (ChannelNodeDataBase)parameters.NodeData;

            // A channel that clPerimeter cannot find by Guid on the node's server causes the node
            // to be removed.
            clChannel channel = clPerimeter.GetChannelByGuid(channelNd.Server, channelNd.Channel.Guid);
            if (channel == null)
            {
                return GetNodeResult.CreateRemove();
            }

            // The rebuilt node takes its server from the fetched channel, and its device from the
            // channel's CoupledDevice (see the overload below). NodeStatus.Empty marks it as a
            // leaf.
            return new GetNodeResult(new NodeViewData(GetChannelNode(parameters, channel.Server, channel), parameters.Provider, NodeStatus.Empty));
        }

        /// <summary>
        /// These three overloads ignore providerData and build plain nodes from the given objects.
        /// The device and channel overloads pass isEnabled through.
        /// </summary>
        protected override ServerNodeDataBase GetServerNode(clConfigServer server, NodeProviderData providerData)
        {
            return new Perimeters.Data.ServerNodeData(server);
        }

        protected override DeviceNodeDataBase GetDeviceNode(clConfigServer server, clDevice device, bool isEnabled, NodeProviderData providerData)
        {
            return new DeviceNodeData(server, device, isEnabled);
        }

        protected override ChannelNodeDataBase GetChannelNode(clConfigServer server, clDevice device, clChannel channel, bool isEnabled, NodeProviderData providerData)
        {
            return new ChannelNodeData(server, device, channel, isEnabled);
        }

        /// <summary>
        /// This overload and the two after it take the enabled state from the request's IsEnable,
        /// so a rebuilt node keeps the enabled state asked for.
        /// </summary>
        protected override ServerNodeDataBase GetServerNode(GetNodeParams parameters, clConfigServer server)
        {
            return new Perimeters.Data.ServerNodeData(server, parameters.IsEnable);
        }

        protected override DeviceNodeDataBase GetDeviceNode(GetNodeParams parameters, clConfigServer server, clDevice device)
        {
            return new DeviceNodeData(server, device, parameters.IsEnable);
        }

        protected override ChannelNodeDataBase GetChannelNode(GetNodeParams parameters, clConfigServer server, clChannel channel)
        {
            // The device comes from channel.CoupledDevice, not from the old node, so the rebuilt
            // node follows the channel's current device.
            return new ChannelNodeData(server, channel.CoupledDevice, channel, parameters.IsEnable);
        }

        #endregion

        #region Overrides of INodeScenario

        public override string ID
        {
            // A constant, so every instance of this scenario reports the same ID.
            get { return "ConfigDevicesModule.ActionScenario"; }
        }

        #endregion
    }
}
