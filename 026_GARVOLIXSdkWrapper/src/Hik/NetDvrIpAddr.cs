/*
 * IP address record with an inline 16-character IPv4 string and a 128-byte IPv6 buffer.
 */
using System.Runtime.InteropServices;

namespace GARVOLIX.SdkWrapper.Hik
{
    /// <summary>
    ///0.0.0.0表示无效 
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct NetDvrIpAddr
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public string IpV4;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
        public byte[] IPv6;
    }
}
