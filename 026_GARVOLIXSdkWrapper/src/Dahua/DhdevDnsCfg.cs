using System.Runtime.InteropServices;

namespace GARVOLIX.SdkWrapper.Dahua
{
    /// <summary>
    /// DNS配置
    /// </summary>
    public struct DhdevDnsCfg
    {
        /// <summary>
        /// 首选DNS
        /// </summary>
        [MarshalAs( UnmanagedType.ByValTStr, SizeConst = 16 )]
        public string PrimaryIp;
        /// <summary>
        /// 备用DNS
        /// </summary>
        [MarshalAs( UnmanagedType.ByValTStr, SizeConst = 16 )]
        public string SecondaryIp;
        /// <summary>
        /// 保留
        /// </summary>
        [MarshalAs( UnmanagedType.ByValTStr, SizeConst = 256 )]
        public string reserved;
    }
}
