using System;

using GARVOLIX.PluginCore.Info.DeviceRecords;

namespace GARVOLIX.PluginCore.Results.DeviceRecords
{
    /// <summary>
    /// Результат выполнения задачи старта записи с устройства
    /// </summary>
    [Serializable]
    public class StartDeviceOnlineRecordResult : BaseInformationResult
    {
        /// <summary>
        /// Информация для инициализации
        /// </summary>
        public StartDeviceOnlineRecordInfo Info { get; private set; }

        /// <summary>
        /// Гуид потока
        /// </summary>
        public Guid GuidStream { get; private set; }

        /// <summary>
        /// Констуктор
        /// </summary>
        /// <param name="info">Информация для инициализации</param>
        /// <param name="guidStream">Гуид потока</param>
        /// <param name="executeResult">Результат</param>
        public StartDeviceOnlineRecordResult(StartDeviceOnlineRecordInfo info, Guid guidStream, TaskExecuteResult executeResult)
            : base(executeResult)
        {
            // GuidStream identifies the stream that was started for this recording.
            Info = info;
            // Guid.Empty is used when no stream id is available.
            GuidStream = guidStream;
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="info">Информация для инициализации</param>
        /// <param name="executeResult">Результат</param>
        public StartDeviceOnlineRecordResult(StartDeviceOnlineRecordInfo info, TaskExecuteResult executeResult)
            : this(info, Guid.Empty, executeResult)
        {
           
        }
    }
}
