/*
 * Read-only log entry holding the same six values that AddLogRecord and the log queue's add
 * methods take: time, event type, user name, message parameters, device and channel.
 */
using System;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Marshal.SystemLogs;

namespace GARVOLIX.TaskServer.BusinessLogic.SystemLogs.LogQueues.Interfaces
{
    /// <summary>
    /// Строка журнала
    /// </summary>
    public interface ILogEvent
    {
        DateTime DateTime { get; }

        SystemLogEventTypes EventType { get; }

        string UserName { get; }

        string[] MessageParameters { get; }

        MarshalDevice Device { get; }

        MarshalChannel Channel { get; }
    }
}
