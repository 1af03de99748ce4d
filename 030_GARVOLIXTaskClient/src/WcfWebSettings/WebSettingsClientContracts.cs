using System.ServiceModel;
using GARVOLIX.MarshalObjects.Configuration;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.Task.Core.Wcf;
using GARVOLIX.TaskClient.WcfOperator;
using GARVOLIX.TaskClient.WcfPlayer;

namespace GARVOLIX.TaskClient.WcfWebSettings
{
    /// <summary>
    /// Фасад для WebSettingsEndpoint
    /// </summary>
    public abstract class WebSettingsClientContract<T>
        where T : class
    {
        /// <summary>
        /// Set once in the constructor and used by derived clients for every call.
        /// </summary>
        protected ProxyWrapper<T> wrapper;

        /// <summary>
        /// Имя endpoint'а
        /// </summary>
        protected abstract string WcfEndpointName { get; }

        /// <summary>
        /// The constructor reads the abstract WcfEndpointName while the base class is still being
        /// built, so an override must not depend on fields of the derived class, which are not set
        /// yet.
        /// </summary>
        protected WebSettingsClientContract(TransferMode transferMode = TransferMode.Buffered)
        {
            // Always uses the web settings endpoint, whatever the derived type, so any derived
            // class connects to the same local pipe configuration.
            wrapper = new ProxyWrapper<T>(WebSettingsEndpoint.EndPoint, WcfEndpointName, transferMode);
        }
    }

    /// <summary>
    /// IWebSettingsFacade client
    /// </summary>
    public class WebSettingsFacadeContractContract : WebSettingsClientContract<IWebSettingsFacade>, IWebSettingsFacade
    {
        /// <summary>
        /// Имя endpoint'а
        /// </summary>
        protected override string WcfEndpointName
        {
            // Must match the name hosted by the web settings process.
            get { return WebSettingsNetworkConstants.WebSettingsFacade; }
        }

        #region Реализация IWebSettingsFacade

        /// <summary>
        /// Открыть веб-настройки устройства
        /// </summary>
        public void OpenDevice(MarshalDevice device)
        {
            // The device is serialized and sent as a copy; changes on the far side do not come
            // back.
            wrapper.Execute(proxy => proxy.OpenDevice(device));
        }

        /// <summary>
        /// Пингануть лекгким клиентом
        /// </summary>
        /// <returns>Возвращает true, если сервер доступен</returns>
        public bool Ping()
        {
            // Like the player client, Ping and ActivateWindow go through ExecutePool, while
            // OpenDevice uses Execute.
            return wrapper.ExecutePool(proxy => proxy.Ping());
        }

        /// <summary>
        /// Активировать окно
        /// </summary>
        /// <returns>Возвращает true, если окна были активированы успешно</returns>
        public bool ActivateWindow(int childIndexTab = 0)
        {
            return wrapper.ExecutePool(proxy => proxy.ActivateWindow(childIndexTab));
        }

        #endregion

        /// <summary>
        /// Конструктор
        /// </summary>
        public WebSettingsFacadeContractContract()
            : base(TransferMode.Buffered)
        {
        }
    }

    /// <summary>
    /// Класс с endpoint'ом, для подключения к IWebSettingsFacade контракту
    /// </summary>
    public static class WebSettingsEndpoint
    {
        private static readonly ClientEndpointElement _config;

        static WebSettingsEndpoint()
        {
            // Loopback plus net.pipe keeps the web settings facade local to this machine.
            _config = new ClientEndpointElement
                          {
                              Ip = "127.0.0.1",
                              Protocol = "net.pipe"
                          };
        }

        /// <summary>
        /// Конфигурация для endpoint'а
        /// </summary>
        public static ClientEndpointElement EndPoint
        {
            get { return _config; }
        }
    }

    /// <summary>
    /// Менеджер для получения wcf-контракта доступу к IWebSettingsFacade
    /// </summary>
    public static class WebSettingsManager
    {
        /// <summary>
        /// Получить wcf-контракт доступу к IWebSettingsFacade
        /// </summary>
        public static IWebSettingsFacade GetWebSettingsFacade()
        {
            // Every call returns a new client; nothing is cached between calls.
            return new WebSettingsFacadeContractContract();
        }
    }
}
