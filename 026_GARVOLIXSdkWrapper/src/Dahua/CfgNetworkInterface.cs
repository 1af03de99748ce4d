using System.Runtime.InteropServices;

namespace GARVOLIX.SdkWrapper.Dahua
{
    //网卡信息
    //!< \brief structure for single nic info
    public struct CfgNetworkInterface
    {
        //名称
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string Name;								
        //IP
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string IP;
        /// <summary>
        /// 子网掩码
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string SubnetMask;
        /// <summary>
        /// 网关
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string DefGateway;
        /// <summary>
        /// DHCP使能开关
        /// </summary>
        public int DhcpEnable;							
        /// <summary>
        ///  DNS是否自动获取
        /// </summary>
        public int DnsAutoGet;                         
        /// <summary>
        /// 优选DNS
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string DnsServer1;
        /// <summary>
        /// 备用DNS
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string DnsServer2;							
        /// <summary>
        ///  最大传输单元
        /// </summary>
        public int MTU;								
    };
}
