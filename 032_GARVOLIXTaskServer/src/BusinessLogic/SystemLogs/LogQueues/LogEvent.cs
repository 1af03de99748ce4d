/*
 * Represents one system log event: the constructor takes a timestamp and an event type, plus an
 * optional user name, message parameters, device and channel, and the private setters keep these
 * properties from changing outside the class.
 */
using System;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Marshal.SystemLogs;
using GARVOLIX.TaskServer.BusinessLogic.SystemLogs.LogQueues.Interfaces;

namespace GARVOLIX.TaskServer.BusinessLogic.SystemLogs.LogQueues
{
    public class LogEvent : ILogEvent
    {
        #region Поля и свойства

        public DateTime DateTime { get; private set; }

        public SystemLogEventTypes EventType { get; private set; }

        public string UserName { get; private set; }

        /// <summary>
        /// Stays null when the caller gives no parameters.
        /// </summary>
        public string[] MessageParameters { get; private set; }

        public MarshalDevice Device { get; private set; }

        public MarshalChannel Channel { get; private set; }

        #endregion Поля и свойства

        #region Конструкторы

        /// <summary>
        /// Every argument after eventType defaults to null, so an event needs only a time and a
        /// type, and no argument is checked.
        /// </summary>
        public LogEvent(DateTime dateTime, SystemLogEventTypes eventType, string userName = null, string[] messageParameters = null, MarshalDevice device = null, MarshalChannel channel = null)
        {
            DateTime = dateTime;
            EventType = eventType;
            UserName = userName;
            MessageParameters = messageParameters;
            Device = device;
            Channel = channel;
        }

        #endregion Конструкторы
    }
}
