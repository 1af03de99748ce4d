/*
 * Base root processor that builds the channel level of the archive-by-time tree. It reads the
 * channel-device nodes from the tree parameters under "ArchiveSystemTimeModule.ChannelNodes". For
 * each channel the current user may see that has events of a selected video type in the range, it
 * adds one expanded ChannelNodeData node. Subclasses override AddForRootNodes to change how
 * channels are chosen while reusing AddNodes and its root check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using GARVOLIX.Client.ConfigClient.ConfigSettings;
using GARVOLIX.Client.ConfigClient.ConfigSettings.Settings.ArchiveTreeSettings;
using GARVOLIX.Client.Helper;
using GARVOLIX.ViewModels.TreeViewControl.Module.ArchiveSystemTime.Data;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

namespace GARVOLIX.ViewModels.TreeViewControl.Module.ArchiveSystemTime.NodeProcessors
{
    internal class RootNodeProcessor : INodesProcessor<RootNodeData>
    {
        public List<NodeViewData> AddNodes(NodeViewData nodeViewData, DateTime start, DateTime end)
        {
            return AddNodes(nodeViewData, start, end, CancellationToken.None);
        }


        public List<NodeViewData> AddNodes(NodeViewData nodeViewData, DateTime start, DateTime end, CancellationToken ctoken)
        {
            var result = new List<NodeViewData>();
            var providerData = nodeViewData.ProviderData;

            // Only root node data is expanded here. Any other node data gives an empty list.
            if (!(nodeViewData.NodeData is RootNodeData))
            {
                return result;
            }

            // If the parameter resolves to null, AddForRootNodes returns at once and the root gets
            // no children.
            var channelDeviceNodes = providerData.TreeCreateParameters.GetParameter<List<NodeViewData>>("ArchiveSystemTimeModule.ChannelNodes");

            AddForRootNodes(channelDeviceNodes, start, end, providerData, result, ctoken);

            return result;
        }


        protected virtual void AddForRootNodes(List<NodeViewData> channelDeviceNodes, DateTime start, DateTime end, NodeProviderData providerData, List<NodeViewData> result, CancellationToken ct)
        {
            if (channelDeviceNodes == null)
            {
                return;
            }
    
            var isAdmin = CurrentUserHelper.IsCurrentUserAdmin();
            var user = CurrentUserHelper.GetCurrentUser();
            var channelNameFormat = SettingsHelper.GetSettingValue<ChannelNameFormat, string>();

            foreach (var channelDeviceNode in channelDeviceNodes)
            {
                // Returns immediately on cancellation, keeping the nodes already added to result.
                if (ct.IsCancellationRequested)
                {
                    return;
                }
                var channelData = channelDeviceNode.NodeData as ArchiveSystem.Data.ChannelNodeData;
                if (channelData != null)
                {
                    var channel = channelData.Channel;
                    // Skips channels already added. The cast holds because this method only ever
                    // adds ChannelNodeData nodes to result.
                    if (result.Any(x => ((ChannelNodeData) x.NodeData).Channel.Equals(channel)))
                    {
                        continue;
                    }

                    // An empty or null channel list on the coupled device is filled with the
                    // device's own channel list before the node data is built.
                    if (channel.CoupledDevice.Channels == null || channel.CoupledDevice.Channels.Count == 0)
                    {
                        channel.CoupledDevice.Channels = channelData.Device.Channels;
                    }
                    // Passes only the date part of start, so, for example, 14:30 on a given day
                    // becomes midnight of that day.
                    var channelRootNodeData = new ChannelNodeData(channel.CoupledDevice, channel, start.Date, channelNameFormat);

                    // The access check comes first, so the && short-circuit skips the
                    // ChannelHasRecords server queries for channels the user may not see.
                    if ((isAdmin || ProcessorCommonLogic.IsAllowChannel(user, channel)) && ProcessorCommonLogic.ChannelHasRecords(channel.Server, channel.Guid, start, end, providerData))
                    {
                        var nodeViewData = new NodeViewData(channelRootNodeData, providerData, NodeStatus.ExpandedWithChildren);
                        result.Add(nodeViewData);
                    }
                }
            }
        }
    }
}
