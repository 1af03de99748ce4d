using System;

namespace GARVOLIX.MediaSource.MediaSources.Rtsp
{
    /// <summary>
    /// Archive file played by the RTSP player (opened from its path).
    /// </summary>
    public interface IRtspFileMediaSource : IFileMediaSource, IEquatable<IRtspFileMediaSource>
    {
    }
}
