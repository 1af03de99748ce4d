/*
 * Address and login of a remote server, embedded by the NTP and RTSP configs.
 */
using System.Runtime.InteropServices;

namespace GARVOLIX.SdkWrapper.XM
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct SdkRemoteServerConfig
    {
        /// <summary>
        /// With CharSet.Ansi each char marshals as one byte, so this field takes 64 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public char[] ServerName;   // 服务器名
        public ConfigIpAddress ip; // IP 地址 
        public int Port;       // 端口号
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public char[] UserName;     // 用户名
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public char[] Password;     // 密码
        /// <summary>
        /// Single byte, unlike the 4-byte Port before it.
        /// </summary>
        public byte Anonymity; // 匿名标志. 0:不匿名 1:匿名   
    }
}
