using System;

using GARVOLIX.PluginCore.Info;

namespace GARVOLIX.PluginCore.Results
{
    /// <summary>
    /// Класс результата выполнения команды удаления экземпляра объекта устройства
    /// </summary>
    /// <remarks>
    /// При испоьзование между доменами может возникнуть ошибка с разрешением типов. Тогда <see cref="BaseInfo"/> нужно передача без пространств имен 
    /// </remarks>
    [Serializable]
    public class DisposeDeviceResult : BaseInformationResult
    {
        /// <summary>
        /// Информация об устройстве
        /// </summary>
        public DeviceInfo DeviceInfo { get; private set; }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="deviceInfo">Информация об устройстве</param>
        /// <param name="executeResult">Результат выполнения</param>
        public DisposeDeviceResult(
            DeviceInfo deviceInfo,
            TaskExecuteResult executeResult)
            : base(executeResult)
        {
            // Identifies which device instance was disposed; null is not rejected.
            DeviceInfo = deviceInfo;
        }
    }
}
