using System;

using GARVOLIX.PluginCore.Info.Connect;

namespace GARVOLIX.PluginCore.Results.Connect
{
    /// <summary>
    /// Результат выполнения команды отключения от видеопотока
    /// </summary>
    [Serializable]
    public class DisconnectFromStreamResult : BaseInformationResult
    {
        /// <summary>
        /// Информация результата о отключения от видеопотока
        /// </summary>
        public DisconnectFromStreamInfo DisconnectInfo { get; private set; }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="disconnectInfo">Информация результата о отключения от видеопотока</param>
        /// <param name="executeResult">Результат выполнения</param>
        public DisconnectFromStreamResult(DisconnectFromStreamInfo disconnectInfo, TaskExecuteResult executeResult)
            : base(executeResult)
        {
            // The disconnect request is echoed back with the outcome held by the base class.
            DisconnectInfo = disconnectInfo;
        }
    }
}
