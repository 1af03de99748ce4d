using System;

namespace GARVOLIX.PluginCore.Enums {
    /// <summary>
    /// Flags: each stream kind is its own bit, so a set like Main | JpgSnapshot is 0x11.
    /// The plug-ins name the streams in their SDK's words; those names are aliases of the bit
    /// they stand for.
    /// </summary>
    [Flags]
    public enum StreamTypes {
        Main = 1,
        MainVideoStream = Main,
        MAIN = Main,
        MainStreamJpeg = Main,

        Extra1 = 2,
        Extra = Extra1,
        EXTRA = Extra1,
        Minor = Extra1,
        Sub = Extra1,
        AdditionalVideoStream1 = Extra1,
        SubStreamHighQuality = Extra1,

        Extra2 = 4,
        AdditionalVideoStream2 = Extra2,
        SubStreamLowQuality = Extra2,

        Extra3 = 8,
        AdditionalVideoStream3 = Extra3,
        SubStreamMobileRecord = Extra3,

        JpgSnapshot = 0x10,

        /// <summary>
        /// Multicast stream of the device; no RTSP stream number stands for it.
        /// </summary>
        Multicast = 0x20
    }
}
