using System.Runtime.InteropServices;

namespace GARVOLIX.SdkWrapper.Hik
{
    /// <summary>
    /// 域名方式连接流服务器和设备的参数
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct NetDvrDdnsStreamCfg
    {
        /// <summary>
        /// 是否使能：0-不使能，1-使能
        /// </summary>
        public byte byEnable;

        /// <summary>
        /// 保留
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public byte[] byRes1;

        /// <summary>
        /// 流服务器IP地址
        /// </summary>
        public NetDvrIpAddr struStreamServer;

        /// <summary>
        /// 流服务器端口，主码流端口
        /// </summary>
        public ushort wStreamServerPort;

        /// <summary>
        /// 流服务器传输方式：1：UDP方式；2：TCP方式
        /// </summary>
        public byte byStreamServerTransmitType;

        /// <summary>
        /// 保留
        /// </summary>
        public byte byRes2;

        /// <summary>
        /// ip服务器IP地址
        /// </summary>
        public NetDvrIpAddr struIPServer;

        /// <summary>
        /// ip服务器端口
        /// </summary>
        public ushort wIPServerPort;

        /// <summary>
        /// 保留数据，置为0&#xD;
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public byte[] byRes3;

        /// <summary>
        /// DVR名字&#xD;
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] sDVRName;

        /// <summary>
        /// DVR名字长度&#xD;
        /// </summary>
        public ushort wDVRNameLen;

        /// <summary>
        /// DVR序列号字符&#xD;
        /// </summary>
        public ushort wDVRSerialLen;

        /// <summary>
        /// 序列号&#xD;
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 48)]
        public byte[] sDVRSerialNumber;

        /// <summary>
        /// 用户名&#xD;
        ///把元素个数配置成NAME_LEN, 增加控制台域名写入表格的长度
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] sUserName;

        /// <summary>
        /// 密码&#xD;
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] sPassWord;

        /// <summary>
        /// 设备端口号&#xD;
        /// </summary>
        public ushort wDVRPort;

        /// <summary>
        /// 保留数据，置为0&#xD;
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public byte[] byRes4;

        /// <summary>
        /// 通道号&#xD;
        /// </summary>
        public byte byChannel;

        /// <summary>
        /// 传输协议类型，0-TCP,1-UDP&#xD;
        /// </summary>
        public byte byTransProtocol;

        /// <summary>
        /// 传输码流模式，0-主码流，1-子码流&#xD;
        /// </summary>
        public byte byTransMode;

        /// <summary>
        /// 工厂标识&#xD;
        /// </summary>
        public byte byFactoryType;
    }
}
