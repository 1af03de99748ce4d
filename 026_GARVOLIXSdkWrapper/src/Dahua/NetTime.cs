using System;
using System.Runtime.InteropServices;

namespace GARVOLIX.SdkWrapper.Dahua
{
    /// <summary>
    /// 时间 (NET_TIME): six 32-bit fields in this order, passed by ref to the record search,
    /// playback and download calls and read back in record file information.
    /// </summary>
    [StructLayout(LayoutKind.Sequential), Serializable]
    public struct NetTime
    {
        public uint Year;
        public uint Month;
        public uint Day;
        public uint Hour;
        public uint Minute;
        public uint Second;

        /// <summary>
        /// Milliseconds and DateTimeKind are dropped.
        /// </summary>
        public static implicit operator NetTime(DateTime dateTime)
        {
            return new NetTime
            {
                Year = (uint)dateTime.Year,
                Month = (uint)dateTime.Month,
                Day = (uint)dateTime.Day,
                Hour = (uint)dateTime.Hour,
                Minute = (uint)dateTime.Minute,
                Second = (uint)dateTime.Second
            };
        }

        /// <summary>
        /// An all-zero NetTime has no valid date, so converting one throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static implicit operator DateTime(NetTime netTime)
        {
            return new DateTime((int)netTime.Year, (int)netTime.Month, (int)netTime.Day,
                                (int)netTime.Hour, (int)netTime.Minute, (int)netTime.Second);
        }
    }
}
