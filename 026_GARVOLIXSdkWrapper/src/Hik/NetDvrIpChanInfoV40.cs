using System.Runtime.InteropServices;

namespace GARVOLIX.SdkWrapper.Hik
{
    /// <summary>
    /// 综合平台接入方式获取域名前端设备
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct NetDvrIpChanInfoV40
    {
        /// <summary>
        /// 是否连接：0-不连接，1-连接&#xD;
        /// </summary>
        public byte Enable;

        /// <summary>
        /// 保留&#xD;
        /// </summary>
        public byte Res1;

        /// <summary>
        /// ip通道的索引&#xD;
        /// </summary>
        public ushort IpId;

        /// <summary>
        /// 主机通道号&#xD;
        /// </summary>
        public uint Channel;

        /// <summary>
        /// 传输协议类型：0-TCP,1-UDP&#xD;
        /// </summary>
        public byte TransProtocol;

        /// <summary>
        /// 传输码流模式：0-主码流，1-子码流&#xD;
        /// </summary>
        public byte TransMode;

        /// <summary>
        /// 工厂标识&#xD;
        /// </summary>
        public byte FactoryType;

        /// <summary>
        /// 保留&#xD;
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 241)]
        public byte[] Res;
    }
}
