using System;
using System.Runtime.InteropServices;

namespace GARVOLIX.SdkWrapper.Sunell
{
    /// <summary>
    /// 搜索到的设备信息, reported once per device found by the device searcher. A class, so the
    /// search callback receives it through the pointer the native side passes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public class NetVideoDeviceInfo
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
        public string DeviceId;          //设备ID
        public DeviceTypes DeviceType;   //设备类型
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 49)]
        public string LocalIp;           //设备IP
        public UInt16 ControlPort;       //控制端口
    }
}
