namespace GARVOLIX.SdkWrapper.Dahua
{
    /// <summary>
    /// 设备类型
    /// </summary>
    public enum NetDeviceType:byte
    {
        /// <summary>
        /// 枚举型
        /// </summary>
        NetProductNone= 0,
        /// <summary>
        ///  DVR非实时MACE版 
        /// </summary>
        NetDvrNonrealtimeMace,
        /// <summary>
        /// 非实时版本
        /// </summary>
        NetDvrNonrealtime,
        /// <summary>
        ///  网络视频服务器
        /// </summary> 
        NetNvsMpeg1,
        /// <summary>
        /// DVR系列 
        /// </summary>
        NetDvrMpeg1_2,	
        /// <summary>
        /// DVR系列
        /// </summary>
        NetDvrMpeg1_8,	
        /// <summary>
        /// DVR系列
        /// </summary>
        NetDvrMpeg4_8,								
        /// <summary>
        /// DVR系列
        /// </summary>
        NetDvrMpeg4_16,								
        /// <summary>
        /// DVR系列
        /// </summary>
        NetDvrMpeg4Sx2,	
        /// <summary>
        /// DVR系列
        /// </summary>
        NetDvrMpeg4St2,								
        /// <summary>
        ///DVR系列 
        /// </summary>
        NetDvrMepg4Sh2,	
        /// <summary>
        /// DVR系列
        /// </summary>
        NetDvrMpeg4Gbe,		
        /// <summary>
        /// DVR系列             
        /// </summary>
        NetDvrMpeg4Nvsii,      
        /// <summary>
        /// 标准新版本
        /// </summary>
        NetDvrStdNew				
        /// <summary>
        /// DVR系列
        /// </summary>
        ,NetDvrDdns,
        /// <summary>
        ///  ATM
        /// </summary>
        NetDvrAtm,
        /// <summary>
        /// DVR系列
        /// </summary>
        NetNbSerial,
        /// <summary>
        /// DVR系列
        /// </summary>
        NetLnSerial,
        /// <summary>
        /// 解码器系列
        /// </summary>
        NetBavSerial,
        /// <summary>
        /// 解码器系列
        /// </summary>
        NetSdipSerial,
        /// <summary>
        /// 网络摄像头系列
        /// </summary>
        NetIpcSerial,
        /// <summary>
        ///  NVS系列
        /// </summary>
        NetNvsB,
        /// <summary>
        /// NVS系列
        /// </summary>
        NetNvsC,
        /// <summary>
        /// NVS系列
        /// </summary>
        NetNvsS,
       /// <summary>
        ///  NVS系列
       /// </summary>
        NetNvsE,
       /// <summary> 
        ///  DVR新协议
       /// </summary>
        NetDvrNewProtocol,
       /// <summary>
        ///  NVD系列
       /// </summary>
        NetNvdSerial,
       /// <summary>
        ///  DVR系列 支持网络键盘控制
       /// </summary>
        NetDvrN5,
        /// <summary>
        ///  DVR混合高清系列 支持网络键盘控制
        /// </summary>
        NetDvrMixDvr,
        /// <summary>
        ///  SVR系列
        /// </summary>
        NetSvrSerial,
        /// <summary>
        /// SVR系列
        /// </summary>
        NetSvrBs,
        /// <summary>
        ///  NVR系列
        /// </summary>
        NetNvrSerial,
        /// <summary>
        ///  DVR系列综合了N5和新的配置协议, 支持网络键盘控制
        /// </summary>
        NetDvrN51,
        /// <summary>
        ///  ITSE智能球机系列
        /// </summary>
        NetItseSerial,  
        /// <summary>
        /// ITC系列电子警察产品
        /// </summary>
        NetItcSerial,     
        /// <summary>
        /// 高清硬盘录像机
        /// </summary>
        NetHwsSerial,                           
        /// <summary>
        /// PVR系列
        /// </summary>
        NetPvrSerial,						  
        /// <summary>
        /// 智能分析仪器
        /// </summary>
        NetIvsSerial,
        /// <summary>
        /// 智能分析仪器(二代)
        /// </summary>
        NetIvsB,
        /// <summary>
        /// IVSS,F多并口绑定设备
        /// </summary>
        NetIvsF,
        /// <summary>
        /// IVSS,F多并口绑定设备(包含操作系统)
        /// </summary>
        NetIvsV,		
        /// <summary>
        /// 模拟矩阵
        /// </summary>
        NetMatrixSerial,
        /// <summary>
        /// DVR系列综合了N5和新的配置协议,用户数支持4000 支持网络键盘控制支持云台控制协议 支持报警输入输出
        /// </summary>
        NetDvrN52,  
        /// <summary>
        /// DVR系列
        /// </summary>
        NetDvrN56,        
        /// <summary>
        /// ESS(嵌入式存储服务器)系列设备 
        /// </summary>
        NetEssSerial,
        /// <summary>
        ///  通用接入产品  一代 
        /// </summary>
        NetIvsPc,
        /// <summary>
        ///  通用NVR
        /// </summary>
        NetPcNvr,
        /// <summary>
        /// DSCON
        /// </summary>
        NetDscon,		
        /// <summary>
        /// EVS
        /// </summary>
        NetEvs,
        /// <summary>
        /// 型号为EI/EIVS/MEGA
        /// </summary>
        NetEivs,

        // Names the callers in other parts use for the members above.
        DVR_NONREALTIME_MACE = NetDvrNonrealtimeMace,
        DVR_NONREALTIME = NetDvrNonrealtime,
        NVS_MPEG1 = NetNvsMpeg1,
        DVR_MPEG1_2 = NetDvrMpeg1_2,
        DVR_MPEG1_8 = NetDvrMpeg1_8,
        DVR_MPEG4_8 = NetDvrMpeg4_8,
        DVR_MPEG4_16 = NetDvrMpeg4_16,
        DVR_MPEG4_SX2 = NetDvrMpeg4Sx2,
        DVR_MPEG4_ST2 = NetDvrMpeg4St2,
        DVR_MPEG4_SH2 = NetDvrMepg4Sh2,
        DVR_MPEG4_GBE = NetDvrMpeg4Gbe,
        DVR_MPEG4_NVSII = NetDvrMpeg4Nvsii,
        DVR_STD_NEW = NetDvrStdNew,
        DVR_DDNS = NetDvrDdns,
        DVR_ATM = NetDvrAtm,
        NB_SERIAL = NetNbSerial,
        LN_SERIAL = NetLnSerial,
        SDIPC = NetSdipSerial,
        NVS_B = NetNvsB,
        NVS_C = NetNvsC,
        NVS_S = NetNvsS,
        NVS_E = NetNvsE,
        DVR_NEW_PROTOCOL = NetDvrNewProtocol,
        DVR_N5 = NetDvrN5,
        DVR_N51 = NetDvrN51
    }
}
