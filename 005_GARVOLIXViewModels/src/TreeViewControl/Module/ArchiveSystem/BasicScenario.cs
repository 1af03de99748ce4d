/*
 * Refreshes and builds the archive tree's server, device and channel nodes from the live
 * perimeter. Each Get...NodeData method takes the node the tree already holds and looks its item
 * up again in clPerimeter by id or Guid. If the item is gone it returns a remove result. Otherwise
 * it builds fresh node data through the matching GetNode overload and wraps it with a display
 * status. The overloads taking GetNodeParams carry the caller's enabled flag into the node. The
 * overloads taking NodeProviderData create nodes from configuration objects and, for channels,
 * read a date from the tree's create parameters.
 */
using System;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Device;
using GARVOLIX.Client.Perimeter;
using GARVOLIX.ViewModels.TreeViewControl.Module.Perimeters;
using GARVOLIX.ViewModels.TreeViewControl.Module.Perimeters.DataBase;
using GARVOLIX.ViewModels.TreeViewControl.Starter;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;
using System.Linq;

namespace GARVOLIX.ViewModels.TreeViewControl.Module.ArchiveSystem
{
    public class BasicScenario : PerimeterBasicScenarioBase
    {
        #region Overrides of RootPerimeterScenario

        protected override GetNodeResult GetServerNodeData(NodeProviderData providerData, GetNodeParams parameters)
        {
            ServerNodeDataBase serverNd = (ServerNodeDataBase)parameters.NodeData;

            // The server is matched by ServerId rather than by object identity, so a server whose
            // config object was replaced still refreshes in place.
            clConfigServer server = clPerimeter.GetServers().FirstOrDefault(rs => rs.ServerId == serverNd.Server.ServerId);
            if (server == null)
            {
                return GetNodeResult.CreateRemove();
            }

            ServerNodeDataBase serverNode = GetServerNode(parameters, server);
            NodeViewData nodeViewData = new NodeViewData(serverNode, providerData, NodeStatus.CollapsedWithChildren);
            return new GetNodeResult(nodeViewData);
        }

        protected override GetNodeResult GetDeviceNodeData(GetNodeParams parameters)
        {
            NodeProviderData provider = parameters.Provider;
            DeviceNodeDataBase deviceNd = (DeviceNodeDataBase)parameters.NodeData;

            // Only the devices of the node's own server are searched. A Guid that is no longer
            // found removes the node.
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
            ChannelNodeDataBase channelNd = (ChannelNodeDataBase)parameters.NodeData;

            clChannel channel = clPerimeter.GetChannelByGuid(channelNd.Server, channelNd.Channel.Guid);
            if (channel == null)
            {
                return GetNodeResult.CreateRemove();
            }

            // Loads the channel's streams before its node is created. Status Empty marks the
            // channel as a leaf with nothing to expand.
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
            // The date is read from the tree's create parameters under the key shown. A value
            // equal to default(DateTime) is replaced by today's date before it is passed to the
            // channel node constructor.
            DateTime date = providerData.TreeCreateParameters.GetParameter<DateTime>("ArchiveSystemModule.Date");

            if (date == default(DateTime))
            {
                date = DateTime.Today;
            }

            return new Data.ChannelNodeData(server, device, channel, date);
        }

        protected override ServerNodeDataBase GetServerNode(GetNodeParams parameters, clConfigServer server)
        {
            return new Data.ServerNodeData(server, parameters.IsEnable);
        }

        protected override DeviceNodeDataBase GetDeviceNode(GetNodeParams parameters, clConfigServer server, clDevice device)
        {
            return new Data.DeviceNodeData(server, device, parameters.IsEnable);
        }

        protected override ChannelNodeDataBase GetChannelNode(GetNodeParams parameters, clConfigServer server, clChannel channel)
        {
            // The device comes from the channel's CoupledDevice, so the node's device always
            // belongs to the channel being refreshed.
            return new Data.ChannelNodeData(server, channel.CoupledDevice, channel, parameters.IsEnable);
        }

        #endregion

        #region Overrides of INodeScenario

        /// <summary>
        /// Identifier of this scenario. Subclasses that do not override it report the same string.
        /// </summary>
        public override string ID
        {
            get { return "ArchiveSystemModule.ActionScenario"; }
        }

        #endregion
    }
}
