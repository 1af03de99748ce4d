/*
 * Expands a channel node that carries ChannelWithRecordFilesNodeData. It adds one child node for
 * each grouped record file in the requested time range. It then rewrites the trailing count in the
 * parent caption to the number of groups it fetched. The three-argument overload delegates with
 * CancellationToken.None.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using GARVOLIX.Client.Archive;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.ViewModels.Holders;
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.ViewModels.TreeViewControl.Module.ArchiveSystemTime.Data;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

namespace GARVOLIX.ViewModels.TreeViewControl.Module.ArchiveSystemTime.NodeProcessors
{
    internal class ChannelNodeWithRecordFilesProcessor : INodesProcessor<ChannelNodeData>
    {

        /// <summary>
        /// Matches only a run of digits in parentheses at the very end of the caption, such as
        /// "(3)" in "Cam 1 (3)". A caption without such a suffix passes through Replace unchanged.
        /// </summary>
        private static readonly Regex reCaptionLastNumbers = new Regex(@"\(\d+\)$");


        public List<NodeViewData> AddNodes(NodeViewData nodeViewData, DateTime start, DateTime end)
        {
            return AddNodes(nodeViewData, start, end, CancellationToken.None);
        }


        public List<NodeViewData> AddNodes(NodeViewData nodeViewData, DateTime start, DateTime end, CancellationToken ctoken)
        {
            var result = new List<NodeViewData>();
            // The class is declared for ChannelNodeData but acts only on the
            // ChannelWithRecordFilesNodeData subtype. Any other node data yields an empty list.
            var channelData = nodeViewData.NodeData as ChannelWithRecordFilesNodeData;
            if (channelData == null)
            {
                return result;
            }

            var records = EventRecordFileGetter.GetGroupedRecordFiles(channelData.Channel, start, end); 

            foreach (var record in records)
            {
                var recordNodeData = new RecordFileNodeData(channelData.Channel, record);
                result.Add(new NodeViewData(recordNodeData, nodeViewData.ProviderData, NodeStatus.Empty));
            }

            // Five groups turn "Cam 1 (2)" into "Cam 1 (5)", so the caption reflects what was
            // actually fetched for this range.
            nodeViewData.NodeCaption = reCaptionLastNumbers.Replace(nodeViewData.NodeCaption, "(" + records.Count() + ")");

            return result;
        }
    }
}
