using System;

using GARVOLIX.PluginCore.Info.Ptz;

namespace GARVOLIX.PluginCore.Results.Ptz
{
    /// <summary>
    /// Результат выполнения команды установки/перехода к заданному пресету
    /// </summary>
    [Serializable]
    public class PtzPresetResult : BaseInformationResult 
    {
        /// <summary>
        /// Информация о команде установки/перехода к заданному пресету
        /// </summary>
        public PtzPresetInfo Info { get; private set; }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="info">Информация о команде установки/перехода к заданному пресету</param>
        /// <param name="executeResult">Результат выполнения</param>
        public PtzPresetResult(
            PtzPresetInfo info,
            TaskExecuteResult executeResult)
            : base(executeResult)
        {
            // The request is echoed back with the outcome held by the base class.
            Info = info;
        }
    }
}
