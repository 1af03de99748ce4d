using System;
using System.Runtime.InteropServices;

namespace GARVOLIX.SdkWrapper.Sunell
{
    /// <summary>
    /// The time structure
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TimeStruct
    {
        /// <summary>The n time zone</summary>
        public int nTimeZone;
        /// <summary>The n daylight saving time</summary>
        public ushort nDaylightSavingTime;
        /// <summary>The n year</summary>
        public ushort nYear;
        /// <summary>The n month</summary>
        public ushort nMonth;
        /// <summary>The n day</summary>
        public ushort nDay;
        /// <summary>The n day of week</summary>
        public ushort nDayOfWeek;
        /// <summary>The n hour</summary>
        public ushort nHour;
        /// <summary>The n minute</summary>
        public ushort nMinute;
        /// <summary>The n second</summary>
        public ushort nSecond;
        /// <summary>The n milliseconds</summary>
        public int nMilliseconds;

        /// <summary>
        /// Performs an implicit conversion from <see cref="System.DateTime"/> to <see cref="TimeStruct"/>.
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns>The result of the conversion.</returns>
        public static implicit operator TimeStruct(DateTime dateTime)
        {
            // nTimeZone and nDaylightSavingTime stay zero here. The millisecond value 0-999 fits a
            // ushort before it widens to int, and DayOfWeek gives Sunday as 0 and Saturday as 6.
            return new TimeStruct { nDay = (ushort)dateTime.Day, nMonth = (ushort)dateTime.Month, nYear = (ushort)dateTime.Year, nHour = (ushort)dateTime.Hour, nMinute = (ushort)dateTime.Minute, nSecond = (ushort)dateTime.Second, nMilliseconds = (ushort)dateTime.Millisecond, nDayOfWeek = (ushort)dateTime.DayOfWeek };
        }

        /// <summary>
        /// Performs an implicit conversion from <see cref="TimeStruct"/> to <see cref="System.DateTime"/>.
        /// </summary>
        /// <param name="timeStruct"></param>
        /// <returns>The result of the conversion.</returns>
        public static implicit operator DateTime(TimeStruct timeStruct)
        {
            // Zone, daylight-saving and weekday fields are ignored here. An all-zero struct throws
            // ArgumentOutOfRangeException because month and day must be at least 1, and so does
            // any millisecond value above 999.
            return new DateTime(timeStruct.nYear, timeStruct.nMonth, timeStruct.nDay, timeStruct.nHour, timeStruct.nMinute, timeStruct.nSecond, timeStruct.nMilliseconds);
        }
    }
}
