using System;

using GARVOLIX.PluginCore.Info.Ptz;

namespace GARVOLIX.PluginCore.Results.Ptz
{
    /// <summary>
    /// Результат выполнения команды поворота ПТЗ по горизонтали
    /// </summary>
    [Serializable]
    public class PtzLineScanResult : BaseInformationResult
    {
        /// <summary>
        /// Информация
        /// </summary>
        public PtzLineScanInfo Info { get; private set; }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="info">Информация</param>
        /// <param name="executeResult">Результат выполнения</param>
        public PtzLineScanResult(
            PtzLineScanInfo info,
            TaskExecuteResult executeResult)
            : base(executeResult)
        {
            // The request is echoed back with the outcome held by the base class.
            Info = info;
        }
    }
}
