/*
 * Builds a server, device and channel tree for one selected user. The tree shows everything when
 * that user is an admin, and otherwise only the servers, devices and channels linked to the user's
 * channel list. The root step reads the user guid from the tree parameters and stores it in each
 * server node. Each lower step reads the guid back from its parent node, so the same filter
 * applies all the way down. The Get*NodeData methods rebuild a single node from the current
 * perimeter data and ask for its removal when it no longer exists.
 */
using System;
using System.Linq;
using GARVOLIX.Client.DataCaching;
using GARVOLIX.Client.Device;
using GARVOLIX.Client.Perimeter;
using GARVOLIX.Client.Security;
using GARVOLIX.ViewModels.TreeViewControl.Module.Perimeters;
using GARVOLIX.ViewModels.TreeViewControl.Module.Perimeters.DataBase;
using GARVOLIX.ViewModels.TreeViewControl.Module.SecurityOperations.User.Data;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;
using System.Collections.Generic;
using GARVOLIX.Client;
using GARVOLIX.Client.Configs;


namespace GARVOLIX.ViewModels.TreeViewControl.Module.SecurityOperations.User
{
    public class SecurityPerimeterSelectedScenario : PerimeterBasicScenarioBase
    {
        #region Cache

        /// <summary>
        /// Cache shared by GetUser and GetIsAdminForUser. Both look up a key before loading
        /// anything, so a user and their admin flag are loaded once and then reused for as long as
        /// the cache keeps them.
        /// </summary>
        private readonly IClientCache _cache = Client.IoCClient.Instance.Get<IClientCache>();
        #endregion

        #region AddInRangeFor..Data
        protected override void AddForRootNodeData(NodeViewData nodeViewData, NodeProviderData providerData, List<NodeViewData> result)
        {
            var rootData = nodeViewData.NodeData as RootNodeData;
            if (rootData == null)
                return;

            // When the tree is built for adding a user, the root gets no server children at all.
            bool isAddUser = providerData.TreeCreateParameters.GetParameter<bool>("SecurityPerimeterModule.IsAddUser");

            if (isAddUser)
                return;

            // The user guid is read with the key defined in SecuritySelectedRolesModule, so both
            // security scenarios use the same parameter.
            var selectedGuid = providerData.TreeCreateParameters.GetParameter<Guid>(SecuritySelectedRolesModule.ParameterKeys.SelectedUserGuid);
            var clUser = GetUser(selectedGuid);

            var servers = GARVOLIX.Client.Perimeter.clPerimeter.GetServers();
            // The admin shortcut needs a non-empty guid. With Guid.Empty, the servers are still
            // filtered by GetServers, using the channels of the user loaded for the empty guid.
            var sortedServers = (selectedGuid != Guid.Empty && GetIsAdminForUser(clUser))
                                    ? servers
                                    : GetServers(servers, clUser);

            foreach (var server in sortedServers)
            {
                // The selected guid is passed down so device and channel expansion can apply the
                // same user filter, and every server node starts enabled.
                var serverData = new ServerNodeData(selectedGuid, server, true);
                var viewData = new NodeViewData(serverData, providerData, NodeStatus.ExpandedWithChildren);
                result.Add(viewData);
            }
        }

        protected override void AddForServerNodeData(NodeViewData nodeViewData, NodeProviderData providerData, List<NodeViewData> result)
        {
            var serverData = nodeViewData.NodeData as ServerNodeData;
            if (serverData == null)
                return;
            
            var clUser = GetUser(serverData.User);
            // The same rule applies as at the root: an admin sees all devices on the server, and
            // anyone else sees only devices that carry one of their channels.
            var devices = serverData.User != Guid.Empty && GetIsAdminForUser(clUser)
                          ? clPerimeter.GetDevices(serverData.Server)
                          : clPerimeter.GetDevicesForChannels(serverData.Server, clUser.Channels);
            
            // Each device node takes its user, server and enabled flag from the parent server
            // node.
            foreach (var data in devices.Select(device => new DeviceNodeData(serverData.User, serverData.Server, device, serverData.IsEnabled)))
                result.Add(new NodeViewData(data, providerData, NodeStatus.CollapsedWithChildren));
        }

        protected override void AddForDeviceNodeData(NodeViewData nodeViewData, NodeProviderData providerData, List<NodeViewData> result)
        {
            var deviceData = nodeViewData.NodeData as DeviceNodeData;
            if (deviceData == null)
                return;
            var clUser = GetUser(deviceData.User);
            // The && binds tighter than ||, so a channel is kept when the user is a non-empty
            // admin or when the channel's guid is in the user's list. For example, a non-admin
            // with channels {A} on a device with channels A and B gets only A.
            foreach (var channel in deviceData.Device.Channels
                                          .Where(x => deviceData.User != Guid.Empty && GetIsAdminForUser(clUser) || clUser.Channels.Contains(x.Guid)))
            {
                var cData = new ChannelNodeData(deviceData.Server, deviceData.Device, channel, deviceData.IsEnabled);
                result.Add(new NodeViewData(cData, providerData, NodeStatus.Empty));
            }
        }
        #endregion

        #region GetData
        protected override GetNodeResult GetServerNodeData(NodeProviderData providerData, GetNodeParams parameters)
        {
            var serverNd = (ServerNodeData)parameters.NodeData;
            // The server is matched by ServerId against a fresh server list, so a server that has
            // been removed gives Remove instead of a stale node.
            var server = GARVOLIX.Client.Perimeter.clPerimeter.GetServers().FirstOrDefault(rs => rs.ServerId == serverNd.Server.ServerId);
            if (server == null)
                return GetNodeResult.CreateRemove();

            // The rebuilt node comes from GetServerNode, so it carries an empty user guid and the
            // enable flag from the parameters.
            var sn = GetServerNode(parameters, server);
            var result = new NodeViewData(sn, providerData, NodeStatus.CollapsedWithChildren);
            return new GetNodeResult(result);
        }

        protected override GetNodeResult GetDeviceNodeData(GetNodeParams parameters)
        {
            var provider = parameters.Provider;
            var deviceNd = (DeviceNodeData)parameters.NodeData;
            // The device is looked up by Guid within the devices of the server stored in the old
            // node.
            var device = GARVOLIX.Client.Perimeter.clPerimeter.GetDevices(deviceNd.Server).FirstOrDefault(d => d.Guid == deviceNd.Device.Guid);
            if (device == null)
                return GetNodeResult.CreateRemove();

            var dd = GetDeviceNode(parameters, deviceNd.Server, device);
            var result = new NodeViewData(dd, provider, NodeStatus.CollapsedWithChildren);

            return new GetNodeResult(result);
        }

        protected override GetNodeResult GetChannelNodeData(GetNodeParams parameters)
        {
            var provider = parameters.Provider;
            var channelND = (ChannelNodeData)parameters.NodeData;
            var channel = clPerimeter.GetChannelByGuid(channelND.Server, channelND.Channel.Guid);
            if (channel == null)
                return GetNodeResult.CreateRemove();

            channel.LoadStreams();
            // The node is built with the server of the fetched channel, not the server in the old
            // node, and its device comes from channel.CoupledDevice in GetChannelNode.
            var ch = GetChannelNode(parameters, channel.Server, channel);
            var result = new NodeViewData(ch, provider, NodeStatus.Empty);

            return new GetNodeResult(result);
        }

        #endregion

        #region GetNode

        /// <summary>
        /// Every server and device node built by these factory methods carries Guid.Empty as its
        /// user. The GetNodeParams overloads take their enable flag from the parameters, and the
        /// others take it from the argument or set it to true.
        /// </summary>
        protected override ServerNodeDataBase GetServerNode(GetNodeParams parameters, clConfigServer server)
        {
            return new ServerNodeData(Guid.Empty, server, parameters.IsEnable);
        }

        protected override DeviceNodeDataBase GetDeviceNode(GetNodeParams parameters, clConfigServer server, clDevice device)
        {
            return new DeviceNodeData(Guid.Empty, server, device, parameters.IsEnable);
        }

        protected override ServerNodeDataBase GetServerNode(clConfigServer server, NodeProviderData providerData)
        {
            return new ServerNodeData(Guid.Empty, server, true);
        }

        protected override DeviceNodeDataBase GetDeviceNode(clConfigServer server, clDevice device, bool isEnabled, NodeProviderData providerData)
        {
            return new DeviceNodeData(Guid.Empty, server, device, isEnabled);
        }

        protected override ChannelNodeDataBase GetChannelNode(clConfigServer server, clDevice device, clChannel channel, bool isEnabled, NodeProviderData providerData)
        {
            return new ChannelNodeData(server, device, channel, isEnabled);
        }

        protected override ChannelNodeDataBase GetChannelNode(GetNodeParams parameters, clConfigServer server, clChannel channel)
        {
            return new ChannelNodeData(server, channel.CoupledDevice, channel, parameters.IsEnable);
        }
        #endregion
        #region ID

        public override string ID
        {
            get { return "SelectedChannelsModule.SelectedChannelsScenario"; }
        }
        #endregion
        /// <summary>
        /// Keeps, in input order, each server that holds at least one of the user's channels. If
        /// HasChannel throws for a server, that server is skipped and the loop carries on with the
        /// rest.
        /// </summary>
        private List<clConfigServer> GetServers(List<clConfigServer> servers, clUser user)
        {
            var resultList = new List<clConfigServer>();

            foreach (var server in servers)
            {
                try
                {
                    if (clPerimeter.HasChannel(server, user.Channels))
                    {
                        resultList.Add(server);
                    }
                }
                catch { }
            }

            return resultList;
        }
        
        /// <summary>
        /// The cache key is the prefix plus the guid. On a miss, a user with only its Guid set is
        /// created, filled by LoadProperties and stored. Guid.Empty gets its own entry like any
        /// other guid.
        /// </summary>
        private clUser GetUser(Guid guid)
        {
            var key = "SecurityPerimeterSelectedScenario_" + guid;

            clUser result;
            if (!_cache.Get(key, out result))
            {
                result = new clUser() 
                {
                    Guid = guid,
                };
                result.LoadProperties();
                _cache.Put(key, result);
            }

            return result;
        }

        private bool GetIsAdminForUser(clUser currentUser)
        {
            // A separate key prefix keeps the admin flag apart from the cached user object with
            // the same guid, so IsAdmin runs once per guid while the entry is cached.
            var key = "SecurityPerimeterSelectedScenario_IsAdmin_" + currentUser.Guid;

            bool result;
            if (!_cache.Get(key, out result))
            {
                result = currentUser.IsAdmin();
                _cache.Put(key, result);
            }
            return result;
        }
    }
}
