using System;

using GARVOLIX.PluginCore.Info.Ptz;

namespace GARVOLIX.PluginCore.Results.Ptz
{
    /// <summary>
    /// Результат выполнения команды изменения положения PTZ
    /// </summary>
    [Serializable]
    public class PtzMoveOperationResult : BaseInformationResult
    {
        /// <summary>
        /// Данные команды изменения положения PTZ
        /// </summary>
        public PtzMoveOperationInfo Info { get; private set; }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="info">Информация</param>
        /// <param name="executeResult">Результат выполнения</param>
        public PtzMoveOperationResult(
            PtzMoveOperationInfo info,
            TaskExecuteResult executeResult)
            : base(executeResult)
        {
            // The request is echoed back with the outcome held by the base class.
            Info = info;
        }
    }
}
