using System.Runtime.InteropServices;

namespace GARVOLIX.SdkWrapper.Hik
{
    /// <summary>
    /// 通道图象参数 (NET_DVR_PICCFG_V30), read per channel with NET_DVR_GET_PICCFG_V30. The SDK
    /// checks the buffer size against the whole structure, so every field down to the reserved
    /// tail is declared in the native order and size.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct NetDvrPiccfgV30
    {
        public uint dwSize;

        /// <summary>
        /// 通道名
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] sChanName;

        public uint dwVideoFormat;

        public NetDvrColor struViewPara;

        public uint dwShowChanName;

        public ushort wShowNameTopLeftX;

        public ushort wShowNameTopLeftY;

        public NetDvrViLostV30 struVILost;

        public NetDvrViLostV30 struAULost;

        public NetDvrMotionV30 struMotion;

        public NetDvrHideAlarmV30 struHideAlarm;

        public uint dwEnableHide;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public NetDvrShelter[] struShelter;

        public uint dwShowOsd;

        public ushort wOSDTopLeftX;

        public ushort wOSDTopLeftY;

        public byte byOSDType;

        public byte byDispWeek;

        public byte byOSDAttrib;

        public byte byHourOSDType;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public byte[] byRes;
    }

    /// <summary>
    /// 报警处理方式 (NET_DVR_HANDLEEXCEPTION_V30)
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct NetDvrHandleExceptionV30
    {
        public uint dwHandleType;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 96)]
        public byte[] byRelAlarmOut;
    }

    /// <summary>
    /// 信号丢失报警 (NET_DVR_VILOST_V30). The alarm times are 7 days of 8 segments, day by day.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct NetDvrViLostV30
    {
        public byte byEnableHandleVILost;

        public NetDvrHandleExceptionV30 strVILostHandleType;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7 * 8)]
        public NetDvrSchedTime[] struAlarmTime;
    }

    /// <summary>
    /// 移动侦测 (NET_DVR_MOTION_V30). The scope is 64 rows of 96 blocks, row by row.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct NetDvrMotionV30
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64 * 96)]
        public byte[] byMotionScope;

        public byte byMotionSensitive;

        public byte byEnableHandleMotion;

        public byte byEnableDisplay;

        public byte reservedData;

        public NetDvrHandleExceptionV30 struMotionHandleType;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7 * 8)]
        public NetDvrSchedTime[] struAlarmTime;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public byte[] byRelRecordChan;
    }

    /// <summary>
    /// 遮挡报警 (NET_DVR_HIDEALARM_V30)
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct NetDvrHideAlarmV30
    {
        public uint dwEnableHideAlarm;

        public ushort wHideAlarmAreaTopLeftX;

        public ushort wHideAlarmAreaTopLeftY;

        public ushort wHideAlarmAreaWidth;

        public ushort wHideAlarmAreaHeight;

        public NetDvrHandleExceptionV30 strHideAlarmHandleType;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7 * 8)]
        public NetDvrSchedTime[] struAlarmTime;
    }
}
