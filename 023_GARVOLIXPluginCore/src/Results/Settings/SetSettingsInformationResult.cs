using System;

using GARVOLIX.PluginCore.Info.Settings;

namespace GARVOLIX.PluginCore.Results.Settings
{
    /// <summary>
    /// Результат установки параметров устройства
    /// </summary>
    [Serializable]
    public class SetSettingsInformationResult : BaseInformationResult
    {
        /// <summary>
        /// Информация
        /// </summary>
        public SetSettingsInformationInfo Info { get; private set; }

        /// <summary>
        /// Результат инициализации
        /// </summary>
        public SetSettingsInitializationResult SettingsInitializationResult { get; private set; }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="info">Информация</param>
        /// <param name="settingsInitializationResult">Результат инициализации</param>
        /// <param name="executeResult">Результат выполнения</param>
        public SetSettingsInformationResult(
            SetSettingsInformationInfo info,
            SetSettingsInitializationResult settingsInitializationResult, TaskExecuteResult executeResult)
            : base(executeResult)
        {
            // Both parts are stored as given; the initialization result may be null on failure.
            this.Info = info;
            this.SettingsInitializationResult = settingsInitializationResult;

        }
    }
}
