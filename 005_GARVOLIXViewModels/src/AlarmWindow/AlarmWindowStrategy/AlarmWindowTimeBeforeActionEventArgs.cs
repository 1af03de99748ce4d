using System;

namespace GARVOLIX.ViewModels.AlarmWindow.AlarmWindowStrategy
{
    /// <summary>
    /// Time left before a strategy's delayed action happens (zero when it happens now).
    /// </summary>
    public class AlarmWindowTimeBeforeActionEventArgs : EventArgs
    {
        public AlarmWindowTimeBeforeActionEventArgs(TimeSpan timeBeforeAction)
        {
            TimeBeforeAction = timeBeforeAction;
        }

        public TimeSpan TimeBeforeAction { get; private set; }
    }
}
