namespace GARVOLIX.MediaSource.MediaSources.Rtsp {
    /// <summary>
    /// Stream source opened from an RTSP path.
    /// </summary>
    public interface IRtspStreamMediaSource : IStreamMediaSource {

        /// <summary>
        /// Строка которая идет в open для файла или потока!
        /// </summary>
        string RtspPath { get; }
    }
}
