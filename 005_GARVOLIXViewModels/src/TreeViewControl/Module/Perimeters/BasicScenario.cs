/*
 * Builds the tree nodes for servers, devices and channels by finding each node's server, device or
 * channel again in clPerimeter by its id or Guid. If that object is no longer found, the node is
 * marked for removal. Otherwise fresh node data is built from the live object and wrapped in a
 * NodeViewData with a fixed expansion state: servers expanded with children, devices collapsed
 * with children, and channels empty. Two sets of node factories are provided: one takes the
 * enabled flag or the server's IsActive state explicitly, the other takes it from
 * GetNodeParams.IsEnable.
 */
using System;
using System.Linq;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Device;
using GARVOLIX.Client.Perimeter;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.NodeInterface;
using GARVOLIX.ViewModels.TreeViewControl.Module.Perimeters.DataBase;
using GARVOLIX.ViewModels.TreeViewControl.Module.Perimeters.Data;
using GARVOLIX.ViewModels.Surveillance.Channels;

namespace GARVOLIX.ViewModels.TreeViewControl.Module.Perimeters
{
    /// <summary>
    /// Базовый провайдер для перемещения. Предоставляет три типа нод. Провайдеры расширяющие базовый в дальнейшем
    /// добавляют дополнительную функциональность для каждого типа ноды, например отдавая цвета и изображения. 
    /// </summary>
    public class BasicScenario : PerimeterBasicScenarioBase
    {
        /// <summary>
        /// The root server node keeps the node data it is given and is always shown expanded with
        /// its children.
        /// </summary>
        protected override NodeViewData GetServerNodeForRootNodeData(NodeProviderData providerData,ServerNodeDataBase item, bool isChanged)
        {
            return new NodeViewData(item, providerData, NodeStatus.ExpandedWithChildren); 
        }

        protected override GetNodeResult GetServerNodeData(NodeProviderData providerData, GetNodeParams parameters)
        {
            // The cast assumes the request was routed here only for server node data; any other
            // node data type throws InvalidCastException.
            ServerNodeData serverNd = (ServerNodeData)parameters.NodeData;

            // The server is matched by ServerId against the current server list, so a server that
            // has been removed yields null and its node is dropped from the tree.
            clConfigServer server = clPerimeter.GetServers().FirstOrDefault(rs => rs.ServerId == serverNd.Server.ServerId); 
            
            if (server == null)
                return GetNodeResult.CreateRemove();

            // The node is rebuilt from the live server object, not from the stale one held in
            // serverNd, so changes to the server show in the tree.
            ServerNodeDataBase node = GetServerNode(parameters, server);

            NodeViewData nodeView = new NodeViewData(node, providerData, NodeStatus.ExpandedWithChildren);

            return new GetNodeResult(nodeView);
        }

        protected override GetNodeResult GetDeviceNodeData(GetNodeParams parameters)
        {
            NodeProviderData provider = parameters.Provider;
            DeviceNodeData deviceNd = (DeviceNodeData)parameters.NodeData;

            // The device is looked up only among the devices of the node's own server and matched
            // by Guid; the same Guid under another server is not found.
            clDevice device = clPerimeter.GetDevices(deviceNd.Server).FirstOrDefault(d => d.Guid == deviceNd.Device.Guid);

            if (device == null)
                return GetNodeResult.CreateRemove();

            var deviceNode = GetDeviceNode(parameters, deviceNd.Server, device);

            // Devices start collapsed, so their channels are not shown until the user expands
            // them.
            NodeViewData nodeView = new NodeViewData(deviceNode, provider, NodeStatus.CollapsedWithChildren);

            return new GetNodeResult(nodeView);
        }
        
        protected override GetNodeResult GetChannelNodeData(GetNodeParams parameters)
        {
            NodeProviderData provider = parameters.Provider;
            ChannelNodeData channelNd = (ChannelNodeData)parameters.NodeData;

            clChannel channel = clPerimeter.GetChannelByGuid(channelNd.Server, channelNd.Channel.Guid);

            if (channel == null)
                return GetNodeResult.CreateRemove();               
            
            // The channel's streams are loaded before the node is built from it.
            channel.LoadStreams();

            // The server is taken from the live channel object rather than from the stored node
            // data.
            var channelNode = GetChannelNode(parameters,  channel.Server, channel);

            // Channel nodes are leaves, so they get the Empty status instead of an expanded or
            // collapsed one.
            NodeViewData nodeView = new NodeViewData(channelNode, provider, NodeStatus.Empty);

            return new GetNodeResult(nodeView);
        }

        /// <summary>Создает ноду сервера.</summary>
        /// <param name="server">Сервер по базе которого будет собираться информация.</param>
        protected override ServerNodeDataBase GetServerNode(clConfigServer server, NodeProviderData providerData)
        {
            // In this overload the enabled state follows the server's IsActive flag rather than a
            // value passed in.
            return new ServerNodeData(server, server.IsActive);
        }

        protected override DeviceNodeDataBase GetDeviceNode(clConfigServer server, clDevice device, bool isEnabled,  NodeProviderData providerData)
        {
            return new DeviceNodeData(server, device, isEnabled);
        }

        protected override ChannelNodeDataBase GetChannelNode(clConfigServer server, clDevice device, clChannel channel, bool isEnabled,  NodeProviderData providerData)
        {
            return new ChannelNodeData(server, device, channel, isEnabled);
        }

        protected override ServerNodeDataBase GetServerNode(GetNodeParams parameters, clConfigServer server)
        {
            // In this overload the enabled state comes from the request's IsEnable flag, as in the
            // device and channel overloads below.
            return new ServerNodeData(server, parameters.IsEnable);
        }


        protected override DeviceNodeDataBase GetDeviceNode(GetNodeParams parameters, clConfigServer server, clDevice device)
        {
            return new DeviceNodeData(server, device, parameters.IsEnable);
        }

        protected override ChannelNodeDataBase GetChannelNode(GetNodeParams parameters, clConfigServer server, clChannel channel)
        {
            // The device for the node is the channel's own CoupledDevice, so callers only have to
            // supply the server and the channel.
            return new ChannelNodeData(server, channel.CoupledDevice, channel, parameters.IsEnable);
        }

        public override string ID
        {
            // A fixed string identifier for this provider.
            get { return "RemotePerimeterModule.ActionScenario"; }
        }
    }
}
