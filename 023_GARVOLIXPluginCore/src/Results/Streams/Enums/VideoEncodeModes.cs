using System;

namespace GARVOLIX.PluginCore.Results.Streams.Enums
{
    /// <summary>
    /// Serializable; values 0 to 8 are fixed, so new codecs should be added after H265.
    /// </summary>
    [Serializable]
    public enum VideoEncodeModes
    {
        DivxMpeg4 = 0,
        MsMpeg4 = 1,
        Mpeg2 = 2,
        Mpeg1 = 3,
        H263 = 4,
        Mjpg = 5,
        FccMpeg4 = 6,
        H264 = 7,
        H265 = 8,
    }
}
