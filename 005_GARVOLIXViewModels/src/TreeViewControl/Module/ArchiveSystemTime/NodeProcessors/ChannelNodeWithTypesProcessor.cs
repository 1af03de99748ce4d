/*
 * Builds the level under a channel node: one child for each video event type held by
 * VideoTypeHolder, captioned with that type's event count for the range. A type produces no child
 * if it is excluded by the tree's VideoTypes filter or has zero events. The cancellation token is
 * checked between types. If cancellation ends the loop before any child is added, the channel node
 * itself is hidden.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;
using GARVOLIX.ViewModels.TreeViewControl.Module.ArchiveSystemTime.Data;
using GARVOLIX.Client.Archive;
using GARVOLIX.Client.Device;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.Client.ConfigClient.ConfigSettings;
using GARVOLIX.Client.ConfigClient.ConfigSettings.Settings.ArchiveTreeSettings;
using GARVOLIX.ViewModels.Holders;
using GARVOLIX.ViewModels.Helpers;

namespace GARVOLIX.ViewModels.TreeViewControl.Module.ArchiveSystemTime.NodeProcessors
{
    internal class ChannelNodeWithTypesProcessor : INodesProcessor<ChannelNodeData>
    {
        public List<NodeViewData> AddNodes(NodeViewData nodeViewData, DateTime start, DateTime end)
        {
            return AddNodes(nodeViewData, start, end, CancellationToken.None);
        }


        public List<NodeViewData> AddNodes(NodeViewData nodeViewData, DateTime start, DateTime end, CancellationToken ctoken)
        {
            var result = new List<NodeViewData>();
            // Node data that is not ChannelNodeData returns an empty list rather than throwing.
            var channelData = nodeViewData.NodeData as ChannelNodeData;

            if (channelData == null)
            {
                return result;
            }

            var providerData = nodeViewData.ProviderData;

            AddRecordTypeNodes(nodeViewData, start, end, providerData, result, ctoken);
            return result;
        }

        private void AddRecordTypeNodes(NodeViewData nodeViewData, DateTime start, DateTime end, NodeProviderData providerData, List<NodeViewData> result, CancellationToken ct)
        {
            var channelData = nodeViewData.NodeData as ChannelNodeData;

            if (channelData == null)
            {
                return;
            }

            // Iterates the holder's key/value pairs in their stored order.
            // ProcessorCommonLogic.ChannelHasRecords, by contrast, sorts them by OrderOfSearch.
            foreach (var videoTypeData in VideoTypeHolder.Instance.VideoTypes)
            {
                if (ct.IsCancellationRequested)
                {
                    break;
                }
                AddRecordTypeNodeData(videoTypeData.Value.VideoEventType,channelData.Channel,start, end,providerData,result);
            }

            // The node is hidden only when cancellation left it without children. A loop that
            // completes and finds nothing leaves the node visible.
            if (ct.IsCancellationRequested && !result.Any())
            {
                nodeViewData.IsVisible = false;
            }
        }


        private void AddRecordTypeNodeData(MarshalRecordEventType eventType, clChannel channel, DateTime start,
            DateTime end, NodeProviderData providerData, List<NodeViewData> result)
        {
            // CheckFilterVideoType returns true when the type is absent from the selected list, so
            // true here means skip this type.
            if (ProcessorCommonLogic.CheckFilterVideoType(eventType, providerData))
            {
                return;
            }

            var nodeData = new RecordTypeNodeData(channel, eventType);

            // GetCountEvents repeats the filter check and returns 0 for filtered types. A zero
            // count, whether filtered or genuinely empty, adds no node.
            var eventsCount = ProcessorCommonLogic.GetCountEvents(start, end, nodeData, providerData);
            if (eventsCount == 0)
            {
                return;
            }

            // nodeData.Name is used as a format string with the count as argument {0}. For
            // example, a name "Motion ({0})" with 4 events gives "Motion (4)".
            string caption = string.Format(nodeData.Name, eventsCount);
            // eventsCount is above zero here, so GetStatusNode always yields ExpandedWithChildren
            // for these nodes.
            var nodeViewData  = new NodeViewData(caption, caption, nodeData.NodeImageKey,nodeData.NodeImageKey2, providerData, ProcessorCommonLogic.GetStatusNode(eventsCount), nodeData, insertCommandToContextMenu: true);

            result.Add(nodeViewData);
        }
    }
}
