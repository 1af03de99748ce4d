using System.Runtime.InteropServices;

namespace GARVOLIX.SdkWrapper.Hik
{
    /// <summary>
    /// ip服务器方式连接设备的参数
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct NetDvrIpServerStream
    {
        /// <summary>
        /// 是否使能：0-不使能，1-使能&#xD;
        /// </summary>
        public byte Enable;

        /// <summary>
        /// 保留&#xD;
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public byte[] Res;

        /// <summary>
        /// IP服务器地址&#xD;
        /// </summary>
        public NetDvrIpAddr IPServer;

        /// <summary>
        /// DVR接入端口号&#xD;
        /// </summary>
        public ushort Port;

        /// <summary>
        /// DvrNameLen - DVR名称长度&#xD;
        /// </summary>
        public ushort DvrNameLen;

        /// <summary>
        /// DVR名称&#xD;
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] DVRName;

        /// <summary>
        /// DVR序列号长度&#xD;
        /// </summary>
        public ushort DVRSerialLen;

        /// <summary>
        /// 字节对齐&#xD;
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public ushort[] byRes1;

        /// <summary>
        /// DVR序列号&#xD;
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 48)]
        public byte[] byDVRSerialNumber;

        /// <summary>
        /// DVR用户名&#xD;
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] byUserName;

        /// <summary>
        /// 密码&#xD;
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] byPassWord;

        /// <summary>
        /// 通道号&#xD;
        /// </summary>
        public byte Channel;

        /// <summary>
        /// 保留&#xD;
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 11)]
        public byte[] Res2;
    }
}
