using System;

namespace GARVOLIX.PluginCore.Results.Streams.Enums
{
    /// <summary>
    /// Serializable; values 0 to 8 are fixed, so new codecs should be added after H265.
    /// The plug-ins name the codecs in their SDK's words; those names are aliases of the codec
    /// they stand for. H264_Baseline, H264_High and H264MAIN are H.264 with its profile.
    /// </summary>
    [Serializable]
    public enum VideoEncodeModes
    {
        DivxMpeg4 = 0,
        MPEG4 = DivxMpeg4,
        DIVX_MPEG4 = DivxMpeg4,
        MsMpeg4 = 1,
        MS_MPEG4 = MsMpeg4,
        Mpeg2 = 2,
        MPEG2 = Mpeg2,
        Mpeg1 = 3,
        MPEG1 = Mpeg1,
        MPEG = Mpeg1,
        H263 = 4,
        Mjpg = 5,
        MJPG = Mjpg,
        MJPEG = Mjpg,
        Motion_JPEG = Mjpg,
        JPEG = Mjpg,
        FccMpeg4 = 6,
        FCC_MPEG4 = FccMpeg4,
        H264 = 7,
        H265 = 8,
        SVAC = 9,
        MPEG4_FOR_SHARPNESS = 10,
        MJPG_SNAPSHOT = 11,
        Audio = 12,
        H264_Baseline = 13,
        BASELINE = H264_Baseline,
        H264_High = 14,
        H264HIGH = H264_High,
        H264MAIN = 15,
        MAIN = H264MAIN,
        ASF = 16,
        M7701 = 17,
        MJPG411 = 18,
        MJPG43 = 19,
        VC1 = 20,

        /// <summary>
        /// 255, as MarshalEncodeModes.Unknown, which the recorder casts the stream's mode to.
        /// </summary>
        Unknown = 255
    }
}
