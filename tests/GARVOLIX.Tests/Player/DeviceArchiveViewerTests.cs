using System;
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
    /// archive viewer. The viewer's four cells as it makes them (InitVideoPanel), and device records dropped on
    /// them as a cell's DropNodes plays one.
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

        private static void Play(DeviceArchiveVideoControlViewModel cell, clPlayBackDeviceRecord record)
        {
            cell.StopPlayBackCommand.Execute(null);
            cell.SelectedRecord = record;
            cell.StartPlayBackCommand.Execute(null);
        }

        [Fact]
        public void DroppedRecordsPlayEachChannelInItsOwnCell()
        {
            var viewer = new DeviceArchivePlayBackViewModel();
            for (var number = 1; number <= 4; number++)
                viewer.AddVideoControl(new DeviceArchiveVideoControlViewModel(viewer, number));
            var gateCell = viewer.VideoControls[0];
            var yardCell = viewer.VideoControls[1];
            var gate = Channel("Gate");
            var yard = Channel("Yard");

            Play(gateCell, Record(gate, 9));
            Assert.True(gateCell.IsPlaybackStarted);
            Assert.Equal(30 * 60 * 1000, gateCell.FileLength);
            Assert.Equal(1, viewer.ChannelIndex(gate.Guid));
            Assert.False(viewer.ShowSyncControl);

            Play(yardCell, Record(yard, 9));
            Assert.Equal(2, viewer.ChannelIndex(yard.Guid));
            Assert.True(viewer.ShowSyncControl);

            // A channel on show may be dropped again only on its own cell or on a free one.
            Assert.False(yardCell.CanAddChannel(gate.Guid));
            Assert.True(gateCell.CanAddChannel(gate.Guid));
            Assert.True(viewer.VideoControls[2].CanAddChannel(gate.Guid));
            var later = Record(gate, 10);
            Play(gateCell, later);
            Assert.Same(later, gateCell.SelectedRecord);
            Assert.Equal(1, viewer.ChannelIndex(gate.Guid));

            // The viewer's pause and play reach every playing cell.
            viewer.PausePlayBackCommand.Execute(null);
            Assert.True(gateCell.IsPaused && yardCell.IsPaused);
            viewer.ResumePlayBackCommand.Execute(null);
            Assert.False(gateCell.IsPaused || yardCell.IsPaused);
        }

        // Start on a playing cell with another record chosen stops the old record and plays the chosen one.
        [Fact]
        public void StartWhilePlayingPlaysTheChosenRecord()
        {
            var viewer = new DeviceArchivePlayBackViewModel();
            var cell = new DeviceArchiveVideoControlViewModel(viewer, 1);
            viewer.AddVideoControl(cell);
            var gate = Channel("Gate");
            Play(cell, Record(gate, 9));

            var later = new clPlayBackDeviceRecord(new MarshalDeviceRecord { Channel = gate, StartTime = DateTime.Today.AddHours(10), EndTime = DateTime.Today.AddHours(10).AddMinutes(20) });
            cell.SelectedRecord = later;
            cell.StartPlayBackCommand.Execute(null);

            Assert.True(cell.IsPlaybackStarted);
            Assert.Same(later, cell.SelectedRecord);
            Assert.Equal(20 * 60 * 1000, cell.FileLength);
        }
    }
}
