using System.Runtime.InteropServices;

namespace GARVOLIX.SdkWrapper.Hik
{
    /// <summary>
    /// 报警信息 (NET_DVR_ALARMINFO_V30): the buffer the alarm message callback receives with
    /// HikAlarmCommands.AlarmV30. Field order and sizes are the native layout.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct NetDvrAlarmInfoV30
    {
        /// <summary>
        /// 报警类型
        /// </summary>
        public HikAlarmTypes dwAlarmType;

        /// <summary>
        /// 报警输入端口, zero-based
        /// </summary>
        public uint dwAlarmInputNumber;

        /// <summary>
        /// 触发的输出端口，为1表示对应输出
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 96)]
        public byte[] byAlarmOutputNumber;

        /// <summary>
        /// 触发的录像通道，为1表示对应录像
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public byte[] byAlarmRelateChannel;

        /// <summary>
        /// 发生报警的通道，为1表示对应通道报警
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public byte[] byChannel;

        /// <summary>
        /// 发生报警的硬盘
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 33)]
        public byte[] byDiskNumber;
    }
}
