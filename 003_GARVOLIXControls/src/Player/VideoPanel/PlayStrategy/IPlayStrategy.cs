/*
 * Playback policy behind ICommandsControl. It reports a status and a speed ratio and carries out
 * play, pause, stop, frame stepping, speed steps and synchronization to a time. The speed-step
 * methods return a bool. It also supplies the tooltips shown for each command.
 */
using System;

namespace GARVOLIX.Controls.Player.VideoPanel.PlayStrategy
{
    public interface IPlayStrategy
    {
        VideoPlayerStatus Status { get; }

        int SpeedRatio { get; set; }

        void Play();

        void Resume();

        void Pause();

        void Stop();

        void ShowPrevFrame();

        void ShowNextFrame();

        bool IncreasePlaybackSpeed();

        bool DecreasePlaybackSpeed();

        void Synchronize(TimeSpan time);

        string ToolTipPlay { get; }

        string ToolTipStop { get; }

        string ToolTipShowPrevFrame { get; }

        string ToolTipShowNextFrame { get; }

        string ToolTipIncreasePlaybackSpeed { get; }

        string ToolTipDecreasePlaybackSpeed { get; }
    }
}
