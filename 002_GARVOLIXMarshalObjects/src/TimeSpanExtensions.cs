using System.Globalization;
using System.Text;

namespace GARVOLIX.MarshalObjects
{
    /// <summary>
    /// Класс с разширения за TimeSpan
    /// </summary>
    public static class TimeSpanExtensions
    {
        /// <summary>
        /// Полусне на стринг от вид HH:MM:SS (час:минути:секунди)
        /// </summary>
        /// <param name="ts"></param>
        /// <returns></returns>
        public static string ToHourStr(this System.TimeSpan ts) {
			StringBuilder sb = new StringBuilder();
			// Total hours, so a span longer than a day is not wrapped: 26 h 5 min 3 s gives
			// "26:05:03" with ":" as the separator.
			int hours = (int)ts.TotalHours;
			string minutesFormat = "0";
			// Under one hour the hours part is left out and minutes are not padded: 5 min 3 s
			// gives "5:03".
			if (hours > 0) {
				sb.Append(hours).Append(DateTimeFormatInfo.CurrentInfo.TimeSeparator);
				minutesFormat = "00";
			}
			// Negative spans give negative parts, since Minutes and Seconds keep the sign.
			sb.Append(ts.Minutes.ToString(minutesFormat)).Append(DateTimeFormatInfo.CurrentInfo.TimeSeparator).Append(ts.Seconds.ToString("00"));
			return sb.ToString();
		}
	}
}
