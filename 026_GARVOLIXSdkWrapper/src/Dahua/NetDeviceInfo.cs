using System.Runtime.InteropServices;

namespace GARVOLIX.SdkWrapper.Dahua
{
    /// <summary>
    /// 设备信息
    /// </summary>
    public struct NetDeviceInfo
    {
        /// <summary>
        /// 序列号
        /// </summary>
        [MarshalAs( UnmanagedType.ByValArray ,SizeConst = 48)]
        public byte[ ] serial; 
        /// <summary>
        /// 报警输入个数
        /// </summary>
        public byte alarmInPortNum;	
        /// <summary>
        /// 报警输出个数
        /// </summary>
        public byte alarmOutPortNum;	
        /// <summary>
        /// 硬盘个数
        /// </summary>
        public byte diskNum;	
        /// <summary>
        /// 枚举类型
        /// </summary>
        public  NetDeviceType dvrType;
        /// <summary>
        /// 通道个数
        /// </summary>
        public byte channelNum;				
    };
}
