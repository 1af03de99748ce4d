/*
 * Contract for low-level playback commands. Here the speed factor is a double.
 */
using System;

namespace GARVOLIX.Controls.Player.VideoPanel
{
    public interface IVideoControlCommands
    {
        void Play(double speedPlay);

        void Pause();

        void Stop();

        void Rewind();

        void FastForward();

        void Synchronize(TimeSpan time);

        double ScaleSpeedPlay { get; set; }
    }
}
