using System;

namespace GARVOLIX.ViewModels.Helpers
{
    /// <summary>
    /// Time span from Start to End, fixed when created.
    /// </summary>
    public class TimeInterval : ITimeInterval
    {
        public TimeInterval(DateTime start, DateTime end)
        {
            Start = start;
            End = end;
        }

        public DateTime Start { get; private set; }

        public DateTime End { get; private set; }
    }
}
