namespace GARVOLIX.SdkWrapper.Hik
{
    /// <summary>
    /// Values come in Get/Set pairs where Set is Get plus one; the matching structure must be
    /// passed as the input or output buffer.
    /// </summary>
    public enum DvrConfigCommands : uint
    {
        /// <summary>
        /// 获取时间参数,输出LPNET_DVR_TIME
        /// </summary>
        GetTimeCfg = 118,

        /// <summary>
        /// 设置时间参数,输入LPNET_DVR_TIME
        /// </summary>
        SetTimeCfg = 119,

        /// <summary>
        /// 128 reads the time zone and daylight-saving settings; 129 writes them.
        /// </summary>
        GetZoneAndDstCfg = 128,

        SetZoneAndDstCfg = 129,

        /// <summary>
        /// 224 reads the NTP settings; 225 writes them.
        /// </summary>
        GetNtpCfg = 224,

        SetNtpCfg = 225,

        /// <summary>
        /// 获取网络配置,支持多网卡,输出NET_DVR_NETCFG_V30
        /// </summary>
        GetNetCfgV30 = 1000,

        /// <summary>
        /// 设置网络配置,支持多网卡,输入NET_DVR_NETCFG_V30
        /// </summary>
        SetNetCfgV30 = 1001,

        /// <summary>
        /// 1002 has no matching Set value in this enum.
        /// </summary>
        GetPicCfg = 1002,

        /// <summary>
        /// 获取用户参数,输出NET_DVR_USER_V30
        /// </summary>
        GetUserCfgV30 = 1006,

        /// <summary>
        /// 设置用户参数,输入NET_DVR_USER_V30
        /// </summary>
        SetUserCfgV30 = 1007,

        /// <summary>
        /// 获取硬盘录像计划 ,输出NET_DVR_RECORD_V30
        /// </summary>
        GetRecordcfgV40 = 1008,

        /// <summary>
        /// 设置硬盘录像计划,输入NET_DVR_RECORD_V30
        /// </summary>
        SetRecordcfgV40 = 1009,

        /// <summary>
        /// 获取压缩参数配置,输出NET_DVR_COMPRESSIONCFG_V30
        /// </summary>
        GetCompressCfgV30 = 1040,

        /// <summary>
        /// 设置压缩参数配置,输入NET_DVR_COMPRESSIONCFG_V30
        /// </summary>
        SetCompressCfgV30 = 1041,

        /// <summary>
        /// net获取IP接入配置参数,输出NET_DVR_IPPARACFG_V40
        /// </summary>
        GetIpParaCfgV40 = 1062,

        /// <summary>
        /// 获取设备参数,输出NET_DVR_DEVICECFG_V40
        /// </summary>
        GetDeviceCfgV40 = 1100,

        /// <summary>
        /// 设置设备参数,输入NET_DVR_DEVICECFG_V40
        /// </summary>
        SetDeviceCfgV40 = 1101,

        /// <summary>
        /// Reads and writes the NetDvrAutoRebootCfg structure; 1711 is the Set value.
        /// </summary>
        GetAutoRebootCfg = 1710,

        SetAutoRebootCfg = 1711,
    }
}
