using System;
using System.Collections.Generic;

namespace GARVOLIX.PluginCore.Results.Settings
{
    /// <summary>
    /// Результат выполнения получения параметров устройства
    /// </summary>
    [Serializable]
    public class SettingsInitializationResult
    {
        /// <summary>
        /// Информация о параметрах
        /// </summary>
        public Dictionary<string, string> SettingsInfo { get; private set; }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="settingsInfo">Информация о параметрах</param>
        public SettingsInitializationResult(
            Dictionary<string, string> settingsInfo)
        {
            // The dictionary is stored by reference and may be null.
            SettingsInfo = settingsInfo;
        }
    }
}
