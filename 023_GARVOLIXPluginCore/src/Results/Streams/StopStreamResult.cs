using System;

using GARVOLIX.PluginCore.Info.Streams;

namespace GARVOLIX.PluginCore.Results.Streams
{
    /// <summary>
    /// Результат выполнения команды остановки потока
    /// </summary>
    [Serializable]
    public class StopStreamResult : BaseInformationResult
    {
        /// <summary>
        /// Информация о потоке
        /// </summary>
        public StopStreamInfo StreamInfo { get; private set; }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="streamInfo">Информация о потоке</param>
        /// <param name="executeResult">Результат выполнения</param>
        public StopStreamResult(
            StopStreamInfo streamInfo,
            TaskExecuteResult executeResult)
            : base(executeResult)
        {
            // The stop request is echoed back with the outcome held by the base class.
            StreamInfo = streamInfo;
        }
    }
}
