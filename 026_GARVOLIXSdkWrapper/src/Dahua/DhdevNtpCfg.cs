using System.Runtime.InteropServices;

namespace GARVOLIX.SdkWrapper.Dahua
{
    /// <summary>
    /// NTP配置
    /// </summary>
    public struct DhdevNtpCfg
    {
        /// <summary>
        /// 是否启用
        /// </summary>
        public bool enable;
        /// <summary>
        /// NTP服务器端口
        /// </summary>
        public int hostPort;
        /// <summary>
        /// NTP服务器IP
        /// </summary>
        [MarshalAs( UnmanagedType.ByValTStr, SizeConst = 32 )]
        public string hostIp;
        /// <summary>
        /// 域名
        /// </summary>
        [MarshalAs( UnmanagedType.ByValTStr, SizeConst = 128 )]
        public string domainName;
        /// <summary>
        /// 服务器类型
        /// </summary>
        public NtpType type;
        /// <summary>
        /// 更新周期
        /// </summary>
        public int updateInterval;
        /// <summary>
        /// 时区
        /// </summary>
        public DhTimeZone timeZone;
        /// <summary>
        /// 保留
        /// </summary>
        [MarshalAs( UnmanagedType.ByValTStr, SizeConst = 128 )]
        public string reserved;
    }
}
