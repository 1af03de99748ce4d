using System.Runtime.InteropServices;

namespace GARVOLIX.SdkWrapper.XM
{
    /// <summary>
    /// One byte per field gives the native layout byte for byte, so each count caps at 255.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct SdkHvrChncapv2
    {
        /// <summary>
        /// Field order must match the native struct, because Sequential layout maps the fields by
        /// position.
        /// </summary>
        public byte nD1Chn;       // D1通道数
        public byte n960HChn;     // 960H通道数
        public byte n720PChn;     // 720P通道数
        public byte n1080PChn;    // 1080P通道数
        public byte nCIFChn;      // CIF通道数
        public byte nHD1Chn;      // HD1通道数
        public byte nPlayChn;     // 回放通道数       
        public byte nDigiTalChn;  // 数字通道数
        public byte n960PChn;     // 960P通道数
        public byte n3MChn;       // 3M通道数
        public byte n5MChn;       // 5M通道数
        public byte nWUXGAChn;    // WUXGA(1920 x 1200)通道数
        public byte n1080NChn;    // 1080N通通道数
        public byte n4MChn;       // 4M通道数
        public byte n720NChn;     // 720N通道数
        public byte nWSVGAChn;    // WSVGA(1024 x 576)通道数
        public byte n4KChn;       // 4K(3840X2160)通道数
        public byte n3M_NChn;     // 3M_N通道数
        public byte n4M_NChn;     // 4M_N通道数
        public byte n5M_NChn;     // 5M_N通道数
        public byte n4K_NChn;     // 4K_N通道数
        /// <summary>
        /// 21 count bytes plus these 11 reserved bytes make 32 bytes, so the array must stay at
        /// exactly 11.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 11)]
        public byte[] nRes;       // 保留字节
    }
}
