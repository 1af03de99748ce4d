/*
 * Pairs one channel with its list of playback records; both are stored as passed in, so the list
 * is shared with the caller.
 */
using System.Collections.Generic;
using GARVOLIX.Client.Archive;
using GARVOLIX.Client.Device;

namespace GARVOLIX.ViewModels.TreeViewControl.Module.DriversDeviceTime
{
    public class ChannelRecords
    {
        public readonly clChannel Channel;
        public readonly List<clPlayBackDeviceRecord> Records;
        public ChannelRecords(clChannel channel, List<clPlayBackDeviceRecord> records)
        {
            Records = records;
            Channel = channel;
        }

    }
}
