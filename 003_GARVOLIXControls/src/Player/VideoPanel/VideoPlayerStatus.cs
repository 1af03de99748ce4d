/*
 * Playback status values reported through the strategy and command-bar Status properties; the
 * numbering skips 4 to 6.
 */
namespace GARVOLIX.Controls.Player.VideoPanel
{
    public enum VideoPlayerStatus
    {
        Default = 0,

        Play = 1,

        Pause = 2,

        Stop = 3,

        SetTime = 7,

        SetSpeedRatio = 8,

        FrameBack = 9,

        FrameForward = 10,

        AcceleratedPlayback = 11
    }
}
