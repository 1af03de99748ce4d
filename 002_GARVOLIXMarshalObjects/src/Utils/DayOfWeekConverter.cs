/*
 * Maps between System.DayOfWeek and MarshalDayType in both directions as extension methods. A
 * nullable day is mapped through the non-nullable overload, with null standing for Holiday. The
 * reverse mapping gives null for any MarshalDayType that is not one of the seven weekdays.
 */
using System;
using GARVOLIX.MarshalObjects.Marshal.Schedule;

namespace GARVOLIX.MarshalObjects.Utils
{
    public static class DayOfWeekConverter
    {
        public static MarshalDayType ConvertTo(this DayOfWeek? dayOfWeek)
        {
            // Null input stands for Holiday; a present value is delegated to the non-nullable
            // overload.
            var type = MarshalDayType.Holiday;

            if (dayOfWeek != null)
            {
                return ConvertTo(dayOfWeek.Value);
            }

            return type;
        }

        public static MarshalDayType ConvertTo(this DayOfWeek dayOfWeek)
        {
            // Monday is the fallback for a value outside the seven named cases, such as an
            // out-of-range integer cast to DayOfWeek.
            MarshalDayType type = MarshalDayType.Monday;

            switch (dayOfWeek)
            {
                case DayOfWeek.Monday:
                    type = MarshalDayType.Monday;
                    break;
                case DayOfWeek.Thursday:
                    type = MarshalDayType.Thursday;
                    break;
                case DayOfWeek.Wednesday:
                    type = MarshalDayType.Wednesday;
                    break;
                case DayOfWeek.Tuesday:
                    type = MarshalDayType.Tuesday;
                    break;
                case DayOfWeek.Friday:
                    type = MarshalDayType.Friday;
                    break;
                case DayOfWeek.Saturday:
                    type = MarshalDayType.Saturday;
                    break;
                case DayOfWeek.Sunday:
                    type = MarshalDayType.Sunday;
                    break;
            }

            return type;
        }

        /// <summary>
        /// Inverse of the overload above: for each of the seven weekdays, converting a DayOfWeek to
        /// MarshalDayType and back returns the same day.
        /// </summary>
        public static DayOfWeek? ConvertTo(this MarshalDayType dayType)
        {
            // Stays null for Holiday or any other non-weekday value, so callers must handle a
            // missing DayOfWeek.
            DayOfWeek? result = null;

            switch (dayType)
            {
                case MarshalDayType.Monday:
                    result = DayOfWeek.Monday;
                    break;
                case MarshalDayType.Thursday:
                    result = DayOfWeek.Thursday;
                    break;
                case MarshalDayType.Wednesday:
                    result = DayOfWeek.Wednesday;
                    break;
                case MarshalDayType.Tuesday:
                    result = DayOfWeek.Tuesday;
                    break;
                case MarshalDayType.Friday:
                    result = DayOfWeek.Friday;
                    break;
                case MarshalDayType.Saturday:
                    result = DayOfWeek.Saturday;
                    break;
                case MarshalDayType.Sunday:
                    result = DayOfWeek.Sunday;
                    break;
            }

            return result;
        }
    }
}
