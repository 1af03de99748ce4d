/*
 * Holds one span of recorded video with its event type and an explorer marker, fixed at
 * construction. A reversed span is logged and reduced to zero length at its start, for example
 * 10:00 to 09:00 becomes 10:00 to 10:00. Both ends are then passed through
 * DateTimeHelper.FixToInterval with the allowed interval.
 */
using GARVOLIX.MarshalObjects.Marshal.Archive;

namespace GARVOLIX.ViewModels.Helpers
{
    public class VideoTime
    {
        public MarshalRecordEventType EventType { get; private set; }
        public System.DateTime Start { get; private set; }
        public System.DateTime End { get; private set; }
        public bool IsExplorer { get; private set; }

        public VideoTime(MarshalRecordEventType eventType, System.DateTime start, System.DateTime end,
            ITimeInterval allowedInterval, bool isExplorer = false)
        {
            if (end < start)
            {
                GARVOLIX.Utils.Logger.Logger.Error("Time scale building error. start should be less then end");
                end = start;
            }
            start = DateTimeHelper.FixToInterval(start, allowedInterval);
            end = DateTimeHelper.FixToInterval(end, allowedInterval);

            EventType = eventType;
            Start = start;
            End = end;
            IsExplorer = isExplorer;
        }
    }
}
