/*
 * NTP time-sync settings: remote server, refresh period and time zone.
 */
using System;
using System.Runtime.InteropServices;

namespace GARVOLIX.SdkWrapper.XM
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct SdkNetNtpConfig
    {
        /// <summary>
        /// Without MarshalAs, bool marshals as a 4-byte value.
        /// </summary>
        public bool Enable;                          // 开启同步
        public SdkRemoteServerConfig Server;           // 服务器配置
        public int UpdatePeriod;                     // 更新周期[0,30]
        public SdkTimeZone TimeZone;                 // 时区
    }
}
