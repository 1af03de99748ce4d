using System.Runtime.InteropServices;

namespace GARVOLIX.SdkWrapper.Dahua
{
    /// <summary>
    /// 通道配置
    /// </summary>
    public struct DhdevChannelCfg
    {
        //结构大小
        public ushort Size;
        //噪声
        public byte Noise;
        //模式
        public byte Mode;
        //通道名称
        [MarshalAs( UnmanagedType.ByValArray, SizeConst = 32 )]
        public byte[ ] ChName;
        //主码流编码选项
        [MarshalAs( UnmanagedType.ByValArray, SizeConst = 3 )]
        public DhVideoencOpt[ ] MainVideoEncOpt;
        //辅码流编码选项
        [MarshalAs( UnmanagedType.ByValArray, SizeConst = 3 )]
        public DhVideoencOpt[ ] AssiVideoEncOpt;
        //图像颜色
        [MarshalAs( UnmanagedType.ByValArray, SizeConst = 2 )]
        public DhColorCfg[ ] ColorCfg;
        //时间叠加
        public DhEncodeWidget TimeOsd;
        //通道叠加
        public DhEncodeWidget ChannelOsd;
        //区域遮盖
        [MarshalAs( UnmanagedType.ByValArray, SizeConst = 1 )]
        public DhEncodeWidget[ ] BlindCover;
        //区域遮盖使能
        public byte BlindEnable;
        //区域遮盖掩码
        public byte BlindMask;
        //音量
        public byte Volume;
        //音量使能
        public byte VolumeEnable;
    }
}
