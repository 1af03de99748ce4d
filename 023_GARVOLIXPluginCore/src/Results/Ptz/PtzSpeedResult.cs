using System;

using GARVOLIX.PluginCore.Info.Ptz;

namespace GARVOLIX.PluginCore.Results.Ptz
{
    /// <summary>
    /// Результат выполнения команды установки скорости ПТЗ
    /// </summary>
    [Serializable]
    public class PtzSpeedResult : BaseInformationResult
    {
        /// <summary>
        /// Информация
        /// </summary>
        public PtzSpeedInfo Info { get; private set; }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="info">Информация</param>
        /// <param name="executeResult">Результат выполнения</param>
        public PtzSpeedResult(
            PtzSpeedInfo info,
            TaskExecuteResult executeResult)
            : base(executeResult)
        {
            // The request is echoed back with the outcome held by the base class.
            Info = info;
        }
    }
}
