/*
 * Extends the system log facade with writing one log record from a timestamp, an event type and a
 * user name. Message parameters, device and channel are optional and default to null.
 */
using System;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Marshal.SystemLogs;
using GARVOLIX.TaskServer.Interface.Interfaces;

namespace GARVOLIX.TaskServer.BusinessLogic.SystemLogs.Interfaces
{
    public interface ISystemLogImp : ISystemLogFacade
    {
        void AddLogRecord(DateTime dateTime, SystemLogEventTypes eventType, string userName,
                          string[] messageParameters = null, MarshalDevice device = null,
                          MarshalChannel channel = null);
    }
}
