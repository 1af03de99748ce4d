/*
 * Root-level variant that lists channels by record files rather than by event types. It walks the
 * configured channel-device nodes and collects each device's channels that have record-file groups
 * in the range. It merges these without duplicates and remembers the distinct servers involved,
 * calling IsCheckEnabled on each. It then emits one collapsed channel node per channel, captioned
 * with its group count.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.ConfigClient.ConfigSettings;
using GARVOLIX.Client.ConfigClient.ConfigSettings.Settings.ArchiveTreeSettings;
using GARVOLIX.Client.Device;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.ViewModels.TreeViewControl.Module.ArchiveSystemTime.Data;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

namespace GARVOLIX.ViewModels.TreeViewControl.Module.ArchiveSystemTime.NodeProcessors
{
    internal class RootNodeByRecordFilesProcessor : RootNodeProcessor
    {
        /// <summary>
        /// Read once when the processor is constructed, so this instance keeps that format even if
        /// the setting later changes.
        /// </summary>
        private readonly string _channelNameFormat = SettingsHelper.GetSettingValue<ChannelNameFormat, string>();

        protected override void AddForRootNodes(List<NodeViewData> channelDeviceNodes, DateTime start, DateTime end, NodeProviderData providerData, List<NodeViewData> result, System.Threading.CancellationToken ct)
        {
            if (channelDeviceNodes == null)
            {
                return;
            } 

            var servers = new List<clConfigServer>();
            var channels = new List<Tuple<clChannel, int>>();

            foreach (var channelDeviceNode in channelDeviceNodes)
            {
                if (ct.IsCancellationRequested)
                {
                    break;
                }
                clConfigServer server = null;
                // Uses the ChannelNodeData from the ArchiveSystem module, not the one in this
                // module's Data namespace. Nodes holding anything else are skipped.
                var channelData = channelDeviceNode.NodeData as ArchiveSystem.Data.ChannelNodeData;
                if (channelData != null)
                {
                    var channelsItems = ProcessorCommonLogic.GetChannels(channelData.Channels, start, end, providerData);

                    if (channelsItems.Any())
                    {
                        // A server is recorded only when its device has at least one qualifying
                        // channel.
                        server = channelData.Device.Server;
                        ProcessorCommonLogic.AddChannels(channelsItems, channels);
                    }
                }

                // Servers are compared with Equals so each one appears in the list only once.
                if ((server != null) && !(servers.Any(s => s.Equals(server))))
                {
                    servers.Add(server);
                }
            }

            foreach (var server in servers)
            {
                // The result is not kept. The call runs once for each distinct server, after every
                // device node has been scanned.
                server.IsCheckEnabled();
            }

            foreach (var channel in channels)
            {
                if (channel.Item1.CoupledDevice.Channels == null || channel.Item1.CoupledDevice.Channels.Count == 0)
                {
                    // A coupled device with no channel list receives every collected channel from
                    // all devices, not just its own.
                    channel.Item1.CoupledDevice.Channels = channels.Select(val => val.Item1).ToList();
                }

                var channelData = new ChannelWithRecordFilesNodeData(channel.Item1.CoupledDevice, channel.Item1, start, _channelNameFormat);
                // Appends the record-file group count after two spaces, e.g. "Cam 1  (12)".
                // ChannelNodeWithRecordFilesProcessor later replaces the trailing "(12)" when the
                // node is expanded.
                var caption = channelData.Name + "  (" + channel.Item2 + ")";
                var channelDeviceNode = new NodeViewData(caption, caption, channelData.NodeImageKey, channelData.NodeImageKey2, providerData, NodeStatus.CollapsedWithChildren, channelData,
                    insertCommandToContextMenu: true);

                result.Add(channelDeviceNode);
            }
        }
    }
}
