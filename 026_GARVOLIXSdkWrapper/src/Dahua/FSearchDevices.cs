using System;

namespace GARVOLIX.SdkWrapper.Dahua
{
    /// <summary>
    /// 搜索函数类型
    /// </summary>
    public delegate void FSearchDevices( DeviceNetInfoEx deviceNetInfoEx, IntPtr dwUser );
}
