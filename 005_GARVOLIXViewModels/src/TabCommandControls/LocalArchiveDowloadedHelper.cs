/*
 * Exports events from the local archive, choosing a route by the concrete type of the request, as
 * the device helper does. For a whole-interval request, a background task gathers the events of
 * the selected tree nodes between Start and End, removes duplicates, groups them by server id and
 * builds one export task per event, which runs through the base class's RunAsyncOnOperatorSide. A
 * fragment request groups its channels by server id and goes to RunInSeparateTasks with the local
 * fragment pack type. IsLocalArchive reports true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GARVOLIX.Client.Archive;
using GARVOLIX.Client.Device;
using GARVOLIX.MarshalObjects;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Marshal.Export;
using GARVOLIX.TaskClient;
using GARVOLIX.TaskClient.Tasks.Export;
using GARVOLIX.ViewModels.DownloadArchive;
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.ViewModels.TreeViewControl.Module.ArchiveSystemTime.Data;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.NodeInterface;

namespace GARVOLIX.ViewModels.TabCommandControls
{
    public class LocalArchiveDowloadedHelper : ArchiveDowloadedBase, IDownloadArhive
    {
        /// <summary>
        /// Any other request type, including null, ends in ArgumentException.
        /// </summary>
        public void Start(DownloadArhiveBase info)
        {
            if (info is DownloadArhiveInfo)
            {
                StartInternal((DownloadArhiveInfo) info);
            }
            else if (info is DownloadArhiveInfoByFragment)
            {
                StartInternal((DownloadArhiveInfoByFragment) info);
            }
            else
            {
                throw new ArgumentException("info");
            }
        }

        public bool IsLocalArchive
        {
            get { return true; }
        }

        private void StartInternal(DownloadArhiveInfo info)
        {
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                var events = GetEvents(info.Nodes, info.Start, info.End);

                // Grouping only orders the loop by server; each event still becomes a separate
                // export task addressed to its server's id.
                var serverDictionary = events
                    .GroupBy(x => x.Server.ServerId)
                    .ToDictionary(x => x.Key, x => x.ToList());

                foreach (var server in serverDictionary)
                {
                    foreach (var eventInfo in server.Value)
                    {
                        // One event per pack; IsAvi picks "avi", otherwise "rva".
                        var marshalPackInfo = new MarshalLocalPackInfo
                        {
                            ArchiveEvents = new List<MarshalArchiveEvent> {eventInfo.CreateMarshal()},
                            OutputFormat = info.IsAvi ? "avi" : "rva",
                            CreateNewFileIfExist = true
                        };

                        var operationTask = new ClientExportServerTask(server.Key, marshalPackInfo, info.Path, null);

                        // Here the task object is built first and then handed to the base class to
                        // run, rather than through the static RunAsync used for device records.
                        RunAsyncOnOperatorSide(operationTask);
                        // Successive export tasks are spaced 50 ms apart.
                        System.Threading.Thread.Sleep(50);
                    }
                }
            });
        }


        private void StartInternal(DownloadArhiveInfoByFragment info)
        {
            var serverDictionary = info.Channels
                .GroupBy(x => x.CoupledDevice.Server.ServerId)
                .ToDictionary(x => x.Key, x => x.ToList());

            RunInSeparateTasks<MarshalLocalPackInfoFragments>(info, serverDictionary);
        }

        /// <summary>
        /// A node can contribute events in two independent ways: as an export-files node, through
        /// the intersection of its channel's event files with the start–end interval, and as a
        /// playable node, through its own event when it has a non-blank path and a stop time. A
        /// node that matches both adds events by both routes, so the combined list is deduplicated
        /// before it is returned.
        /// </summary>
        private IEnumerable<clArchiveEvent> GetEvents(IEnumerable<NodeViewData> nodes, DateTime start, DateTime end)
        {
            var events = new List<clArchiveEvent>();

            foreach (var node in nodes)
            {
                var nodeData = node.NodeData as IExportEventFiles;

                if (nodeData != null)
                {
                    clChannel channel = nodeData.Channel;
                    // An export-files node without a channel contributes nothing by the first
                    // route.
                    if (channel != null)
                    {
                        List<clArchiveEvent> archiveEvents;
                        // Record-type nodes pass their VideoEventType to the intersection; other
                        // nodes call the overload without a type argument.
                        if (nodeData is RecordTypeNodeData)
                        {
                            var filter = (RecordTypeNodeData) nodeData;
                            archiveEvents = EventFileIntersection.ExecuteIntersection(channel.Server, channel.Guid,
                                                                                       start, end, filter.VideoEventType);
                        }
                        else
                        {
                            archiveEvents = EventFileIntersection.ExecuteIntersection(channel.Server, channel.Guid,
                                                                                       start, end);
                        }
                        events.AddRange(archiveEvents);
                    }
                }

                var nodeDataPlay = node.NodeData as INodeDataPlay;
                if (nodeDataPlay != null && !string.IsNullOrWhiteSpace(nodeDataPlay.Path) &&
                    nodeDataPlay.StopTime.HasValue)
                {
                    events.Add(nodeDataPlay.Event);
                }
            }
            // Duplicates are judged by value, not by reference, so an event reached through two
            // nodes is kept once, and Distinct keeps the first occurrence.
            var resultEvents = events.Distinct(new ArchiveEventComparer());
            // Copying into a list runs the deferred Distinct once, before the caller groups the
            // events.
            return new List<clArchiveEvent>(resultEvents);
        }

        /// <summary>
        /// Two events count as equal when channel guid, start time and stop time all match; for
        /// example, the same 10:00–10:05 event on one channel, found through both a channel node
        /// and a play node, is exported once. The hash XORs the three field hashes, so equal events
        /// always hash alike.
        /// </summary>
        private class ArchiveEventComparer: IEqualityComparer<clArchiveEvent>
        {
            public bool Equals(clArchiveEvent x, clArchiveEvent y)
            {
                return x.ChannelGuid == y.ChannelGuid 
                    &&  x.StartTime == y.StartTime 
                    &&  x.StopTime == y.StopTime;
            }

            public int GetHashCode(clArchiveEvent archiveEvent)
            {
                return archiveEvent.ChannelGuid.GetHashCode()
                    ^ archiveEvent.StartTime.GetHashCode()
                    ^ archiveEvent.StopTime.GetHashCode();
            }
        }
    }
}
