using System.Runtime.InteropServices;

namespace GARVOLIX.SdkWrapper.Hik.Sadp
{
    /// <summary>
    /// 设备信息 (SADP_DEVICE_INFO) reported for each device the SADP search finds. A class, so the
    /// search callback receives it through the pointer the native side passes. Only the leading
    /// part of the native structure, up to the description, is declared; its order and sizes are
    /// the native layout.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public class SadpDeviceInfo
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 12)]
        public string Series;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 48)]
        public string SerialNo;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public string Mac;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public string Ipv4Address;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public string Ipv4SubnetMask;
        public uint DeviceType;
        public uint Port;
        public uint NumberOfEncoders;
        public uint NumberOfHardDisk;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 48)]
        public string DeviceSoftwareVersion;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 48)]
        public string DspVersion;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 48)]
        public string BootTime;
        public int Result;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 24)]
        public string DevDesc;
    }
}
