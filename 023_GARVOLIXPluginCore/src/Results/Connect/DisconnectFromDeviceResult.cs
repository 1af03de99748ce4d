using System;

using GARVOLIX.PluginCore.Info.Connect;

namespace GARVOLIX.PluginCore.Results.Connect
{
    /// <summary>
    /// Результат выполнения команды отключения от устройства
    /// </summary>
    [Serializable]
    public class DisconnectFromDeviceResult: BaseInformationResult 
    {
        /// <summary>
        /// Информация результата о отключения от устройства
        /// </summary>
        public DisconnectFromDeviceInfo DisconnectInfo { get; private set; }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="disconnectInfo">Информация результата о отключения от устройства</param>
        /// <param name="executeResult">Результат выполнения</param>
        public DisconnectFromDeviceResult(DisconnectFromDeviceInfo disconnectInfo, TaskExecuteResult executeResult)
            : base(executeResult)
        {
            // The disconnect request is echoed back with the outcome held by the base class.
            DisconnectInfo = disconnectInfo;
        }
    }
}
