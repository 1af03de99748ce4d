/*
 * One-byte [Flags] mask of supported encoders, one bit per codec, so 0x90 means H263 plus H264.
 */
using System;

namespace GARVOLIX.SdkWrapper.Dahua
{
    /// <summary>
    /// 编码支持位
    /// </summary>
    [Flags]
    public enum SupportedEncodeModes : byte
    {
        DivxMpeg4 = 0x01 ,
        MsMpeg4 = 0x02, 
        Mpeg2 = 0x04,
        Mpeg1 = 0x08,
        H263 = 0x10,
        Mjpg = 0x20,
        FccMpeg4 = 0x40,
        H264 = 0x80
    }
}
