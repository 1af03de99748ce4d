/*
 * Exports recorded device-archive data to files at a chosen path, choosing a route by the concrete
 * type of the request. For a whole-record request, a background task collects records from the
 * selected tree nodes, merges them without duplicates and sends one export request per record to
 * the server that owns the record's channel. A fragment request groups its channels by server id
 * and passes that map to the base class's RunInSeparateTasks with the device fragment pack type.
 * IsLocalArchive reports false, which sets this apart from the local-archive helper.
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
using GARVOLIX.TaskClient.Tasks.Export;
using GARVOLIX.ViewModels.DownloadArchive;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.NodeInterface;

namespace GARVOLIX.ViewModels.TabCommandControls
{
    public class DeviceDowloadedArhiveHelper : ArchiveDowloadedBase, IDownloadArhive
    {
        /// <summary>
        /// Any other request type, including null (for which both type tests fail), ends in
        /// ArgumentException.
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
            get { return false; }
        }

        private void StartInternal(DownloadArhiveInfo info)
        {
            // The work is queued on a thread-pool task, so Start returns before any export request
            // is sent.
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                // Single-record nodes give one record each, and multi-record nodes give all of
                // their records.
                var events = info.Nodes.Select(node => node.NodeData)
                                       .OfType<INodeExportRecord>()
                                       .Select(node => node.Record)
                                       .ToList();
                var records = info.Nodes.Select(node => node.NodeData)
                                       .OfType<INodeExportRecords>()
                                       .SelectMany(node => node.Records)
                                       .ToList();

                // Group records are appended only when not already in the list, so a record that
                // is selected alone and also inside a group is exported once; Contains uses the
                // record type's own equality.
                foreach (var archiveEvent in records)
                {
                    if (!events.Contains(archiveEvent))
                    {
                        events.Add(archiveEvent);
                    }
                }

                foreach (var archiveEvent in events)
                {
                    // The server id is read through the coupled device, so channel properties are
                    // loaded first when that device is not yet set.
                    if (archiveEvent.Channel.CoupledDevice == null)
                    {
                        archiveEvent.Channel.LoadProperties();
                    }
                    var serverId = archiveEvent.Channel.CoupledDevice.Server.ServerId;

                    // Each record gets its own pack and therefore its own export job; IsAvi picks
                    // "avi", otherwise "rva".
                    var marshalPackInfo = new MarshalDevicePackInfo
                    {
                        OutputFormat = info.IsAvi ? "avi" : "rva",
                        CreateNewFileIfExist = true,
                        Records = new List<MarshalDeviceRecord> {archiveEvent.CreateMarshal()}
                    };

                    ClientExportServerTask.RunAsync(serverId, marshalPackInfo, info.Path, null);
                    // Successive export requests are spaced 50 ms apart.
                    System.Threading.Thread.Sleep(50);
                }
            });
        }

        private void StartInternal(DownloadArhiveInfoByFragment info)
        {
            var serverDictionary = info.Channels
                .GroupBy(x => x.CoupledDevice.Server.ServerId)
                .ToDictionary(x => x.Key, x => x.ToList());

            RunInSeparateTasks<MarshalDevicePackInfoFragments>(info, serverDictionary);
        }
    }
}
