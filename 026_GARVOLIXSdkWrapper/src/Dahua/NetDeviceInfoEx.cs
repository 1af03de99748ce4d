/*
 * Extended device info marshaled by value: a 48-byte serial, five int counts and types, then 32
 * reserved bytes. Unlike NetDeviceInfo, the counts and dvrType are ints, not bytes.
 */
using System.Runtime.InteropServices;

namespace GARVOLIX.SdkWrapper.Dahua
{
    /// <summary>
    ///  设备信息(扩展)
    /// </summary>
    public struct NetDeviceInfoEx
    {
        [MarshalAs( UnmanagedType.ByValArray, SizeConst = 48 )]
        public byte[ ] serial; //序列号
        //报警输入个数
        public int alarmInPortNum;	
        //报警输出个数
        public int alarmOutPortNum;	
        //硬盘个数
        public int diskNum;	
        //枚举类型
        public int dvrType;	
        //通道个数
        public int channelNum;	
        [MarshalAs( UnmanagedType.ByValArray ,SizeConst = 32)]
        public byte[ ] reserved;	
    }
}
