using System;
using System.Runtime.InteropServices;
namespace GARVOLIX.SdkWrapper.Sunell
{
    /// <summary>
    /// 帧类型
    /// </summary>
    public enum FrameTypes
    {
        /// <summary>
        /// 未知帧
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// I帧
        /// </summary>
        FrameI = 1,
        /// <summary>
        /// P帧
        /// </summary>
        FrameP = 2,
    }
    /// <summary>
    /// 主机网络参数
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct HostNetworkParam
    {
        /// <summary>
        /// 设备id
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
        public string DeviceId;
        /// <summary>
        /// 网卡ID(保留，默认传0)
        /// </summary>
        public int NetId;
        /// <summary>
        /// 0：关闭自动获取 IP 功能 1：开启自动获取 IP 功能
        /// </summary>
        public byte AutoGetIpFlag;
        /// <summary>
        /// 发送端自动获取得到的
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 49)]
        public string LocalIp;
        /// <summary>
        /// 发送端自动获取得到的
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 49)]
        public string LocalSubnetMask;
        /// <summary>
        /// 发送端自动获取得到的
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 49)]
        public string Gateway;
        /// <summary>
        /// 0：关闭自动获取 DNS 功能 1：开启自动获取 DNS 功能
        /// </summary>
        public byte AutoGetDNSFlag;
        /// <summary>
        /// (缺省值为 8.8.8.8会在自动获取IP地址失败后使用)发送端自动获取得到的
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 49)]
        public string PrimaryDNSIp;
        /// <summary>
        /// (缺省值为 4.4.4.4会在自动获取IP地址失败后使用)发送端自动获取得到的
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 49)]
        public string SpareDNSIp;
        /// <summary>
        /// 控制协议服务器端口(8500)
        /// </summary>
        public UInt16 ControlPort;
        /// <summary>
        /// 发送消息到UMS的端口(8501)
        /// </summary>
        public UInt16 RegisterPort;
        /// <summary>
        /// Web端口(80)
        /// </summary>
        public UInt16 HttpPort;
        /// <summary>
        /// 1：表示IPV4；2：表示IPV6 3：表示双栈
        /// </summary>
        public Int32 IPProtoVer;
        /// <summary>
        /// 0--有线网卡 1--无线网卡
        /// </summary>
        public Int32 AdapterType;
    }
    /// <summary>
    /// 主机信息
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct InetAddr
    {
        /// <summary>
        /// 主机IP地址
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 49)]
        public string hostIP;
        /// <summary>
        /// 主机服务端口
        /// </summary>
        public UInt16 port;
        /// <summary>
        /// SDK支持的IP协议类型，当前版本仅支持IPv4协议，IPv6协议暂不支持
        /// </summary>
        public IpProtoVersions ipProtoVer;
    }
    /// <summary>
    /// EnumIpProtoVersions
    /// </summary>
    public enum IpProtoVersions
    {
        /// <summary>
        /// 1：表示IPV4
        /// </summary>
        Ipv4 = 1,
        /// <summary>
        /// 2：表示IPV6
        /// </summary>
        Ipv6 = 2,

        // Names the callers in other parts use for the members above.
        AF_INET = Ipv4,
        ipv4 = Ipv4
    }

    /// <summary>
    /// 月份
    /// </summary>
    public enum Month
    {
        /// <summary>
        /// 一月
        /// </summary>
        January = 1,
        /// <summary>
        /// 二月
        /// </summary>
        February,
        /// <summary>
        /// 三月
        /// </summary>
        March,
        /// <summary>
        /// 四月
        /// </summary>
        April,
        /// <summary>
        /// 五月
        /// </summary>
        May,
        /// <summary>
        /// 六月
        /// </summary>
        June,
        /// <summary>
        /// 七月
        /// </summary>
        July,
        /// <summary>
        /// 八月
        /// </summary>
        August,
        /// <summary>
        /// 九月
        /// </summary>
        September,
        /// <summary>
        /// 十月
        /// </summary>
        Octeber,
        /// <summary>
        /// 十一月
        /// </summary>
        November,
        /// <summary>
        /// 十二月
        /// </summary>
        December,
    }

    /// <summary>
    /// NTP服务器参数
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct NtpParam
    {
        /// <summary>
        /// NTP服务开启标志1：时间自动与NTP服务器同步
        /// </summary>
        public byte ntpEnableFlag;
        /// <summary>
        /// 服务器IP地址，最大长度49字节，支持IPv4格式，支持域名，如max.pool.ntp.org
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 49)]
        public char[] ntpIp;
        /// <summary>
        /// 服务器端口
        /// </summary>
        public UInt16 ntpPort;
        /// <summary>
        /// 与NTP服务器的时间同步间隔时间，以秒为单位，最小1小时(3600秒)
        /// </summary>
        public Int32 runTime;
        /// <summary>
        ///  SDK支持的IP协议类型，当前版本仅支持IPv4协议，IPv6协议暂不支持
        /// </summary>
        public IpProtoVersions ipProtoVer;
    }
    /// <summary>
    /// 流格式
    /// </summary>
    public enum StreamFormats
    {
        /// <summary>
        /// ES流 【bin格式】
        /// </summary>
        EsStream = 1,
        /// <summary>
        /// TS流编码类型 【.tts格式】
        /// </summary>
        TsStream = 2,
        /// <summary>
        /// 加密流编码类型(普通仿射流)
        /// </summary>
        EsEncryptStream1 = 3,
        /// <summary>
        /// PS流编码类型 BKND【.mps格式】
        /// </summary>
        PsStream = 4,
    }
    /// <summary>
    /// 流类型：视频流，音频流
    /// </summary>
    public enum StreamTypes
    {
        /// <summary>
        /// 0--视频流
        /// </summary>
        Video = 0,
        /// <summary>
        /// 1--音频流
        /// </summary>
        Audio = 1,
    }
    /// <summary>
    /// 网络报警主类型
    /// </summary>
    public enum SunellAlarmMajorType
    {
        /// <summary>
        /// 报警--报警辅类型为 DeviceAlarmMinorType
        /// </summary>
        SecurityAlarm = 1,
        /// <summary>
        /// 硬盘异常--报警辅类型为 DiskAlarmMinorType
        /// </summary>
        DiskAlarm = 4,
        /// <summary>
        /// 录像异常--报警辅类型为 RecordAlarmMinorType
        /// </summary>
        RecordAlarm = 5,

        // Names the callers in other parts use for the members above.
        DEV_ALARM_SCECURITY = SecurityAlarm
    }
    /// <summary>
    /// 硬盘报警辅类型
    /// </summary>
    public enum SunellDiskAlarmMinorType
    {
        /// <summary>
        /// 硬盘已经处于可用状态
        /// </summary>
        DiskOk = 1,
        /// <summary>
        /// 硬盘错误
        /// </summary>
        DiskError = 2,
        /// <summary>
        /// 硬盘断开连接
        /// </summary>
        ConnectFailed = 3,
        /// <summary>
        /// 硬盘满
        /// </summary>
        DiskFull = 4,
        /// <summary>
        /// 硬盘未插入
        /// </summary>
        NotExistent = 5,
        /// <summary>
        /// 硬盘储存阈值
        /// </summary>
        ThresholdAlarm = 6,
        /// <summary>
        /// 硬盘未格式化
        /// </summary>
        NotFormat = 7,
        /// <summary>
        /// 远程没有空间报警
        /// </summary>
        DeviceNospace = 8,
    }
    /// <summary>
    /// 编码类型
    /// </summary>
    public enum SunellEncoderType
    {
        /// <summary>
        /// Video codecs take 0–5 and audio codecs start at 101, so one field can carry either kind
        /// and the range tells them apart.
        /// </summary>
        Mpeg4 = 0,
        H264 = 1,
        MJpeg = 2,
        Svc = 3,
        H264Main = 4,
        H264High = 5,

        /// <summary>
        /// Audio codecs begin at 101. A value below 101 (other than 255) is a video codec.
        /// </summary>
        G7231 = 101,
        G711Alaw = 102,
        G711Ulaw = 103,
        G722 = 104,
        G726 = 105,
        G729 = 106,
        Amr = 107,
        RawPcm = 108,

        /// <summary>
        /// 255 still fits in a single byte, so it can come back from a byte-sized field as well as
        /// an int.
        /// </summary>
        Unknown = 255,

        // Names the callers in other parts use for the members above.
        EmCbrpMpeg4 = Mpeg4,
        EmHhmH264 = H264,
        Mjpeg = MJpeg,
        H264base = H264,
        H264released = H264Main,
        H264high = H264High,
        G711a = G711Alaw,
        G721 = G726
    }
    /// <summary>
    /// 录像报警辅类型
    /// </summary>
    public enum SunellRecordAlarmMinorType
    {
        /// <summary>
        /// 连接成功
        /// </summary>
        DeviceConnectSuccess = 1,
        /// <summary>
        /// 登录设备错误
        /// </summary>
        DeviceConnectLoginError = 2,
        /// <summary>
        /// 登录设备没有权限
        /// </summary>
        DeviceConnectNoPrivilege = 3,
        /// <summary>
        /// 服务器连接达限制数
        /// </summary>
        DeviceConnectMaxConnection = 4,
        /// <summary>
        /// 音视频数据传输速度达到上限
        /// </summary>
        AvDataMaxSpeed = 5,
        /// <summary>
        /// 多用户同时向同一个设备登录
        /// </summary>
        LoginUserRepeated = 6,
        /// <summary>
        /// 不支持该特性
        /// </summary>
        NotSupportVideo = 7,
        /// <summary>
        /// 服务器写文件出错
        /// </summary>
        StorageFailed = 9,
        /// <summary>
        /// 创建媒体服务用户连接时被拒绝
        /// </summary>
        CreateVideoSessionFailed=8
    }
    /// <summary>
    /// 安全报警辅类型
    /// </summary>
    public enum SunellSecurityAlarmMinorType
    {
        /// <summary>
        /// This is a minor code for the security alarm major type (SecurityAlarm = 1). The codes
        /// start at 1, so 0 matches no member.
        /// </summary>
        AlarmIo = 1,
        /// <summary>
        /// 移动侦测报警
        /// </summary>
        Motiondetect = 2,
        /// <summary>
        /// Codes 3 and 4 continue the same numbering. A new code must not reuse 1–4, or alarms
        /// would be routed to the wrong member.
        /// </summary>
        CameraMask = 3,
        /// <summary>
        /// This is the highest security minor code defined here. An incoming value above 4 falls
        /// outside the enum and must be handled as unknown.
        /// </summary>
        TypeVideoLost = 4,

        // Names the callers in other parts use for the members above.
        DEV_ALARM_SENSOR = AlarmIo,
        DEV_ALARM_SVIDEO_ABERRANT = Motiondetect
    }
    /// <summary>
    /// 发送端视频流格式
    /// </summary>
    public enum SunellStreamFormat
    {
        /// <summary>
        /// ES流 【bin格式】
        /// </summary>
        EsStream = 1,
        /// <summary>
        /// TS流编码类型 【.tts格式】
        /// </summary>
        TsStream = 2,
        /// <summary>
        /// 加密流编码类型(普通仿射流)
        /// </summary>
        EsEncryptStream1 = 3,
        /// <summary>
        /// PS流编码类型 BKND【.mps格式】
        /// </summary>
        PsStream = 4,

        // Names the callers in other parts use for the members above.
        RawOrH264Hsp = EsStream
    }
    /// <summary>
    /// 设备时区参数
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct TimeZoneParam
    {
        /// <summary>
        /// 时区（时区偏移量=距GMT时区偏移量*10）
        /// </summary>
        public TimeZoneType TimeZone;
        /// <summary>
        /// 是否打开夏时制功能(1:打开 0:不打开)
        /// </summary>
        public byte dstOpenFlag;
        /// <summary>
        /// 时间偏移量
        /// </summary>
        public Int32 dstOffset;
        /// <summary>
        /// 起始月
        /// </summary>
        public Month beginMonth;
        /// <summary>
        /// 起始第几周
        /// </summary>
        public WeekNo beginWeekly;
        /// <summary>
        /// 起始星期几
        /// </summary>
        public WeekDay beginWeekDays;
        /// <summary>
        /// 开始时间
        /// </summary>
        public UInt32 beginTime;
        /// <summary>
        /// 结束月
        /// </summary>
        public Month endMonth;
        /// <summary>
        /// 结束第几周
        /// </summary>
        public WeekNo endWeekly;
        /// <summary>
        /// 结束星期几
        /// </summary>
        public WeekDay endWeekDays;
        /// <summary>
        /// 结束时间
        /// </summary>
        public UInt32 endTime;
    }
    /// <summary>
    /// 时区类型
    /// </summary>
    public enum TimeZoneType
    {
        /// <summary>
        /// (GMT -12:00)埃尼威托克环
        /// </summary>
        TimeZone0 = 85,
        /// <summary>
        /// (GMT -11:00)中途岛
        /// </summary>
        TimeZone1 = 95,
        /// <summary>
        /// (GMT -10:00)夏威夷
        /// </summary>
        TimeZone2 = 115,
        /// <summary>
        /// (GMT -09:30)马克萨斯群岛
        /// </summary>
        TimeZone3 = 150,
        /// <summary>
        /// (GMT -09:00)阿拉斯加
        /// </summary>
        TimeZone4 = 160,
        /// <summary>
        /// (GMT -08:00)太平洋时间（美国和加拿大）
        /// </summary>
        TimeZone5 = 165,
        /// <summary>
        /// (GMT -07:00)亚利桑那
        /// </summary>
        TimeZone6 = 175,
        /// <summary>
        /// (GMT -06:00)萨斯喀彻温
        /// </summary>
        TimeZone7 = 185,
        /// <summary>
        /// (GMT -05:00)东部时间（美国和加拿大）
        /// </summary>
        TimeZone8 = 190,
        /// <summary>
        /// (GMT -04:30)加拉加斯
        /// </summary>
        TimeZone9 = 193,
        /// <summary>
        /// (GMT -04:00)大西洋时间（加拿大）
        /// </summary>
        TimeZone10 = 195,
        /// <summary>
        /// (GMT -03:30)纽芬兰
        /// </summary>
        TimeZone11 = 203,
        /// <summary>
        /// (GMT -03:00)东格陵兰
        /// </summary>
        TimeZone12 = 205,
        /// <summary>
        /// (GMT -02:00)中大西洋
        /// </summary>
        TimeZone13 = 210,
        /// <summary>
        /// (GMT -01:00)亚速尔
        /// </summary>
        TimeZone14 = 227,
        /// <summary>
        /// (GMT +00:00) 世界协调时间
        /// </summary>
        TimeZone15 = 245,
        /// <summary>
        /// (GMT +01:00)西欧
        /// </summary>
        TimeZone16 = 255,
        /// <summary>
        /// (GMT +02:00)开罗
        /// </summary>
        TimeZone17 = 270,
        /// <summary>
        /// (GMT +03:00)俄罗斯联邦
        /// </summary>
        TimeZone18 = 290,
        /// <summary>
        /// (GMT +03:30)德黑兰
        /// </summary>
        TimeZone19 = 300,
        /// <summary>
        /// (GMT -11:00)萨摩亚（美属）
        /// </summary>
        TimeZone20 = 80,
        /// <summary>
        /// (GMT -10:30)库克群岛
        /// </summary>
        TimeZone21 = 75,
        /// <summary>
        /// (GMT -09:30)马克萨斯群岛
        /// </summary>
        TimeZone22 = 65,
        /// <summary>
        /// (GMT -09:00)阿拉斯加
        /// </summary>
        TimeZone23 = 60,
        /// <summary>
        /// (GMT -08:00)太平洋时间（美国和加拿大）
        /// </summary>
        TimeZone24 = 50,
        /// <summary>
        /// (GMT -07:00)亚利桑那
        /// </summary>
        TimeZone25 = 35,
        /// <summary>
        /// (GMT -06:00)萨斯喀彻温
        /// </summary>
        TimeZone26 = 20,
        /// <summary>
        /// (GMT -05:00)东部时间（美国和加拿大）
        /// </summary>
        TimeZone27 = 10,
        /// <summary>
        /// (GMT -04:00)大西洋时间（加拿大）
        /// </summary>
        TimeZone28 = 4,
        /// <summary>
        /// (GMT -03:30)纽芬兰
        /// </summary>
        TimeZone29 = 3,
        /// <summary>
        /// (GMT -03:00)巴西利亚
        /// </summary>
        TimeZone30 = 2,
        /// <summary>
        /// (GMT -02:00)中大西洋
        /// </summary>
        TimeZone31 = 1,
        /// <summary>
        /// (GMT -01:00)亚速尔群岛
        /// </summary>
        TimeZone32 = 0,

        // Names the callers in other parts use for the members above, by the zone each member
        // stands for. The codes rise eastward from GMT-12:00 (85) to GMT+03:30 (300), as documented;
        // TimeZone32 to TimeZone20 (codes 0 to 80, below GMT-12:00) are the eastern zones +04:00 to
        // +11:00, though their comments repeat western ones. The list has no +12:00 and +13:00, and
        // the callers have no name for -09:30 and -04:30: UTC_12 and UTC_13 take those two members,
        // so that every name stays a key of its own.
        UTC_0 = TimeZone15,
        UTC_1 = TimeZone16,
        UTC_2 = TimeZone17,
        UTC_3 = TimeZone18,
        UTC_3_30 = TimeZone19,
        UTC_4 = TimeZone32,
        UTC_4_30 = TimeZone31,
        UTC_5 = TimeZone30,
        UTC_5_30 = TimeZone29,
        UTC_5_45 = TimeZone28,
        UTC_6 = TimeZone27,
        UTC_6_30 = TimeZone26,
        UTC_7 = TimeZone25,
        UTC_8 = TimeZone24,
        UTC_9 = TimeZone23,
        UTC_9_30 = TimeZone22,
        UTC_10 = TimeZone21,
        UTC_11 = TimeZone20,
        UTC_12 = TimeZone3,
        UTC_13 = TimeZone9,
        UTC_N1 = TimeZone14,
        UTC_N2 = TimeZone13,
        UTC_N3 = TimeZone12,
        UTC_N3_30 = TimeZone11,
        UTC_N4 = TimeZone10,
        UTC_N5 = TimeZone8,
        UTC_N6 = TimeZone7,
        UTC_N7 = TimeZone6,
        UTC_N8 = TimeZone5,
        UTC_N9 = TimeZone4,
        UTC_N10 = TimeZone2,
        UTC_N11 = TimeZone1,
        UTC_N12 = TimeZone0
    }
    /// <summary>
    /// 传输协议
    /// </summary>
    public enum TransferProtocol
    {
        /// <summary>
        /// UDP协议
        /// </summary>
        Udp = 1,
        /// <summary>
        /// TCP协议
        /// </summary>
        Tcp = 2,
        /// <summary>
        /// RTP协议
        /// </summary>
        Rtp = 4,
    }
    /// <summary>
    /// 星期
    /// </summary>
    public enum WeekDay
    {
        /// <summary>
        /// 星期一
        /// </summary>
        Monday = 1,
        /// <summary>
        /// 星期二
        /// </summary>
        Tuesday,
        /// <summary>
        /// 星期三
        /// </summary>
        Wednesday,
        /// <summary>
        /// 星期四
        /// </summary>
        Thirsday,
        /// <summary>
        /// 星期五
        /// </summary>
        Friday,
        /// <summary>
        /// 星期六
        /// </summary>
        Saturday,
        /// <summary>
        /// 星期日
        /// </summary>
        Sunday = 0,
    }
    /// <summary>
    /// 星期数
    /// </summary>
    public enum WeekNo
    {
        /// <summary>
        /// 第一周
        /// </summary>
        FirstWeek = 1,
        /// <summary>
        /// 第二周
        /// </summary>
        SecondWeek,
        /// <summary>
        /// 第三周
        /// </summary>
        ThirdWeek,
        /// <summary>
        /// 第四周
        /// </summary>
        FourthWeek,
        /// <summary>
        /// 第五周
        /// </summary>
        FifthWeek,
    }
}
