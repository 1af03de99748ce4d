using System;
using Newtonsoft.Json;

namespace GARVOLIX.TaskServer.BusinessLogic.Archive.ArchivePackBuilder
{
    /// <summary>
    /// A time interval written as the JSON a MarshalPackFragment is made from:
    /// {"Start":"2020-05-01T10:00:00","End":"2020-05-01T12:15:00"}.
    /// </summary>
    internal class DateTimeInterval
    {
        public DateTimeInterval(DateTime start, DateTime end)
        {
            Start = start;
            End = end;
        }

        public DateTime Start { get; private set; }

        public DateTime End { get; private set; }

        public string ToJsonString()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
