/*
 * Sequential struct that mirrors the SDK's device-channel record for P/Invoke. Fields go in
 * declaration order, and each ByValArray is copied inline as exactly SizeConst bytes.
 */
using System.Runtime.InteropServices;

namespace GARVOLIX.SdkWrapper.Hik
{
    /// <summary>
    /// 设备通道信息 (NET_DVR_DEV_CHAN_INFO), part of NetDvrPuStreamCfg.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct NetDvrDevChanInfo
    {
        public NetDvrIpAddr IP;

        public ushort DVRPort;

        public byte Channel;

        public byte TransProtocol;

        public byte TransMode;

        public byte FactoryType;

        public byte DeviceType;

        public byte DispChan;

        public byte SubDispChan;

        public byte Resolution;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public byte[] Res;

        /// <summary>
        /// Domain, UserName and Password carry text as raw bytes, so the caller picks the encoding.
        /// An array shorter than its SizeConst makes marshalling throw.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public byte[] Domain;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] UserName;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] Password;
    }
}
