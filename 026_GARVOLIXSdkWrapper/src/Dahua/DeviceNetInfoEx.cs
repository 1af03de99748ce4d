using System.Runtime.InteropServices;

namespace GARVOLIX.SdkWrapper.Dahua
{
    /// <summary>
    /// 设备网络信息 (DEVICE_NET_INFO_EX), as reported by the device search callback and sent back
    /// by CLIENT_ModifyDevice. A class, so the native side receives and hands over a pointer to
    /// it; the field order and sizes are the native layout.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public class DeviceNetInfoEx
    {
        /// <summary>
        /// 4 for IPv4, 6 for IPv6.
        /// </summary>
        public int ipVersion;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string ipAddress;
        public int port;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string submask;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string gateway;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 40)]
        public string mac;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string deviceType;
        public byte manuFactory;
        public byte definition;
        [MarshalAs(UnmanagedType.U1)]
        public bool dhcpEnabled;
        public byte reserved1;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 88)]
        public byte[] verifyData;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 48)]
        public string serialNo;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string devSoftVersion;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string detailType;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string vendor;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string devName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public string userName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public string password;
        public ushort httpPort;
        public ushort videoInputCh;
        public ushort remoteVideoInputCh;
        public ushort videoOutputCh;
        public ushort alarmInputCh;
        public ushort alarmOutputCh;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 244)]
        public byte[] reserved;
    }
}
