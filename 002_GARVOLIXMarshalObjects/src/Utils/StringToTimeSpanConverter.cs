/*
 * Parses a configuration time string into a TimeSpan and falls back to the given default when the
 * text is blank or cannot be parsed.
 */
using System;

namespace GARVOLIX.MarshalObjects.Utils
{
	public static class StringToTimeSpanConverter
	{
		public static TimeSpan ToTimeSpan(string time, TimeSpan defaultValue)
		{
			if(String.IsNullOrWhiteSpace(time))
				return defaultValue;

			time = time.Trim();
			double result;
			if (Double.TryParse(time, out result))
			{
				// A bare number is taken as milliseconds: "1500" gives 1.5 seconds. Number parsing
				// uses the current culture's format.
				return TimeSpan.FromMilliseconds(result);
			}

			// формат для установки с указанием действия(часов, минут, секунд, дней)
			// действие отделяется пробелом от числа
			var last = Char.ToLower(time[time.Length - 1]);

			// With a unit suffix, the remaining text must parse as a number. "2h" gives two hours,
			// and "30 m" gives thirty minutes because trailing spaces are allowed. "xh" returns
			// the default without trying TimeSpan parsing.
			if ((last == 'd' || last == 'h' || last == 'm' || last == 's'))
			{
				if (Double.TryParse(time.Substring(0, time.Length - 1), out result))
				{
					switch (last)
					{
						case 'd':
							return TimeSpan.FromDays(result);
						case 'h':
							return TimeSpan.FromHours(result);
						case 'm':
							return TimeSpan.FromMinutes(result);
						case 's':
							return TimeSpan.FromSeconds(result);
					}
				}
			
				return defaultValue;
			}

			//Пробуем распарсить строку времени, если не получится - возвращаем defaultValue.
			TimeSpan ts;
			return TimeSpan.TryParse(time, out ts) ? ts : defaultValue;
		}
	}
}
