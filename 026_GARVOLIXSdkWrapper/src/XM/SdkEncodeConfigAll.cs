/*
 * Fixed blocks of 64 encoder entries, full and simplified, that native encode-config calls fill in
 * place.
 */
using System.Runtime.InteropServices;

// 2013/05/02 SDK_CONFIG_ENCODE结构体
namespace GARVOLIX.SdkWrapper.XM
{
    [StructLayout(LayoutKind.Sequential)]
    public struct SdkEncodeConfigAll
    {
        /// <summary>
        /// ByValArray needs exactly 64 elements when marshaling out, so allocate the full array
        /// first.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public SdkConfigEncode[] vEncodeConfigAll;  // 编码器信息
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct SdkEncodeConfigAllSimpliify
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public SdkConfigEncodeSimpliify[] vEncodeConfigAll;  // 编码器信息
    }
}
