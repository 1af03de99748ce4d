/*
 * Lets a channel node, found by its ChannelGuid, take a main and an additional StreamStatus and
 * expose two image keys.
 */
using System;
using GARVOLIX.TaskClient.Perimeters;

namespace GARVOLIX.ViewModels.TreeViewControl.TreeBuilding
{
    public interface INodeStreamStatus
    {
        Guid ChannelGuid { get; }
        string NodeImageKey { get; }
        string NodeImageKey2 { get; }
        void SetMainStatus(StreamStatus status);
        void SetAdditionalStatus(StreamStatus status);
    }
}
