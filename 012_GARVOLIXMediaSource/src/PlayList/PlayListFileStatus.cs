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
    }
}
