/*
 * WCF contract for the event log: reading filtered records, clearing records by a day count,
 * adding a record, and loading and saving the log settings.
 */
namespace GARVOLIX.TaskServer.Interface.Interfaces
{
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;
    using GARVOLIX.MarshalObjects.Marshal.Device;
    using GARVOLIX.MarshalObjects.Marshal.SystemLogs;
    
    /// <summary>
    /// Представляет операции с журналом событий
    /// </summary>
    [ServiceContract]
    public interface ISystemLogFacade
    {
        [OperationContract]
        List<MarshalEventGeneralType> GetFilter();

        /// <summary>
        /// start and end bound the time range, types filters the records by type Guid, and count
        /// limits how many views are returned.
        /// </summary>
        [OperationContract]
        List<MarshalSystemLogView> GetAll(DateTime start, DateTime end, List<Guid> types, int count);

        [OperationContract]
        bool Clear(int day);

        /// <summary>
        /// Only dateTime, eventType and userName are required. The compiler supplies null for
        /// messageParameters, device and channel when a caller omits them.
        /// </summary>
        [OperationContract]
        void AddLogRecord(
            DateTime dateTime,
            SystemLogEventTypes eventType,
            string userName,
            string[] messageParameters = null,
            MarshalDevice device = null,
            MarshalChannel channel = null);

        [OperationContract]
        MarshalSystemLogSettings LoadSettings();

        [OperationContract]
        Guid SaveSettings(MarshalSystemLogSettings settings);
    }
}
