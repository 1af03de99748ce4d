using System.Runtime.InteropServices;

namespace GARVOLIX.SdkWrapper.Dahua
{
    /// <summary>
    /// 机器信息配置
    /// </summary>
    public struct DhdevMachineCfg
    {
        /// <summary>
        /// 机器名称
        /// </summary>
        [MarshalAs( UnmanagedType.ByValTStr, SizeConst = 64 )]
        public string MachineName;
        /// <summary>
        /// 机器地址
        /// </summary>
        [MarshalAs( UnmanagedType.ByValTStr, SizeConst = 64 )]
        public string MachineAddress;
        /// <summary>
        /// 保留
        /// </summary>
        [MarshalAs( UnmanagedType.ByValTStr, SizeConst = 128 )]
        public string Reserved;
    }
}
