/*
 * Carries a written system log to LogEvent subscribers: the event type that produced it and the
 * MarshalSystemLog entity built for it, both fixed at construction.
 */
using System;

using GARVOLIX.MarshalObjects.Marshal.SystemLogs;

namespace GARVOLIX.TaskServer.BusinessLogic.SystemLogs.LogQueues
{
    public class LogQueuesEventArgs : EventArgs
    {
        #region Fields
        /// <summary>
        /// Read-only fields exposed through getter-only properties, so the arguments cannot change
        /// after the event is raised.
        /// </summary>
        private readonly MarshalSystemLog _systemLogEvent;
        private readonly SystemLogEventTypes _systemLogEventType;
        #endregion

        #region Properties
        public MarshalSystemLog SystemLogEvent
        {
            get { return _systemLogEvent; }
        }

        public SystemLogEventTypes SystemLogEventType
        {
            get { return _systemLogEventType; }
        }
        #endregion

        #region Ctors

        public LogQueuesEventArgs(SystemLogEventTypes systemLogEventType, MarshalSystemLog systemLogEvent)
        {
            _systemLogEvent = systemLogEvent;
            _systemLogEventType = systemLogEventType;
        }
        #endregion
    }
}
