using System.Runtime.InteropServices;

namespace GARVOLIX.SdkWrapper.Hik
{
    /// <summary>
    /// 综合平台接入方式连接设备的参数
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct NetDvrHkddnsStream
    {
        /// <summary>
        /// 是否使能：0-不使能，1-使能
        /// </summary>
        public byte Enable;

        /// <summary>
        /// 保留&#xD;
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public byte[] Res;

        /// <summary>
        /// DDNS服务器域名&#xD;
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public byte[] DDNSDomain;

        /// <summary>
        /// DDNS服务器端口&#xD;
        /// </summary>
        public ushort Port;

        /// <summary>
        /// 设备别名长度&#xD;
        /// </summary>
        public ushort AliasLen;

        /// <summary>
        /// 设备别名&#xD;
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] Alias;

        /// <summary>
        /// DVR序列号字符长度&#xD;
        /// </summary>
        public ushort DVRSerialLen;

        /// <summary>
        /// 保留&#xD;
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public byte[] Res1;

        /// <summary>
        /// 序列号&#xD;
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 48)]
        public byte[] DVRSerialNumber;

        /// <summary>
        /// 用户名&#xD;
        /// 把元素个数配置成NAME_LEN, 增加控制台域名写入表格的长度
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] UserName;

        /// <summary>
        /// 密码&#xD;
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] PassWord;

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
