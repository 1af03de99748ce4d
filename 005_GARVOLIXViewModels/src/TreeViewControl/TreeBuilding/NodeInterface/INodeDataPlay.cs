/*
 * Describes what a node carries for playback: file name and path, and a start time with a stop
 * time that can be null. It also gives an archive event, a channel name, a vendor type and a
 * config server.
 */
using System;
using GARVOLIX.Client.Archive;
using GARVOLIX.Client.Configs;

namespace GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.NodeInterface
{
    public interface INodeDataPlay
    {
        bool IsExplorer { get; }
        string FileName { get; }
        string Path { get; }
        DateTime StartTime { get;}
        DateTime? StopTime { get; }

        /// <summary>
        /// Событие архива
        /// </summary>
        clArchiveEvent Event { get; }
        string DeviceChannelName { get; }
        int VendorType { get; }
        clConfigServer Server { get; }
    }
}
