using System;

using GARVOLIX.PluginCore.Info.Connect;

namespace GARVOLIX.PluginCore.Results.Connect
{
    /// <summary>
    /// Класс результата выполнения команды подключения к устройству
    /// </summary>
    /// <remarks>
    /// При испоьзование между доменами может возникнуть ошибка с разрешением типов. Тогда <see cref="Info.BaseInfo"/> нужно передача без пространств имен 
    /// </remarks>
    [Serializable]
    public sealed class ConnectToDeviceResult : BaseInformationResult
    {
        /// <summary>
        /// Идентификатор вендора устройства
        /// </summary>
        public int VendorId { get; private set; }

        /// <summary>
        /// Информация о результате подключения к устройству
        /// </summary>
        public ConnectToDeviceInfo ConnectInfo { get; private set; }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="vendorId">Идентификатор вендора устройства</param>
        /// <param name="connectInfo">Информация о результате подключения к устройству</param>
        /// <param name="executeResult">Результат выполнения</param>
        public ConnectToDeviceResult(
            int vendorId,
            ConnectToDeviceInfo connectInfo,
            TaskExecuteResult executeResult)
            : base(executeResult)
        {
            // Vendor id is reported with the result so the caller can tell which vendor handled
            // the connection.
            VendorId = vendorId;
            // The parameter name begins with a non-Latin letter; keep it as is when matching named
            // arguments.
            ConnectInfo = connectInfo;
        }
    }
}
