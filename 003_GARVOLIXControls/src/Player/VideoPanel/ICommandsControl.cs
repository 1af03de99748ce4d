/*
 * Contract for the playback command bar that drives the video cells. Every command goes through an
 * IPlayStrategy installed with SetStrategy; VideoPanelControl installs a SyncPlayStrategy over all
 * four cells. Speed changes return a bool result. ApplySynchronize receives the time carried by a
 * SynchronizeTimeEvent. The bar also exposes the current and base video times, tooltips, sound
 * switching and snapshot settings.
 */
using System;
using PlayerPlayStrategies = GARVOLIX.Controls.Player.VideoPanel.PlayStrategy;

namespace GARVOLIX.Controls.Player.VideoPanel
{
    public interface ICommandsControl
    {
        /// <summary>
        /// Установка стратегии
        /// </summary>
        /// <param name="strategy">Стратегия</param>
        void SetStrategy(PlayerPlayStrategies.IPlayStrategy strategy);

        void Initialization();

        VideoPlayerStatus Status { get; }

        TimeSpan CurrentTimeVideo { get; set; }
        
        DateTime BaseDateVideo { get; set; }

        void Play();

        void Resume();

        void Pause();

        void Stop();

        void ShowPrevFrame();

        void ShowNextFrame();

        bool IncreasePlaybackSpeed();

        bool DecreasePlaybackSpeed();

        void ApplySynchronize(TimeSpan time);

        string ToolTipPlay { get; }

        string ToolTipStop { get; }

        string ToolTipBack { get; }

        string ToolTipForward { get; }
        
        int ScaleSpeedPlay { get; set; }

        bool SwitchSoundOff();

        int SnapshotCount { get; }

        int SnapshotInterval { get; }
    }
}
