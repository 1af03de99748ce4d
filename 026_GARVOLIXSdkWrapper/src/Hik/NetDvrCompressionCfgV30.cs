using System.Runtime.InteropServices;

namespace GARVOLIX.SdkWrapper.Hik
{
    /// <summary>
    /// 数字通道图象压缩参数配置能力
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct NetDvrCompressionCfgV30
    {
        /// <summary>
        /// 结构长度
        /// </summary>
        public uint dwSize;

        /// <summary>
        /// 定时录像、移动侦测及报警录像参数
        /// </summary>
        public NetDvrCompressionInfoV30 struNormHighRecordPara;

        /// <summary>
        /// 高清录像参数
        /// </summary>
        public NetDvrCompressionInfoV30 struRes;

        /// <summary>
        /// 事件录像参数
        /// </summary>
        public NetDvrCompressionInfoV30 struEventRecordPara;

        /// <summary>
        /// 网络传输参数
        /// </summary>
        public NetDvrCompressionInfoV30 struNetPara;
    }
}
