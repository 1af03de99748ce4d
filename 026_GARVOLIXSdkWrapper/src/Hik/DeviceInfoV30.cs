using System.Runtime.InteropServices;

namespace GARVOLIX.SdkWrapper.Hik
{
    /// <summary>
    /// 设备参数结构体 (NET_DVR_DEVICEINFO_V30), filled by the login. A class, so the login
    /// receives a pointer to it and [In, Out] copies the filled values back.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public class DeviceInfoV30
    {
        /// <summary>
        /// 序列号
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 48)]
        public byte[] SerialNumber;
        /// <summary>
        /// 报警输入个数
        /// </summary>
        public byte AlarmInPortNum;
        /// <summary>
        /// 报警输出个数
        /// </summary>
        public byte AlarmOutPortNum;
        public byte DiskNum;
        /// <summary>
        /// 设备类型
        /// </summary>
        public byte DVRType;
        /// <summary>
        /// 模拟通道个数
        /// </summary>
        public byte ChanNum;
        /// <summary>
        /// 起始模拟通道号
        /// </summary>
        public byte StartChan;
        public byte AudioChanNum;
        /// <summary>
        /// 最大数字通道个数，低位
        /// </summary>
        public byte IPChanNum;
        public byte ZeroChanNum;
        public byte MainProto;
        public byte SubProto;
        public byte Support;
        public byte Support1;
        public byte Support2;
        public ushort DevType;
        public byte Support3;
        /// <summary>
        /// 是否支持多码流，按位表示
        /// </summary>
        public byte MultiStream;
        /// <summary>
        /// 起始数字通道号
        /// </summary>
        public byte StartDChan;
        public byte StartDTalkChan;
        public byte HighDChanNum;
        public byte Support4;
        public byte LanguageType;
        public byte VoiceInChanNum;
        public byte StartVoiceInChanNo;
        public byte Support5;
        public byte Support6;
        public byte MirrorChanNum;
        public ushort StartMirrorChanNo;
        public byte Support7;
        public byte Res2;
    }
}
