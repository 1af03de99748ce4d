using System;

using GARVOLIX.PluginCore.Info.DeviceRecords;

namespace GARVOLIX.PluginCore.Results.DeviceRecords
{
    /// <summary>
    /// Result of starting an export of a device recording, carrying the request back with the
    /// outcome.
    /// </summary>
    [Serializable]
    public class StartDeviceExportRecordResult: BaseInformationResult
    {
        /// <summary>
        /// Информация для инициализации
        /// </summary>
        public StartDeviceExportRecordInfo Info { get; private set; }

        /// <summary>
        /// Констуктор
        /// </summary>
        /// <param name="info">Информация для инициализации</param>
        /// <param name="executeResult">Результат</param>
        public StartDeviceExportRecordResult(StartDeviceExportRecordInfo info, TaskExecuteResult executeResult)
            : base(executeResult)
        {
            // Info is stored as given; null is not rejected.
            Info = info;
        }
    }
}
