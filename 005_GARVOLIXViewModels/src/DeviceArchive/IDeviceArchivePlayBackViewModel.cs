/*
 * Declares playback over several device archive video controls: shared pause and resume commands,
 * playback and sync-control flags, and adding controls.
 */
using System;
using System.Collections.Generic;
using DevExpress.Xpf.Mvvm;

namespace GARVOLIX.ViewModels.DeviceArchive
{
    public interface IDeviceArchivePlayBackViewModel
    {
        List<DeviceArchiveVideoControlViewModel> VideoControls { get; }

        DelegateCommand PausePlayBackCommand { get; }
        DelegateCommand ResumePlayBackCommand { get; }

        bool IsPlaybackStarted { get; }

        bool ShowSyncControl { get; }

        void AddVideoControl(DeviceArchiveVideoControlViewModel controlVm);

        /// <summary>
        /// Returns int?, so null is how the result reports a channel with no index.
        /// </summary>
        int? ChannelIndex(Guid channelGuid);
    }
}
