using System.ServiceModel;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.TaskClient.Core.Wcf;

namespace GARVOLIX.TaskClient.WcfWebSettings
{
    /// <summary>
    /// Интерфейс IWebSettingsFacade контракта
    /// </summary>
    [ServiceContract]
    public interface IWebSettingsFacade : ISeparateProcessFacade
    {
        /// <summary>
        /// Открыть веб-настройки устройства
        /// </summary>
        [OperationContract]
        void OpenDevice(MarshalDevice device);
    }
}
