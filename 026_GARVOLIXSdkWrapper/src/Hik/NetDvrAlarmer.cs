using System.Runtime.InteropServices;

namespace GARVOLIX.SdkWrapper.Hik
{
    /// <summary>
    /// 报警设备信息 (NET_DVR_ALARMER), handed by ref to the alarm message callback. Each
    /// by...Valid flag tells whether the matching field holds a value.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct NetDvrAlarmer
    {
        public byte byUserIDValid;
        public byte bySerialValid;
        public byte byVersionValid;
        public byte byDeviceNameValid;
        public byte byMacAddrValid;
        public byte byLinkPortValid;
        public byte byDeviceIPValid;
        public byte bySocketIPValid;
        /// <summary>
        /// The login id the alarm belongs to.
        /// </summary>
        public int lUserID;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 48)]
        public byte[] sSerialNumber;
        public uint dwDeviceVersion;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string sDeviceName;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] byMacAddr;
        public ushort wLinkPort;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string sDeviceIP;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string sSocketIP;
        public byte byIpProtocol;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 11)]
        public byte[] byRes2;
    }
}
