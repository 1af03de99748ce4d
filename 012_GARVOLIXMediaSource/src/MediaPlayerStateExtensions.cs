/*
 * Converts a MediaSourceStatus into the MediaPlayerState of the same name, one case per status.
 */
using System;
using GARVOLIX.MediaSource.MediaSources;

namespace GARVOLIX.MediaSource {
  public static class MediaPlayerStateExtensions {
    /// <summary>
    /// The receiver value is never read, so the result depends on status alone and the method can
    /// be called on any MediaPlayerState value.
    /// </summary>
    public static MediaPlayerState From(this MediaPlayerState playerState, MediaSourceStatus status) {
      switch (status) {
        case MediaSourceStatus.Opening:
          return MediaPlayerState.Opening;
        case MediaSourceStatus.Playing:
          return MediaPlayerState.Playing;
        case MediaSourceStatus.Buffering:
          return MediaPlayerState.Buffering;
        case MediaSourceStatus.Stopped:
          return MediaPlayerState.Stopped;
        case MediaSourceStatus.Paused:
          return MediaPlayerState.Paused;
        case MediaSourceStatus.Closed:
          return MediaPlayerState.Closed;
        case MediaSourceStatus.Error:
          return MediaPlayerState.Error;
        case MediaSourceStatus.Reconnection:
          return MediaPlayerState.Reconnection;
        case MediaSourceStatus.SingleFramePlayback:
          return MediaPlayerState.SingleFramePlayback;
        // Any status without a matching case, such as a cast integer, throws instead of falling
        // back to a default state.
        default:
          throw new ArgumentOutOfRangeException("status");
      }
    }
  }
}
