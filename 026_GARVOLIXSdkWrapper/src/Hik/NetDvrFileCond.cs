using System.Runtime.InteropServices;

namespace GARVOLIX.SdkWrapper.Hik
{
    /// <summary>
    /// 文件查找条件 (NET_DVR_FILECOND) for NET_DVR_FindFile_V30. 0xff in dwFileType and
    /// dwIsLocked selects every file type and lock state.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct NetDvrFileCond
    {
        /// <summary>
        /// 通道号
        /// </summary>
        public int lChannel;
        /// <summary>
        /// 文件类型
        /// </summary>
        public uint dwFileType;
        /// <summary>
        /// 是否锁定
        /// </summary>
        public uint dwIsLocked;
        /// <summary>
        /// 是否使用卡号
        /// </summary>
        public uint dwUseCardNo;
        /// <summary>
        /// 卡号
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] sCardNumber;
        /// <summary>
        /// 开始时间
        /// </summary>
        public NetDvrTime struStartTime;
        /// <summary>
        /// 结束时间
        /// </summary>
        public NetDvrTime struStopTime;
    }
}
