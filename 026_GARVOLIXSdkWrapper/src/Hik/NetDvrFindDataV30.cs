using System.Runtime.InteropServices;

namespace GARVOLIX.SdkWrapper.Hik
{
    /// <summary>
    /// 返回到的查询文件信息. 
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct NetDvrFindDataV30
    {
        /// <summary>
        /// 文件名&#xD;
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 100)]
        public string sFileName;

        /// <summary>
        /// 文件的开始时间&#xD;
        /// </summary>
        public NetDvrTime struStartTime;

        /// <summary>
        /// 文件的结束时间&#xD;
        /// </summary>
        public NetDvrTime struStopTime;

        /// <summary>
        /// 文件的大小&#xD;
        /// </summary>
        public uint dwFileSize;

        /// <summary>
        /// 卡号&#xD;
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string sCardNum;

        /// <summary>
        /// 是否被锁定&#xD;
        /// </summary>
        public byte byLocked;

        /// <summary>
        /// 文件类型(1-定时,2-移动侦测,3-报警触发,4-命令触发,5-手动触发,6-动测|报警)&#xD;
        /// </summary>
        public byte byFileType;

        /// <summary>
        /// 保留&#xD;
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public byte[] byRes;
    }
}
