using System;

using GARVOLIX.PluginCore.Info.DeviceRecords;

namespace GARVOLIX.PluginCore.Results.DeviceRecords
{
    /// <summary>
    /// Результат выполнения задачи остановки записи с устройства
    /// </summary>
    [Serializable]
    public class StopDeviceOnlineRecordResult : BaseInformationResult
    {
        /// <summary>
        /// Информация для инициализации
        /// </summary>
        public StopDeviceOnlineRecordInfo Info { get; private set; }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="info">Информация для инициализации</param>
        /// <param name="executeResult">Результат</param>
        public StopDeviceOnlineRecordResult(StopDeviceOnlineRecordInfo info, TaskExecuteResult executeResult)
            : base(executeResult)
        {
            // The request is echoed back with the outcome held by the base class.
            Info = info;
        }
    }
}
