using System;

using GARVOLIX.PluginCore.Info.Streams;

namespace GARVOLIX.PluginCore.Results.Streams
{
    /// <summary>
    /// Результат выполнения команды получения данных о видеопотоке
    /// </summary>
    [Serializable]
    public class CurrentStreamResult : BaseInformationResult
    {
        /// <summary>
        /// Информация о статусе
        /// </summary>
        public CurrentStreamInfo Info { get; private set; }

        /// <summary>
        /// Данные видеопотока
        /// </summary>
        public CurrentStreamParameters Parameters { get; private set; }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="info">Информация о статусе</param>
        /// <param name="parameters">Данные видеопотока</param>
        /// <param name="executeResult">Результат выполнения</param>
        public CurrentStreamResult(
            CurrentStreamInfo info,
            CurrentStreamParameters parameters, TaskExecuteResult executeResult)
            : base(executeResult)
        {
            // Parameters may be null if the stream could not be queried.
            Info = info;
            Parameters = parameters;
        }
    }
}
