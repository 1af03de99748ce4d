/*
 * Carries the time of the frame now playing; the Hik playback computes it as the playback start
 * plus the played seconds.
 */
using System;

namespace GARVOLIX.SdkEntities.DeviceOriented
{
    /// <summary>
    /// Represents an arguments for frame information event.
    /// </summary>
    public sealed class FrameInfoEventArgs : EventArgs
    {
        private readonly DateTime _dateTime;
        /// <summary>
        /// Initializes a new instance of the <see cref="FrameInfoEventArgs"/> class.
        /// </summary>
        /// <param name="dateTime">The date time of frame.</param>
        public FrameInfoEventArgs(DateTime dateTime)
        {
            _dateTime = dateTime;
        }

        /// <summary>
        /// Gets the date time.
        /// </summary>
        /// <value>The date time.</value>
        public DateTime DateTime
        {
            get { return _dateTime; }
        }
    }
}
