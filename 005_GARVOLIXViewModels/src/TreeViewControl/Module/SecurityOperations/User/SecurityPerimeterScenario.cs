/*
 * Builds a server → device → channel tree filtered against two users: the logged-in user and the
 * selected user. The logged-in user sees only channels they hold, unless they are admin. The
 * selected user's Guid comes from the tree parameters, and channels that user already holds are
 * hidden unless the tree is in add-user mode. Expansion runs root → servers → devices → channels
 * through the AddFor overrides, and each call re-reads the parameters and reloads both users. The
 * Get*NodeData overrides refresh one node by querying the perimeter again, and return a removal
 * result when the item no longer exists.
 */
namespace GARVOLIX.ViewModels.TreeViewControl.Module.SecurityOperations.User
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using GARVOLIX.Client;
    using GARVOLIX.Client.Configs;
    using GARVOLIX.Client.Device;
    using GARVOLIX.Client.Helper;
    using GARVOLIX.Client.Perimeter;
    using GARVOLIX.Client.Security;
    using GARVOLIX.ViewModels.TreeViewControl.Module.Perimeters;
    using GARVOLIX.ViewModels.TreeViewControl.Module.Perimeters.DataBase;
    using GARVOLIX.ViewModels.TreeViewControl.Module.SecurityOperations.User.Data;
    using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

    public class SecurityPerimeterScenario : PerimeterBasicScenarioBase
    {
        #region Overrides of PerimeterBasicScenarioBase

        protected override void AddForRootNodeData(NodeViewData nodeViewData, 
            NodeProviderData providerData,
            List<NodeViewData> result)
        {
            var node = nodeViewData.NodeData as RootNodeData;
            if (node == null) return;

            // In add-user mode the pruning below is skipped, so every server from
            // clPerimeter.GetServers is listed.
            var isAddUser = providerData.TreeCreateParameters.GetParameter<bool>(
                "SecurityPerimeterModule.IsAddUser");

            var currentUser = CurrentUserHelper.GetCurrentUser();
            var isCurrentUserAdmin = currentUser.IsAdmin();
            var userGuid = providerData.TreeCreateParameters.GetParameter<Guid>(
                "SelectedRolesModule.SelectedUserGuid");
            var user = GetUser(userGuid);

            var servers = clPerimeter.GetServers();

            if (!isAddUser)
            {
                // Iterates over a copy because servers is modified inside the loop; removing from
                // the list being enumerated would throw. A server is dropped when no device the
                // current user may see returns true for HasOtherChannels with the selected user's
                // channels.
                foreach (var server in servers.ToList())
                {
                    var s = server;

                    var devices = GetDevices(s, isCurrentUserAdmin, currentUser.Channels);

                    var item = devices.Where(device => device.HasOtherChannels(user.Channels));

                    if (!item.Any())
                    {
                        servers.Remove(s);
                    }
                }

                // A selected user who is admin gets no servers at all, including those the loop
                // above kept.
                if (user.IsAdmin() == true) servers.Clear();
            }

            foreach (var server in servers)
            {
                var s = server;
                // The selected user's Guid is stored in each server node so that device and
                // channel expansion can reload that user. Servers are created enabled and already
                // expanded.
                var serverNd = new ServerNodeData(userGuid, s, true);
                var nv = new NodeViewData(serverNd, providerData, NodeStatus.ExpandedWithChildren);
                result.Add(nv);
            }
        }

        protected override void AddForServerNodeData(NodeViewData nodeViewData, 
            NodeProviderData providerData, 
            List<NodeViewData> result)
        {
            var nd = nodeViewData.NodeData as ServerNodeData;
            if (nd == null) return;

            var isAddUser = providerData.TreeCreateParameters.GetParameter<bool>(
                "SecurityPerimeterModule.IsAddUser");

            var currentUser = CurrentUserHelper.GetCurrentUser();
            var isCurrentUserAdmin = currentUser.IsAdmin();
            var user = GetUser(nd.User);

            // Unlike the root level, isAddUser is passed here, so in add-user mode GetDevices
            // applies its extra filter. Outside that mode the same HasOtherChannels test that kept
            // this server at the root filters its devices.
            var devices = GetDevices(nd.Server, isCurrentUserAdmin, currentUser.Channels, isAddUser);
            if (!isAddUser)
            {
                devices = devices.Where(device => device.HasOtherChannels(user.Channels)).ToList();
            }

            foreach (var d in devices)
            {
                var device = d;

                // The user Guid, server and enabled flag are passed down from the parent so the
                // channel level has them.
                var deviceNd = new DeviceNodeData(nd.User, nd.Server, device, nd.IsEnabled);
                var nv = new NodeViewData(deviceNd, providerData, NodeStatus.CollapsedWithChildren);
                result.Add(nv);
            }
        }

        protected override void AddForDeviceNodeData(NodeViewData nodeViewData, 
            NodeProviderData providerData,
            List<NodeViewData> result)
        {
            var nd = nodeViewData.NodeData as DeviceNodeData;
            if (nd == null) return;

            var isAddUser = providerData.TreeCreateParameters.GetParameter<bool>(
                "SecurityPerimeterModule.IsAddUser");

            var currentUser = CurrentUserHelper.GetCurrentUser();
            var user = GetUser(nd.User);

            // The channel list is narrowed in two steps: first to the current user's channels
            // unless that user is admin, then, outside add-user mode, to channels the selected
            // user does not hold. Example: the device has channels A, B and C; a non-admin current
            // user holds A and B; the selected user holds B; only A remains.
            var channels = nd.Device.Channels;

            if (!currentUser.IsAdmin())
            {
                channels = channels.Where(channel => currentUser.Channels.Contains(channel.Guid)).ToList();
            }

            // The Guid.Empty check comes first because GetUser leaves an empty-Guid user unloaded.
            // With an empty channel list the exclusion would remove nothing, so it is skipped.
            if (!isAddUser && nd.User != Guid.Empty && user.Channels.Count > 0)
            {
                channels = channels.Where(channel => !user.Channels.Contains(channel.Guid)).ToList();
            }

            foreach (var c in channels)
            {
                var channel = c;

                var channelNd = new ChannelNodeData(nd.Server, nd.Device, channel, nd.IsEnabled);
                var nv = new NodeViewData(channelNd, providerData, NodeStatus.Empty);
                result.Add(nv);
            }
        }

        protected override GetNodeResult GetServerNodeData(NodeProviderData providerData, GetNodeParams parameters)
        {
            // Refresh path: the server is looked up again by ServerId in the current list, and the
            // node is removed if the server is gone.
            var serverNd = (ServerNodeData)parameters.NodeData;

            var servers = clPerimeter.GetServers();
            var server = servers.FirstOrDefault(rs => rs.ServerId == serverNd.Server.ServerId);
            if (server == null)
            {
                return GetNodeResult.CreateRemove();
            }

            // The rebuilt node comes from GetServerNode and carries Guid.Empty as its user, not
            // the Guid stored in serverNd.
            var nodeData = GetServerNode(parameters, server);

            var result = new NodeViewData(nodeData, providerData, NodeStatus.CollapsedWithChildren);

            return new GetNodeResult(result);
        }

        protected override GetNodeResult GetDeviceNodeData(GetNodeParams parameters)
        {
            var providerData = parameters.Provider;
            var deviceNd = (DeviceNodeData)parameters.NodeData;
            // The device is matched by Guid in the server's current device list; a missing device
            // removes the node.
            var devices = clPerimeter.GetDevices(deviceNd.Server);
            var device = devices.FirstOrDefault(d => d.Guid == deviceNd.Device.Guid);
            if (device == null)
            {
                return GetNodeResult.CreateRemove();
            }

            var nodeData = GetDeviceNode(parameters, deviceNd.Server, device);

            var result = new NodeViewData(nodeData, providerData, NodeStatus.CollapsedWithChildren);

            return new GetNodeResult(result);
        }

        protected override GetNodeResult GetChannelNodeData(GetNodeParams parameters)
        {
            var providerData = parameters.Provider;
            var channelNd = (ChannelNodeData)parameters.NodeData;

            var channel = clPerimeter.GetChannelByGuid(channelNd.Server, channelNd.Channel.Guid);
            if (channel == null)
            {
                return GetNodeResult.CreateRemove();
            }

            // Streams are loaded before the node is built, so the new ChannelNodeData gets the
            // channel with its streams.
            channel.LoadStreams();

            var nodeData = GetChannelNode(parameters, channel.Server, channel);

            var result = new NodeViewData(nodeData, providerData, NodeStatus.Empty);

            return new GetNodeResult(result);
        }

        /// <summary>
        /// These server and device factories all pass Guid.Empty as the user, so nodes built
        /// through them carry no selected user.
        /// </summary>
        protected override ServerNodeDataBase GetServerNode(GetNodeParams parameters, clConfigServer server)
        {
            return new ServerNodeData(Guid.Empty, server, isEnabled: parameters.IsEnable);
        }

        protected override DeviceNodeDataBase GetDeviceNode(GetNodeParams parameters,
            clConfigServer server,
            clDevice device)
        {
            return new DeviceNodeData(Guid.Empty, server, device, parameters.IsEnable);
        }

        protected override ServerNodeDataBase GetServerNode(clConfigServer server, NodeProviderData providerData)
        {
            return new ServerNodeData(Guid.Empty, server, isEnabled: true);
        }

        protected override DeviceNodeDataBase GetDeviceNode(clConfigServer server, 
            clDevice device,
            bool isEnabled,
            NodeProviderData providerData)
        {
            return new DeviceNodeData(Guid.Empty, server, device, isEnabled);
        }

        protected override ChannelNodeDataBase GetChannelNode(clConfigServer server, 
            clDevice device, 
            clChannel channel,
            bool isEnabled,
            NodeProviderData providerData)
        {
            return new ChannelNodeData(server, device, channel, isEnabled);
        }

        protected override ChannelNodeDataBase GetChannelNode(GetNodeParams parameters,
            clConfigServer server, 
            clChannel channel)
        {
            // This overload receives no device, so the device is taken from channel.CoupledDevice.
            return new ChannelNodeData(server, channel.CoupledDevice, channel, parameters.IsEnable);
        }

        #endregion

        public override string ID
        {
            get { return "PerimetersModule.PerimetersScenario"; }
        }

        /// <summary>
        /// For an admin this returns every device on the server. For anyone else it returns only
        /// devices with at least one channel in the given list, and each of those has its Channels
        /// cut down to that list.
        /// </summary>
        private static List<clDevice> GetDevices(clConfigServer server, bool isCurrentUserAdmin, List<Guid> channels, bool isAddUser = false)
        {
            // Оставляем только подходящие нам камеры.
            var devices = clPerimeter.GetDevices(server);

            if (!isCurrentUserAdmin)
            {
                devices =
                    devices
                        .Where(device => device.HasAnyChannel(channels))
                        .ToList();
                // Assigns a trimmed list to Channels on each device object that
                // clPerimeter.GetDevices returned, so a device shown here lists only the permitted
                // channels.
                devices.ForEach(
                    device =>
                        device.Channels =
                            device.Channels.Where(channel => channels.Contains(channel.Guid)).ToList());

                // In add-user mode the HasAnyChannel filter is run again after the channels have
                // been trimmed.
                if (isAddUser)
                {
                    devices = devices.Where(device => device.HasAnyChannel(channels)).ToList();
                }
            }

            return devices;
        }

        /// <summary>
        /// Properties are loaded only for a non-empty Guid. For Guid.Empty the returned object has
        /// only its Guid set, so Channels and IsAdmin give whatever an unloaded clUser holds.
        /// </summary>
        private clUser GetUser(Guid guid)
        {
            var user = new clUser {Guid = guid};
            if (guid != Guid.Empty)
            {
                user.LoadProperties();
            }

            return user;
        }
    }
}
