using System;

using GARVOLIX.PluginCore.Info.Ptz;

namespace GARVOLIX.PluginCore.Results.Ptz
{
    /// <summary>
    /// Результат выполнения получения информации о данные ПТЗ
    /// </summary>
    [Serializable]
    public class PtzInformationResult: BaseInformationResult 
    {
        /// <summary>
        /// Данные ПТЗ
        /// </summary>
        public PtzInformationInfo Info { get; private set; }

        /// <summary>
        /// Данные для инициализации ПТЗ
        /// </summary>
        public PtzInitializationResult PtzResult { get; private set; }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="info">Данные ПТЗ</param>
        /// <param name="ptzResult">Данные для инициализации ПТЗ</param>
        /// <param name="executeResult">Результат выполнения</param>
        public PtzInformationResult(
            PtzInformationInfo info,
            PtzInitializationResult ptzResult, TaskExecuteResult executeResult)
            : base(executeResult)
        {
            // Info and PtzResult are stored as given; PtzResult may be null when the query fails.
            Info = info;
            PtzResult = ptzResult;
        }
    }
}
