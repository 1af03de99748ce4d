namespace GARVOLIX.SdkWrapper.Dahua
{
    /// <summary>
    /// 全局配置命令
    /// </summary>
    public enum DevConfigCommand : uint
    {
        //配置设备描述 
        DhDevDevicecfg = 1,
        //配置网络信息
        //结构体：DhdevNetCfg
        DhDevNetCfg,
        //配置通道名称 
        DhDevChannelcfg,
        //配置预览参数 
        DhDevPreviewcfg,
        //配置录象参数

        //结构体：DhdevRecordCfg
        DhDevRecordcfg,
        //配置串口属性 
        DhDevCommcfg,
        //配置报警参数
        DhDevAlarmcfg,
        //系统时间
        DhDevTimecfg,
        //配置对话属性
        DhDevTalkcfg,
        //配置自动维护
        //结构体：DhdevAutomtCfg
        DhDevAutomtcfg,
        //配置视频屏幕
        DhDevVedioMartix,
        //配置多DDNS属性
        DhDevMultiDdns,
        //配置抓图参数
        DhDevSnapCfg,
        //配置WEB URL
        DhDevWebUrlCfg,
        //配置FTP协议
        DhDevFtpProtoCfg,
        //配置Intervideo 
        DhDevIntervideoCfg,
        //配置下载发送码流优先  struct DhdevDownloadStrategy
        DhDevDownloadStrategy = 19,
        //配置水印 struct DhdevWatermarkCfg
        DhDevWatermarkCfg,
        //配置DNS struct DhdevDnsCfg
        DhDevDnsCfg = 28,
        //配置Ntp
        DhDevNtpCfg = 29,
        //配置DST
        DhDevDstCfg = 33,
        //配置机器信息 struct DhdevMachineCfg
        DhDevMachineCfg = 74,
        //配置Rtsp
        DhDevRtspCfg	= 76,

        // Names the callers in other parts use for the members above.
        SystemInfo = DhDevDevicecfg,
        NetCfg = DhDevNetCfg,
        ChannelCfg = DhDevChannelcfg,
        SourceColor = DhDevChannelcfg,
        RecordCfg = DhDevRecordcfg,
        TimeCfg = DhDevTimecfg,
        AutoMaintainCfg = DhDevAutomtcfg,
        NtpCfg = DhDevNtpCfg
    }
}
