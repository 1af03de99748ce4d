/*
 * Encode capability of one stream, in native order: two flags, then stream type, compression and
 * resolution.
 */
using System.Runtime.InteropServices;

namespace GARVOLIX.SdkWrapper.XM
{
    // 编码信息. 
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct SdkEncodeInfo
    {
        /// <summary>
        /// VariantBool marshals as a 2-byte value, with -1 for true and 0 for false.
        /// </summary>
        [MarshalAs(UnmanagedType.VariantBool)]
        public bool bEnable;            // 是否支持编码格式的设置（录象）
        [MarshalAs(UnmanagedType.VariantBool)]
        public bool bHaveAudio;         // 是否支持音频
        public SdkCaptureChannelT iStreamType;        // 码流类型
        public SdkCaptureCompT uiCompression;     // 压缩格式
        public SdkCaptureSizeT uiResolution;     // 录象分辨率
    }
}
