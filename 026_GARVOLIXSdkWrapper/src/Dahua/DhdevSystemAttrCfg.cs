using System.Runtime.InteropServices;

namespace GARVOLIX.SdkWrapper.Dahua
{
    /// <summary>
    /// 系统信息 (DHDEV_SYSTEM_ATTR_CFG), read with DevConfigCommand.SystemInfo. Field order and
    /// sizes are the native layout.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct DhdevSystemAttrCfg
    {
        public uint dwSize;
        /// <summary>
        /// 版本信息
        /// </summary>
        public DhVersionInfo Version;
        /// <summary>
        /// DSP能力描述
        /// </summary>
        public DhDspEncodecap DspEncodeCap;
        /// <summary>
        /// 序列号
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 48)]
        public byte[] DevSerialNo;
        /// <summary>
        /// 设备类型
        /// </summary>
        public NetDeviceType netDeviceType;
        /// <summary>
        /// 设备详细型号，字符串格式，可能为空
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] DevModelType;
        public byte byVideoCaptureNum;
        public byte byAudioCaptureNum;
        public byte byTalkInChanNum;
        public byte byTalkOutChanNum;
        public byte byDecodeChanNum;
        /// <summary>
        /// 报警输入口数
        /// </summary>
        public byte byAlarmInNum;
        /// <summary>
        /// 报警输出口数
        /// </summary>
        public byte byAlarmOutNum;
        public byte byNetIONum;
        public byte byUsbIONum;
        public byte byIdeIONum;
        public byte byComIONum;
        public byte byLPTIONum;
        public byte byVgaIONum;
        public byte byIdeControlNum;
        public byte byIdeControlType;
        public byte byCapability;
        public byte byMatrixOutNum;
        public byte byOverWrite;
        public byte byRecordLen;
        public byte byDSTEnable;
        public ushort wDevNo;
        /// <summary>
        /// 视频制式：0-PAL，1-NTSC
        /// </summary>
        public byte byVideoStandard;
        public byte byDateFormat;
        public byte byDateSprtr;
        public byte byTimeFmt;
        public byte byLanguage;
    }
}
