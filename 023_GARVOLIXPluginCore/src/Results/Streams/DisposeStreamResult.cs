using System;

using GARVOLIX.PluginCore.Info;

namespace GARVOLIX.PluginCore.Results.Streams
{
    /// <summary>
    /// Класс результата выполнения команды удаления экземпляра объекта устройства
    /// </summary>
    /// <remarks>
    /// При испоьзование между доменами может возникнуть ошибка с разрешением типов. Тогда <see cref="BaseInfo"/> нужно передача без пространств имен 
    /// </remarks>
    [Serializable]
    public class DisposeStreamResult : BaseInformationResult
    {
        /// <summary>
        /// Информация об устройстве
        /// </summary>
        public DeviceInfo DeviceInfo { get; private set; }

        /// <summary>
        /// Информация о потоке 
        /// </summary>
        public StreamInfo StreamInfo { get; private set; }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="deviceInfo">Информация об устройстве</param>
        /// <param name="streamInfo">Информация о потоке </param>
        /// <param name="executeResult">Результат выполнения</param>
        public DisposeStreamResult(
            DeviceInfo deviceInfo,
            StreamInfo streamInfo,
            TaskExecuteResult executeResult)
            : base(executeResult)
        {
            // Identifies which device and stream were disposed; neither is checked for null.
            DeviceInfo = deviceInfo;
            StreamInfo = streamInfo; 
        }
    }
}
