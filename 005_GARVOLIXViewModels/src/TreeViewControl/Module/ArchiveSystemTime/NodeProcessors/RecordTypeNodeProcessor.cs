/*
 * Expands a record-type node into one child for each event time that EventFileIntersection finds
 * for its channel and event type in the range. It then rewrites the node caption with the number
 * of times found. The three-argument overload passes CancellationToken.None.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;
using GARVOLIX.ViewModels.TreeViewControl.Module.ArchiveSystemTime.Data;
using GARVOLIX.Client.Archive;
using GARVOLIX.ViewModels.Helpers;
using System.Threading;

namespace GARVOLIX.ViewModels.TreeViewControl.Module.ArchiveSystemTime.NodeProcessors
{
    internal class RecordTypeNodeProcessor : INodesProcessor<RecordTypeNodeData>
    {
        public List<NodeViewData> AddNodes(NodeViewData nodeViewData, DateTime start, DateTime end)
        {
            return AddNodes(nodeViewData, start, end, CancellationToken.None);
        }


        public List<NodeViewData> AddNodes(NodeViewData nodeViewData, DateTime start, DateTime end, CancellationToken ctoken)
        {
            var result = new List<NodeViewData>();
            // Node data of any other type produces an empty list.
            var recordTypeNodeData = nodeViewData.NodeData as RecordTypeNodeData;

            if (recordTypeNodeData == null)
            {
                return result;
            }

            var providerData = nodeViewData.ProviderData;

            AddTimeNodes(nodeViewData, start, end, result, providerData);

            return result;
        }


        private static void AddTimeNodes(NodeViewData nodeViewData, DateTime start, DateTime end, List<NodeViewData> result, NodeProviderData providerData)
        {
            var recordTypeNodeData = nodeViewData.NodeData as RecordTypeNodeData;

            if (recordTypeNodeData == null)
            {
                return;
            }

            // This query takes no minimum-gap setting. ProcessorCommonLogic.GetCountEvents, which
            // produced the parent-level caption count, does pass one.
            var eventsTimes = EventFileIntersection.ExecuteIntersection(recordTypeNodeData.Channel.Server, recordTypeNodeData.Channel.Guid, start, end, recordTypeNodeData.VideoEventType);
            foreach (var eventTime in eventsTimes)
            {
                var timeOfDay = new TimeNodeData(recordTypeNodeData.Channel, eventTime);
                result.Add(new NodeViewData(timeOfDay, providerData, NodeStatus.Empty));
            }

            // The caption is recomputed from the times actually listed, replacing the count set
            // when the node was created. For example, a name "Motion ({0})" with 7 times becomes
            // "Motion (7)".
            nodeViewData.NodeCaption = string.Format(recordTypeNodeData.Name, eventsTimes.Count);
        }
    }
}
