/*
 * Turns a calendar date plus two times of day into absolute start and stop moments on that date.
 */
using System;

namespace GARVOLIX.TaskServer.Schedulers.Archive
{
	public class DayInterval
	{
		private readonly DateTime _start;
		private readonly DateTime _stop;

		public DateTime Start
		{
			get { return _start; }
		}

		public DateTime Stop
		{
			get { return _stop; }
		}

		public DayInterval(DateTime date, TimeSpan start, TimeSpan end)
		{
			_start = GetDate(date, start);
			_stop = GetDate(date, end);
		}

		private DateTime GetDate(DateTime date, TimeSpan time)
		{
			// The date's own time of day is dropped first, so a date at 14:30 with 08:00 gives
			// 08:00 that day; a span past 24 hours lands on a later day.
			return new DateTime(date.Year, date.Month, date.Day).Add(time);
		}
	}
}
