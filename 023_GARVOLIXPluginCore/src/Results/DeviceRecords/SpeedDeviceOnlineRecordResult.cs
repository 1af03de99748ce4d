using System;

using GARVOLIX.PluginCore.Info.DeviceRecords;

namespace GARVOLIX.PluginCore.Results.DeviceRecords
{
    /// <summary>
    /// Результат выполнения задачи изменения скорости воспроизведения (перемотки потока)
    /// </summary>
    [Serializable]
    public class SpeedDeviceOnlineRecordResult : BaseInformationResult
    {
        /// <summary>
        /// Информация для инициализации
        /// </summary>
        public SpeedDeviceOnlineRecordInfo Info { get; private set; }     

        /// <summary>
        /// Констуктор
        /// </summary>
        /// <param name="info">Информация для инициализации</param>
        /// <param name="executeResult">Результат</param>
        public SpeedDeviceOnlineRecordResult(SpeedDeviceOnlineRecordInfo info, TaskExecuteResult executeResult)
            : base(executeResult)
        {
            // The request is echoed back with the outcome held by the base class.
            Info = info;
        }
    }
}
