/*
 * Five operation kinds: play, pause, close, error and reconnect.
 */
namespace GARVOLIX.MediaSource.MediaSources.StreamSourceStates
{
    enum Operation
    {
        Play,
        Pause,
        Close,
        Error,
        Reconnect
    }
}
