/*
 * Declares one device archive video control. It covers the playback commands (start, stop, pause,
 * resume, fast, slow), the selected record, the displayed frame date and time, file length and
 * position, state flags, speed scaling, the aspect-ratio choice, a channel description, the time
 * span of the found files and the control's number.
 */
using System;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.Archive;
using GARVOLIX.Client.SurvGrid;

namespace GARVOLIX.ViewModels.DeviceArchive
{
    public interface IDeviceArchiveVideoControlViewModel
    {
        DelegateCommand StartPlayBackCommand { get; }
        DelegateCommand StopPlayBackCommand { get; }
        DelegateCommand PausePlayBackCommand { get; }

        DelegateCommand ResumePlayBackCommand { get; }

        DelegateCommand FastPlayBackCommand { get; }
        DelegateCommand SlowPlayBackCommand { get; }

        clPlayBackDeviceRecord SelectedRecord { get; set; }
        String FrameDateTime { get; set; }
        String FrameTime { get; set; }

        long FileLength { get; set; }
        long FilePosition { get; }

        bool IsPaused { get; }
        bool IsDragPositionStarted { get; set; }
        bool IsPlaybackStarted { get; }

        double ScaleSpeedPlay { get; set; }
        bool CanExecuteScalePlaybackSpeed { get; }
        /// <summary>
        /// Both speed methods return bool rather than the new speed; callers read ScaleSpeedPlay
        /// for the value.
        /// </summary>
        bool IncreasePlaybackSpeed();
        bool DecreasePlaybackSpeed();

        bool KeepOriginalAspectRatio { get; set; }

        string PlaybackChannelDescription { get; }

        // Начальное и конечное время найденных файлов
        double FileStartTime { get; }
        double FileEndTime { get; }

        int NumberControl { get; }
        bool CanAddChannel(Guid channelGuid);
    }
}
