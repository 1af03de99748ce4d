using System.Runtime.InteropServices;

namespace GARVOLIX.SdkWrapper.Hik
{
    /// <summary>
    /// IP接入配置 (NET_DVR_IPPARACFG_V40), read with NET_DVR_GET_IPPARACFG_V40: which analog
    /// channels are enabled and which IP devices feed the digital channels.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct NetDvrIpParaCfgV40
    {
        public uint Size;

        public uint GroupNum;

        /// <summary>
        /// 模拟通道个数
        /// </summary>
        public uint AChanNum;

        /// <summary>
        /// 数字通道个数
        /// </summary>
        public uint DChanNum;

        /// <summary>
        /// 起始数字通道
        /// </summary>
        public uint StartDChan;

        /// <summary>
        /// 模拟通道是否启用，下标为通道号
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public byte[] AnalogChanEnable;

        /// <summary>
        /// IP设备，下标为数字通道号
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public NetDvrIpDevInfoV31[] IPDevInfo;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public NetDvrStreamMode[] StreamMode;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
        public byte[] Res2;
    }
}
