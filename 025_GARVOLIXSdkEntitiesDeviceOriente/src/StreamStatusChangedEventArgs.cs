/*
 * Event data for a stream status change, holding the new status, the status it replaced and an
 * optional message, all fixed at construction.
 */
using System;

namespace GARVOLIX.SdkEntities.DeviceOriented
{
    public class StreamStatusChangedEventArgs : EventArgs
    {
        readonly StreamStatuses _streamStatus;
        readonly StreamStatuses _oldStatus;
        readonly string _message;
        /// <summary>
        /// Both statuses are required, while message may be left out.
        /// </summary>
        public StreamStatusChangedEventArgs(StreamStatuses streamStatus, StreamStatuses oldStatus,
                                            string message = null)
        {
            _streamStatus = streamStatus;
            _oldStatus = oldStatus;
            _message = message;
        }

        /// <summary>
        /// Null when the raiser passed no message, because the constructor parameter defaults to
        /// null.
        /// </summary>
        public string Message
        {
            get { return _message; }
        }

        /// <summary>
        /// Новый статус потока отображения.
        /// </summary>
        public StreamStatuses StreamStatus
        {
            get { return _streamStatus; }
        }

        /// <summary>
        /// Старый статус потока отображения.
        /// </summary>
        public StreamStatuses OldStatus
        {
            get { return _oldStatus; }
        }
    }
}
