using System;

using GARVOLIX.PluginCore.Info.Settings;

namespace GARVOLIX.PluginCore.Results.DeviceInformation
{
    /// <summary>
    /// Результат выполнения получения информации об устройстве
    /// </summary>
    [Serializable]
    public sealed class DeviceInformationResult : BaseInformationResult
    {
        /// <summary>
        /// Информация
        /// </summary>
        public DeviceInformationInfo Info { get; private set; }

        /// <summary>
        /// Данные для инициализации
        /// </summary>
        public DeviceInitializationResult InitializationResult { get; private set; }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="info">Информация</param>
        /// <param name="initializationResult">Результат инициализации устройства</param>
        /// <param name="executeResult">Результат выполнения</param>
        public DeviceInformationResult(
            DeviceInformationInfo info,
            DeviceInitializationResult initializationResult, TaskExecuteResult executeResult)
            : base(executeResult)
        {
            // Both the request and the device data are stored as given; either may be null on
            // failure.
            Info = info;
            // Callers should check the base execution result before reading this data.
            InitializationResult = initializationResult;
        }
    }
}
