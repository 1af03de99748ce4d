using System.Runtime.InteropServices;

namespace GARVOLIX.SdkWrapper.Dahua
{
    /// <summary>
    /// 配置RTSP信息
    /// </summary>
    public struct DhdevRtspCfg
    {
        /// <summary>
        ///  服务端口，缺省554
        /// </summary>
        public ushort Port;
        /// <summary>
        /// 保留字节
        /// </summary>
        [MarshalAs( UnmanagedType.ByValArray ,SizeConst = 62 )]
        public byte[ ] Reserved;
    }
    // Stray semicolon after the type; it has no effect.
    ;
}
