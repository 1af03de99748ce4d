using System.Runtime.InteropServices;

namespace GARVOLIX.SdkWrapper.Dahua
{
    /// <summary>
    /// 网络配置
    /// </summary>
    public struct DhdevNetCfg
    {
        //结构大小
        public uint Size;
        //设备主机名
        [MarshalAs( UnmanagedType.ByValTStr, SizeConst = 16 )]
        public string sDevName;
        //TCP最大连接数
        public ushort TcpMaxConnectNum;
        //TCP端口
        public ushort TcpPort;
        //UDP端口
        public ushort UdpPort;
        //HTTP端口
        public ushort HttpPort;
        //HTTPS端口
        public ushort HttpsPort;
        //SSL端口
        public ushort SslPort;
        //以太网口
        [MarshalAs( UnmanagedType.ByValArray, SizeConst = 2 )]
        public DhEthernet[ ] EtherNet;
        //报警服务器
        public DhRemoteHost AlarmHost;
        //日志服务器
        public DhRemoteHost LogHost;
        //SMTP服务器
        public DhRemoteHost SmtpHost;
        //多播组
        public DhRemoteHost MultiCast;
        //NFS服务器
        public DhRemoteHost Nfs;
        //PPPoE服务器
        public DhRemoteHost Pppoe;
        //PPPoE注册返回的IP
        [MarshalAs( UnmanagedType.ByValTStr, SizeConst = 16 )]
        public string PppoeIP;
        //DDNS服务器
        public DhRemoteHost Ddns;
        //DDNS主机名
        [MarshalAs( UnmanagedType.ByValTStr, SizeConst = 64 )]
        public string DdnsHostName;
        //DNS服务器
        public DhRemoteHost Dns;
        //邮件配置
        public DhMailCfg Mail;
    }
}
