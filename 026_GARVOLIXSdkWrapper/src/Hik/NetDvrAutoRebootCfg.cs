/*
 * Sequential native-layout struct holding a size field followed by a reboot time; the field order
 * must match the native struct.
 */
using System.Runtime.InteropServices;

namespace GARVOLIX.SdkWrapper.Hik
{
    /// <summary>
    /// 自动重启配置
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct NetDvrAutoRebootCfg
    {
        public uint DwSize;
        public NetDvrRebootTime StruRebootTime;
    }
}
