using System;

using GARVOLIX.PluginCore.Info.Ptz;

namespace GARVOLIX.PluginCore.Results.Ptz
{
    /// <summary>
    /// Результат выполнения команды управления обходом
    /// </summary>
    [Serializable]
    public class PtzTourResult : BaseInformationResult 
    {
        /// <summary>
        /// Информация о команде управления обходом
        /// </summary>
        public PtzTourInfo Info { get; private set; }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="info">Информация о команде управления обходом</param>
        /// <param name="executeResult">Результат выполнения</param>
        public PtzTourResult(
            PtzTourInfo info,
            TaskExecuteResult executeResult)
            : base(executeResult)
        {
            // The request is echoed back with the outcome held by the base class.
            Info = info;
        }
    }
}
