using System;

namespace GARVOLIX.ViewModels.Helpers
{
    public static class DateTimeHelper
    {
        /// <summary>
        /// Получить новую дату по дате и времени
        /// </summary>
        /// <param name="date">дата</param>
        /// <param name="newTime">время</param>
        /// <returns></returns>
        public static DateTime NewDate(this DateTime date, TimeSpan newTime)
        {
            // The time of day of date is dropped and newTime is added to midnight. A newTime of 24
            // hours or more rolls over into the next day.
            return new DateTime(date.Year, date.Month, date.Day).Add(newTime);
        }

        /// <summary>
        /// Сложить дату и время
        /// </summary>
        /// <param name="date">дата</param>
        /// <param name="newTime">время</param>
        /// <returns></returns>
        public static DateTime DateAddTime(this DateTime date, TimeSpan newTime)
        {
            // The time is added to date's own time of day, for example 10:30 plus 2:00 gives 12:30
            // on the same date, or on the next date if the sum goes past midnight.
            return date.NewDate(date.TimeOfDay.Add(newTime));
        }

        /// <summary>
        /// Начало дня
        /// </summary>
        /// <param name="date">дата</param>
        /// <returns></returns>
        public static DateTime DayStartDate(this DateTime date)
        {
            return new DateTime(date.Year, date.Month, date.Day).Add(TimeStartDay);
        }

        /// <summary>
        /// Конец дня
        /// </summary>
        /// <param name="date">дата</param>
        /// <returns></returns>
        public static DateTime DayEndDate(this DateTime date)
        {
            return new DateTime(date.Year, date.Month, date.Day).Add(TimeEndDay);
        }

        /// <summary>
        /// Установить конечную дату текущего дня, если дата больше текущей
        /// </summary>
        /// <returns></returns>
        public static DateTime CheckDayEndDate(this DateTime date, DateTime currentDate)
        {
            // The date is clamped only when it falls on a later calendar day than currentDate. A
            // later time on the same day is returned unchanged.
            if (date > currentDate && date.Date > currentDate.Date)
            {
                // The result is the end of currentDate's day, 23:59:59.999, not currentDate
                // itself.
                return new DateTime(currentDate.Year, currentDate.Month, currentDate.Day).Add(TimeEndDay);
            }
            return date;
        }

        /// <summary>
        /// Удалить миллисекунды
        /// </summary>
        /// <param name="date">дата</param>
        /// <returns></returns>
        public static DateTime DayClearMilliseconds(this DateTime date)
        {
            return date.NewDate(date.TimeOfDay.TimeClearMilliseconds());
        }

        /// <summary>
        /// Удалить миллисекунды
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public static TimeSpan TimeClearMilliseconds(this TimeSpan time)
        {
            // Ticks below one second are dropped, and so is any whole-day part of the span, for
            // example 1.02:03:04.5 becomes 02:03:04.
            return new TimeSpan(time.Hours, time.Minutes, time.Seconds);
        }

        /// <summary>
        /// Начало дня
        /// </summary>
        public static TimeSpan TimeStartDay
        {
            get { return new TimeSpan(); }
        }

        /// <summary>
        /// Конец дня
        /// </summary>
        public static TimeSpan TimeEndDay
        {
            // The end of the day includes milliseconds, unlike the filter's own 23:59:59 default.
            get { return new TimeSpan(0, 23, 59, 59, 999); }
        }

        /// <summary>
        /// Дата принадлежит интервалу
        /// </summary>
        /// <param name="date"></param>
        /// <param name="interval"></param>
        /// <returns>
        /// - Если левее левой границы интервала - возвращает -1
        /// - Если между границами интервала - возвращает 0
        /// - Если правее правой границы интервала - возвращает 1
        /// </returns>
        public static int BelongsToInterval(this DateTime date, ITimeInterval interval)
        {
            if (date < interval.Start) return -1;
            if (date > interval.End) return 1;
            return 0;
        }

        /// <summary>
        /// If date is outside the interval update it to the nearest border of the interval
        /// </summary>
        /// <param name="date"></param>
        /// <param name="interval"></param>
        /// <returns>The updated date</returns>
        public static DateTime FixToInterval(this DateTime date, ITimeInterval interval)
        {
            // A date outside the interval is snapped to the nearest end, and a date inside it is
            // returned unchanged.
            var code = date.BelongsToInterval(interval);
            if (code < 0)
            {
                return interval.Start;
            }
            if (code > 0)
            {
                return interval.End;
            }
            return date;
        }
    }
}
