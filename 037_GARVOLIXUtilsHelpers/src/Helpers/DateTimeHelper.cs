using System;

namespace GARVOLIX.Utils.Helpers
{
    /// <summary>
    /// Time conversions shared by the players and the archive: a point in time as a count of
    /// milliseconds since 1970-01-01 00:00 (the clock time as it stands, no time zone shift).
    /// </summary>
    public static class DateTimeHelper
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, 0);

        /// <summary>
        /// Milliseconds from 1970-01-01 00:00 to the time; fractions of a millisecond are dropped.
        /// </summary>
        public static long ToTotalMilliseconds(this DateTime dateTime)
        {
            return (dateTime.Ticks - Epoch.Ticks) / TimeSpan.TicksPerMillisecond;
        }

        /// <summary>
        /// The time that many milliseconds after 1970-01-01 00:00 (the reverse of ToTotalMilliseconds).
        /// </summary>
        public static DateTime ToDateTime(this long totalMilliseconds)
        {
            return new DateTime(Epoch.Ticks + totalMilliseconds * TimeSpan.TicksPerMillisecond);
        }

        /// <summary>
        /// True when the time lies between start and end; the bounds themselves count only when
        /// inclusive is true.
        /// </summary>
        public static bool Between(this DateTime dateTime, DateTime start, DateTime end, bool inclusive)
        {
            return inclusive
                ? dateTime >= start && dateTime <= end
                : dateTime > start && dateTime < end;
        }

        /// <summary>
        /// Rounds the time up to the next whole step (10:00:01 gives 10:01 for a one-minute step);
        /// a time already on a step stays as it is.
        /// </summary>
        public static DateTime Ceil(this DateTime dateTime, TimeSpan step)
        {
            var remainder = dateTime.Ticks % step.Ticks;
            return remainder == 0 ? dateTime : new DateTime(dateTime.Ticks - remainder + step.Ticks, dateTime.Kind);
        }
    }
}
