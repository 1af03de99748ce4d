using System;
using System.Linq;
using GARVOLIX.Client.Archive;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.ViewModels.DeviceArchive;
using Xunit;

namespace GARVOLIX.Tests.Player
{
    /// <summary>
    /// The player's device archive tab (its third tab) has a viewer of its own, the device archive viewer
    /// (DeviceArchiveViewer, WPF), on the process's one device playback model; the archive tab keeps the one
    /// archive viewer. The viewer's four cells as it makes them (InitVideoPanel) and a device record dropped as it
    /// drops one (DeviceArchiveViewer.DropNodes picks the cell, the cell's DropNodes starts it).
    /// </summary>
    public class DeviceArchiveViewerTests
    {
        private static MarshalChannel Channel(string name)
        {
            return new MarshalChannel { Guid = Guid.NewGuid(), Name = name, RecordSettings = new MarshalChannelRecordSettings(), PreRecordSettings = new MarshalChannelPreRecordSettings() };
        }

        // As the device's search hands a record over: a marshal record of the channel.
        private static clPlayBackDeviceRecord Record(MarshalChannel channel, int hour)
        {
            var start = DateTime.Today.AddHours(hour);
            return new clPlayBackDeviceRecord(new MarshalDeviceRecord { Channel = channel, StartTime = start, EndTime = start.AddMinutes(30) });
        }

        // The viewer's cell for a record: the cell already showing its channel, else the first cell not playing,
        // else the first.
        private static DeviceArchiveVideoControlViewModel Drop(DeviceArchivePlayBackViewModel viewer, clPlayBackDeviceRecord record)
        {
            var number = viewer.ChannelIndex(record.Channel.Guid) ?? 0;
            if (number == 0)
            {
                var empty = viewer.VideoControls.FirstOrDefault(cell => !cell.IsPlaybackStarted);
                number = empty != null ? empty.NumberControl : 1;
            }
            var target = viewer.VideoControls[number - 1];
            target.StopPlayBackCommand.Execute(null);
            target.SelectedRecord = record;
            target.StartPlayBackCommand.Execute(null);
            return target;
        }

        [Fact]
        public void DroppedRecordsPlayEachChannelInItsOwnCell()
        {
            var viewer = new DeviceArchivePlayBackViewModel();
            for (var number = 1; number <= 4; number++)
                viewer.AddVideoControl(new DeviceArchiveVideoControlViewModel(viewer, number));
            var gate = Channel("Gate");
            var yard = Channel("Yard");

            var gateCell = Drop(viewer, Record(gate, 9));
            Assert.Equal(1, gateCell.NumberControl);
            Assert.True(gateCell.IsPlaybackStarted);
            Assert.Equal(30 * 60 * 1000, gateCell.FileLength);
            Assert.False(viewer.ShowSyncControl);

            var yardCell = Drop(viewer, Record(yard, 9));
            Assert.Equal(2, yardCell.NumberControl);
            Assert.True(viewer.ShowSyncControl);

            // Another record of a channel on show replaces the one in its cell; no other cell takes that channel.
            var later = Record(gate, 10);
            Assert.Same(gateCell, Drop(viewer, later));
            Assert.Same(later, gateCell.SelectedRecord);
            Assert.True(gateCell.CanAddChannel(gate.Guid));
            Assert.False(yardCell.CanAddChannel(gate.Guid));

            // The viewer's pause and play reach every playing cell.
            viewer.PausePlayBackCommand.Execute(null);
            Assert.True(gateCell.IsPaused && yardCell.IsPaused);
            viewer.ResumePlayBackCommand.Execute(null);
            Assert.False(gateCell.IsPaused || yardCell.IsPaused);
        }
    }
}
