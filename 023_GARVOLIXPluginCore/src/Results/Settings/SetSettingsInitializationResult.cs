using System;
using System.Collections.Generic;

namespace GARVOLIX.PluginCore.Results.Settings
{
    /// <summary>
    /// Результат инициализации параметров
    /// </summary>
    [Serializable]
    public sealed class SetSettingsInitializationResult
    {
        /// <summary>
        /// Коллекция результатов
        /// </summary>
        public IEnumerable<SetSettingsResult> ResultCollection { get; private set; }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="resultCollection">Коллекция результатов</param>
        public SetSettingsInitializationResult(IEnumerable<SetSettingsResult> resultCollection)
        {
            // Stored as given, with no empty default, so this may be null.
            ResultCollection = resultCollection;
        }
    }
}
