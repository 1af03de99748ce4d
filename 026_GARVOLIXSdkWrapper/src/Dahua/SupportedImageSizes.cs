using System;

namespace GARVOLIX.SdkWrapper.Dahua
{
    /// <summary>
    /// Each size is one bit of a 32-bit mask, so a device reports every supported resolution in one
    /// value; test with HasFlag or a bitwise AND.
    /// </summary>
    [Flags]
    public enum SupportedImageSizes : uint
    {
        /// <summary>
        /// CIF*4
        /// </summary>
        D1 = 0x00000001,

        /// <summary>
        /// CIF*2
        /// </summary>
        HD1 = 0x00000002,

        /// <summary>
        /// CIF*2
        /// </summary>
        BCIF = 0x00000004,

        /// <summary>
        /// 352 * 288/240
        /// </summary>
        CIF = 0x00000008,

        /// <summary>
        /// 176 * 144/120
        /// </summary>
        QCIF = 0x00000010,

        /// <summary>
        /// 640 * 480
        /// </summary>
        VGA = 0x00000020,

        /// <summary>
        /// 320 * 240
        /// </summary>
        QVGA = 0x00000040,

        /// <summary>
        /// Bit 7; the value must stay 0x80 because the device reports sizes by bit position, not by
        /// name.
        /// </summary>
        SVCD = 0x00000080,

        /// <summary>
        /// 160 * 120
        /// </summary>
        QQVGA = 0x00000100,
        
        /// <summary>
        /// 800 * 600
        /// </summary>
        SVGA = 0x00000200,

        /// <summary>
        /// 1024 * 768
        /// </summary>
        XVGA = 0x00000400,

        /// <summary>
        /// 1280 * 800
        /// </summary>
        WXGA = 0x00000800,
        
        /// <summary>
        /// 1280 * 1024
        /// </summary>
        SXGA = 0x00001000,

        /// <summary>
        /// 1600 * 1024
        /// </summary>
        WSXGA = 0x00002000,

        /// <summary>
        /// 1600 * 1200
        /// </summary>
        UXGA = 0x00004000,
        
        /// <summary>
        /// 1900 * 1200
        /// </summary>
        WUXGA = 0x00008000,

        /// <summary>
        /// Bit 16, the same rule: names may change but the bit value must match what the device
        /// sends.
        /// </summary>
        LFT = 0x00010000,

        /// <summary>
        /// 1280 * 720
        /// </summary>
        Size720 = 0x00020000,

        /// <summary>
        /// 1920 * 1080
        /// </summary>
        Size1080 = 0x00040000,

        /// <summary>
        /// 1280 * 960
        /// </summary>
        Size1_3M = 0x00080000,

        /// <summary>
        /// 1872 * 1408
        /// </summary>
        Size2M = 0x00100000,

        /// <summary>
        /// 3744 * 1408
        /// </summary>
        Size5M = 0x00200000,

        /// <summary>
        /// 2048 * 1536
        /// </summary>
        Size3M = 0x00400000,

        /// <summary>
        /// 3744 * 1876
        /// </summary>
        Size5_0M = 0x00800000,

        /// <summary>
        /// 1376 * 768
        /// </summary>
        Size1_2M = 0x01000000,

        /// <summary>
        /// From here to the last member the names are the only hint to the size; keep each value on
        /// its own bit.
        /// </summary>
        Size_1408_1024 = 0x02000000,

        Size_8M = 0x04000000,

        Size2560_1920 = 0x08000000,

        Size960H = 0x10000000,

        /// <summary>
        /// Bit 29 is the highest used; bits 30 and 31 are free, so a new size must take one of them
        /// and not reuse a lower bit.
        /// </summary>
        Size960_720 = 0x20000000
    }
}
