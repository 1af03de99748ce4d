/*
 * Player states, with Error as 0 and the others following from 1 in order.
 */
namespace GARVOLIX.MediaSource {
    public enum MediaPlayerState {
        Error = 0,
        Playing,
        Stopped,
        Paused,
        Buffering,
        Opening,
        Closed,
        Reconnection,
        SingleFramePlayback
    }
}
