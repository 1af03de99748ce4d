/*
 * H.264 profile and level settings, six ints per entry, packed 64 entries deep for native calls.
 */
using System.Runtime.InteropServices;

namespace GARVOLIX.SdkWrapper.XM
{
    [StructLayout(LayoutKind.Sequential)]
    public struct SdkEncodeStaticParam
    {
        int profile;    // H264 Profile
        int level;      // H264 Level
        /// <summary>
        /// Four padding ints keep each entry at 24 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        int[] reserved1;// 保留字节对齐
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct SdkEncodeStaticParamAll
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public SdkEncodeStaticParam[] EncodeStaticParamAll;
    }
}
