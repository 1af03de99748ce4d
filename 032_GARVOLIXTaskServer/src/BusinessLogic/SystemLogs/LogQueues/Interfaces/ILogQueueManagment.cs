using System;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Marshal.SystemLogs;

namespace GARVOLIX.TaskServer.BusinessLogic.SystemLogs.LogQueues.Interfaces
{
    /// <summary>
    /// Управление системным журналом
    /// </summary>
    public interface ILogQueueManagment : IDisposable
    {
        /// <summary>
        /// Добавить событие в буфер.
        /// </summary>
        /// <param name="dateTime">Date and time of the event.</param>
        /// <param name="systemLogEventType">Tyep of the event.</param>
        /// <param name="userName">User name. If is null, load current user.</param>
        /// <param name="messageParameters">Parameters for event message.</param>
        /// <param name="device">Device.</param>
        /// <param name="channel">Channel.</param>
        void StartAddSync(DateTime dateTime, SystemLogEventTypes systemLogEventType, string userName = null,
                          string[] messageParameters = null, MarshalDevice device = null,
                          MarshalChannel channel = null);

        /// <summary>
        /// Same arguments as StartAddSync, with the adding done without waiting.
        /// </summary>
        void StartAddAsync(DateTime dateTime, SystemLogEventTypes eventType, string userName = null, string[] messageParameters = null,
                      MarshalDevice device = null, MarshalChannel channel = null);

        /// <summary>
        /// Raised with the queued log data.
        /// </summary>
        event EventHandler<LogQueuesEventArgs> LogEvent;
    }
}
