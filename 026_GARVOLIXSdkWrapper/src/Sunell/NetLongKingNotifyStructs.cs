/*
 * Callback signatures for the native SDK. Each takes a session handle, a structure by reference
 * (by value for device search) and the caller's user pointer, and returns int. A delegate handed
 * to native code must stay referenced while it can be called.
 */
using System;

namespace GARVOLIX.SdkWrapper.Sunell
{
    public delegate int FAlarmCallback(int cmsHandle,ref AlarmInfoExV2 alarmInfoExV2, IntPtr dwUser);
    public delegate int FDeviceInfoCallBack(int cmsHandle,ref DeviceBaseInfo deviceBaseInfo, IntPtr dwUser);//IN OUT
    public delegate int FDeviceStateCallBack(int cmsHandle, ref DeviceStateInfo deviceStateInfo, IntPtr dwUser);
    public delegate int FSearchDevices(int cmsHandle, NetVideoDeviceInfo netVideoDeviceInfo, IntPtr dwUser);
    public delegate int FAvData(int nHandle,ref AvFrameData avFrameData,IntPtr userData);
}
