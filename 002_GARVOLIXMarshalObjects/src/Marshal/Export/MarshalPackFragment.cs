using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace GARVOLIX.MarshalObjects.Marshal.Export
{
    /// <summary>
    /// A span of archive to export: a day and the start and end offsets from its midnight. The end
    /// offset may pass 24 hours when the span runs into the next day.
    /// </summary>
    [Serializable]
    public class MarshalPackFragment
    {
        private static readonly Regex StartRegex = new Regex("\"Start\"\\s*:\\s*\"([^\"]*)\"", RegexOptions.Compiled);
        private static readonly Regex EndRegex = new Regex("\"End\"\\s*:\\s*\"([^\"]*)\"", RegexOptions.Compiled);

        private DateTime _date;
        private TimeSpan _start;
        private TimeSpan _end;

        public MarshalPackFragment(DateTime date, TimeSpan start, TimeSpan end)
        {
            _date = date;
            _start = start;
            _end = end;
        }

        /// <summary>
        /// Made from a time interval written as JSON with a "Start" and an "End" date-time, e.g.
        /// {"Start":"2020-05-01T10:00:00","End":"2020-05-01T12:15:00"}; the day is the start's.
        /// </summary>
        public MarshalPackFragment(string encodeString)
        {
            if (encodeString == null)
            {
                throw new ArgumentNullException("encodeString");
            }
            var startMatch = StartRegex.Match(encodeString);
            var endMatch = EndRegex.Match(encodeString);
            if (!startMatch.Success || !endMatch.Success)
            {
                throw new FormatException(encodeString);
            }
            var start = DateTime.Parse(startMatch.Groups[1].Value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            var end = DateTime.Parse(endMatch.Groups[1].Value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            _date = start.Date;
            _start = start.TimeOfDay;
            _end = end - start.Date;
        }

        public DateTime Date
        {
            get { return _date; }
            set { _date = value; }
        }

        public TimeSpan Start
        {
            get { return _start; }
            set { _start = value; }
        }

        public TimeSpan End
        {
            get { return _end; }
            set { _end = value; }
        }

        /// <summary>
        /// The start as a moment: midnight of Date plus Start.
        /// </summary>
        public DateTime DateStart
        {
            get { return _date.Date.Add(_start); }
        }

        /// <summary>
        /// The end as a moment: midnight of Date plus End.
        /// </summary>
        public DateTime DateEnd
        {
            get { return _date.Date.Add(_end); }
        }
    }
}
