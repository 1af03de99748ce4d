using System.Runtime.InteropServices;

namespace GARVOLIX.SdkWrapper.Dahua
{
    /// <summary>
    /// 自动维护配置
    /// </summary>
    public struct DhdevAutomtCfg
    {
        /// <summary>
        /// 结构大小
        /// </summary>
        public uint Size;
        /// <summary>
        /// 自动复位的日期
        /// </summary>
        public RebootDayType AutoRebootDay;
        /// <summary>
        /// 自动复位的时间
        /// </summary>
        public byte AutoRebootTime;
        /// <summary>
        /// 自动删除文件的时间
        /// </summary>
        public AutoDeleteFilesType AutoDeleteFilesTime;
        /// <summary>
        /// 保留
        /// </summary>
        [MarshalAs( UnmanagedType.ByValArray, SizeConst = 13 )]
        public byte[ ] Reserved;
    }
}
