using System;

using GARVOLIX.PluginCore.Info.Streams;

namespace GARVOLIX.PluginCore.Results.Streams
{
    /// <summary>
    /// Результат выполнения команды запуска потока
    /// </summary>
    [Serializable]
    public class StartStreamResult : BaseInformationResult
    {
        /// <summary>
        /// Информация о потоке
        /// </summary>
        public StartStreamInfo StreamInfo { get; private set; }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="streamInfo">Информация о потоке</param>
        /// <param name="executeResult">Результат выполнения</param>
        public StartStreamResult(
            StartStreamInfo streamInfo,
            TaskExecuteResult executeResult)
            : base(executeResult)
        {
            // The start request is echoed back with the outcome held by the base class.
            StreamInfo = streamInfo;
        }
    }
}
