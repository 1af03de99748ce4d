using GARVOLIX.MediaSource.MediaSources;
using GARVOLIX.MarshalObjects.Marshal;
using GARVOLIX.Utils.Helpers;
using GARVOLIX.Client;

namespace GARVOLIX.MediaSource.PlayList
{
    /// <summary>
    /// Availability of a playlist file; stored as a byte, with Unknown as zero.
    /// </summary>
    public enum PlayListFileStatus : byte
    {
        Unknown,
        Exist,
        NotExist,
        NotFound,
        Error,
        MediaEnded,
        ServerDisable,

        /// <summary>
        /// States of the archive viewer's playlist files (005 Player/ArchiveViewer/Playlist):
        /// a stand-in for a gap without recordings, the download state of a local copy, a server
        /// file ready or not yet ready to open, and a file the playlist is still waiting for.
        /// </summary>
        Fake,
        Loaded,
        NotLoaded,
        NotActual,
        Ready,
        NotReady,
        PlayListWaiting,
    }
}
