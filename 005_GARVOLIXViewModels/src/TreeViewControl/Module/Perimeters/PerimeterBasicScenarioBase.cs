/*
 * Base node provider that builds a perimeter tree of servers, devices and channels. GetNodes
 * expands a node one level at a time based on its data type: the root yields servers from
 * clPerimeter, a server yields its devices, and a device yields its channels. Devices and channels
 * are filtered to the current user's channels unless the user is an admin. GetNode sends a
 * single-node lookup to an abstract method for that level. Subclasses decide how the node data for
 * each level is built.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Device;
using GARVOLIX.Client.Helper;
using GARVOLIX.Client.Perimeter;
using GARVOLIX.Utils.Helpers;
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.ViewModels.TreeViewControl.Module.Perimeters.DataBase;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

namespace GARVOLIX.ViewModels.TreeViewControl.Module.Perimeters
{
    public abstract class PerimeterBasicScenarioBase : NodeProviderBase
    {
        #region private method
        /// <summary>
        /// The first three hooks answer GetNode lookups per level; the next three build node data
        /// while a parent is being expanded.
        /// </summary>
        protected abstract GetNodeResult GetServerNodeData(NodeProviderData providerData, GetNodeParams parameters);
        protected abstract GetNodeResult GetDeviceNodeData(GetNodeParams parameters);
        protected abstract GetNodeResult GetChannelNodeData(GetNodeParams parameters);
        protected abstract ServerNodeDataBase GetServerNode(clConfigServer server, NodeProviderData providerData);
        protected abstract DeviceNodeDataBase GetDeviceNode(clConfigServer server, clDevice device, bool isEnabled, NodeProviderData providerData);
        protected abstract ChannelNodeDataBase GetChannelNode(clConfigServer server, clDevice device, clChannel channel, bool isEnabled, NodeProviderData providerData);

        /// <summary>
        /// Overloads keyed by GetNodeParams; this class never calls them, so only derived code
        /// does.
        /// </summary>
        protected abstract ServerNodeDataBase GetServerNode(GetNodeParams parameters, clConfigServer server);
        protected abstract DeviceNodeDataBase GetDeviceNode(GetNodeParams parameters, clConfigServer server, clDevice device);
        protected abstract ChannelNodeDataBase GetChannelNode(GetNodeParams parameters, clConfigServer server, clChannel channel);

        public override ObservableCollection<NodeViewData> GetNodes(NodeViewData nodeViewData)
        {
            var result = new List<NodeViewData>();

            var providerData = nodeViewData.ProviderData;
            // The checks run in the order root, server, device; channel nodes and any other type
            // fall through and get an empty collection.
            if (nodeViewData.NodeData is RootNodeData)
            {
                AddForRootNodeData(nodeViewData, providerData, result);
            }
            else if (nodeViewData.NodeData is ServerNodeDataBase)
            {
                AddForServerNodeData(nodeViewData, providerData, result);
            }
            else if (nodeViewData.NodeData is DeviceNodeDataBase)
            {
                AddForDeviceNodeData(nodeViewData, providerData, result);
            }
            // The list is built first and then converted into an observable collection in a single
            // step.
            return ListHelper.ToObservableCollection(result);
        }

        public override GetNodeResult GetNode(GetNodeParams parameters)
        {

            // Server lookups also pass the provider from the parameters, while device and channel
            // lookups take only the parameters.
            if (parameters.NodeData is ServerNodeDataBase)
            {
                return GetServerNodeData(parameters.Provider, parameters);
            }

            if (parameters.NodeData is DeviceNodeDataBase)
            {
                return GetDeviceNodeData(parameters);
            }

            if (parameters.NodeData is ChannelNodeDataBase)
            {
                return GetChannelNodeData(parameters);
            }

            // Any other node type, the root included, gets a not-supported result instead of an
            // exception.
            return GetNodeResult.CreateNotSupported();
        }

        protected virtual void AddForRootNodeData(NodeViewData nodeViewData, NodeProviderData providerData, List<NodeViewData> result)
        {
            var rootNodeData = nodeViewData.NodeData as RootNodeData;
            if (rootNodeData == null)
            {
                return;
            }

            // This single flag sets the initial status of every server node created in this
            // expansion.
            var isChanged = providerData.TreeCreateParameters.GetParameter<bool>(
                "PerimetersModule.IsUserChanged");

            foreach (var server in clPerimeter.GetServers())
            {
                var isEnabled = server.IsCheckEnabled();
                var serverNodeData = GetServerNode(server, providerData);

                // A subclass can hide a server from the tree by returning null from GetServerNode.
                if (serverNodeData == null)
                {
                    continue;
                }
                // For example, with isChanged true each server starts as Checked; with false each
                // starts as UnAvailable.
                var viewData = GetServerNodeForRootNodeData(providerData, serverNodeData, isChanged);
                result.Add(viewData);
            }
        }

        /// <summary>
        /// Virtual so that subclasses can choose a different initial status or wrapping for server
        /// nodes.
        /// </summary>
        protected virtual NodeViewData GetServerNodeForRootNodeData(NodeProviderData providerData,
            ServerNodeDataBase item, bool isChanged)
        {
            return new NodeViewData(item, providerData,
                isChanged ? NodeStatus.Checked : NodeStatus.UnAvailable);
        }

        protected virtual void AddForServerNodeData(NodeViewData nodeViewData, NodeProviderData providerData, List<NodeViewData> result)
        {
            var serverNodeData = nodeViewData.NodeData as ServerNodeDataBase;
            if (serverNodeData == null)
            {
                return;
            }

            // Admin status and the user's channel list are read once per expansion, not once per
            // device.
            var isAdmin = CurrentUserHelper.IsCurrentUserAdmin();
            var currentUserChannels = CurrentUserHelper.GetCurrentUser().Channels;

            foreach (var device in clPerimeter.GetDevices(serverNodeData.Server))
            {
                // A non-admin sees a device only if it shares at least one channel with them;
                // admins see every device.
                if (!isAdmin && !device.HasAnyChannel(currentUserChannels))
                {
                    continue;
                }
                // The server node's IsEnabled is passed down to each of its device nodes.
                var deviceNode = GetDeviceNode(serverNodeData.Server, device, serverNodeData.IsEnabled, providerData);
                // Devices start as CollapsedWithChildren, so they can later be expanded to their
                // channels.
                var node = new NodeViewData(deviceNode, providerData, NodeStatus.CollapsedWithChildren);
                result.Add(node);
            }
        }

        protected virtual void AddForDeviceNodeData(NodeViewData nodeViewData, NodeProviderData providerData, List<NodeViewData> result)
        {
            var deviceNodeData = nodeViewData.NodeData as DeviceNodeDataBase;
            if (deviceNodeData == null)
            {
                return;
            }

            var isAdmin = CurrentUserHelper.IsCurrentUserAdmin();
            var currentUserChannels = CurrentUserHelper.GetCurrentUser().Channels;

            // Channels are filtered one by one by Guid, so a visible device may list only some of
            // its channels to a non-admin.
            foreach (var channel in deviceNodeData.Device.Channels)
            {
                if (!isAdmin && !currentUserChannels.Contains(channel.Guid))
                {
                    continue;
                }
                // The device node's enabled flag is passed down to each channel node.
                var channelNode = GetChannelNode(deviceNodeData.Server, deviceNodeData.Device, channel,
                    deviceNodeData.IsEnabled, providerData);
                // Channel nodes have Empty status; GetNodes returns nothing for them.
                var node = new NodeViewData(channelNode, providerData, NodeStatus.Empty);
                result.Add(node);
            }
        }
        #endregion

        #region public methods
        public override string ID
        {
            // Every subclass shares this fixed ID unless it overrides it.
            get { return "PerimeterModuleBase.ActionScenario"; }
        }
        #endregion
    }
}
