/*
 * Weekly schedule handed to native code as a fixed block of seven time-section slots.
 */
using System.Runtime.InteropServices;

namespace GARVOLIX.SdkWrapper.XM
{
    // 工作表：一周七天的时间段
    [StructLayout(LayoutKind.Sequential)]
    public struct SdkConfigWorksheet
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
        public TimeSectionArray[] tsSchedule;   // 时间段
    }
}
