/*
 * Base for alarm event data: whether the alarm is starting or stopping and when it happened, while
 * each subclass supplies its own source text and AlarmEventType.
 */
using System;

namespace GARVOLIX.SdkEntities.DeviceOriented
{
    public abstract class AlarmEventArgs : EventArgs
    {
        private readonly bool _isActive;
        private readonly DateTime _dateTime;

        public abstract string Source { get; }
        public abstract AlarmEventType AlarmEventType { get; }

        protected AlarmEventArgs(bool isActive, DateTime? dateTime = null)
        {
            _isActive = isActive;
            // With no time given, the local time at construction is stamped.
            _dateTime = dateTime ?? DateTime.Now;
        }

        public bool IsActive
        {
            get { return _isActive; }
        }

        public DateTime DateTime
        {
            get { return _dateTime; }
        }
    }
}
