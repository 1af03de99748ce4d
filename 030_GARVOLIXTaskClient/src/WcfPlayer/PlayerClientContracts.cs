using System;
using System.Collections.Generic;
using System.ServiceModel;
using GARVOLIX.MarshalObjects.Configuration;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.Task.Core.Wcf;
using GARVOLIX.TaskClient.Core.Wcf;
using GARVOLIX.TaskClient.Helpers;
using GARVOLIX.TaskClient.WcfOperator;

namespace GARVOLIX.TaskClient.WcfPlayer
{
    /// <summary>
    /// IPlayerFacade client
    /// </summary>
    public class PlayerFacadeContractContract : PlayerClientContract<IPlayerFacade>, IPlayerFacade
    {
        /// <summary>
        /// Имя endpoint'а
        /// </summary>
        protected override string WcfEndpointName
        {
            // Must equal the name the player process hosts; the base class uses it to build the
            // connection.
            get { return PlayerNetworkConstants.PlayerFacade; }
        }

        #region Реализация IPlayerFacade

        /// <summary>
        /// Задать фильтр каналов при открытии тревоги в другом мониторе
        /// </summary>
        public void SetFilterChannels(List<Guid> channels)
        {
            // The channel list is serialized as a copy and sent to the player process.
            wrapper.Execute(proxy => proxy.SetFilterChannels(channels));
        }

        /// <summary>
        /// Пингануть лекгким клиентом
        /// </summary>
        /// <returns>Возвращает true, если сервер доступен</returns>
        public bool Ping()
        {
            // ExecutePool is used here instead of Execute, so the ping and window activation take
            // the wrapper's pooled path rather than the path used for SetFilterChannels.
            return wrapper.ExecutePool(proxy => proxy.Ping());
        }

        /// <summary>
        /// Активировать окно
        /// </summary>
        /// <returns>Возвращает true, если окна были активированы успешно</returns>
        public bool ActivateWindow(int childIndexTab = 0)
        {
            // This override comes from ISeparateProcessFacade; the return value is whatever the
            // player process reports.
            return wrapper.ExecutePool(proxy => proxy.ActivateWindow(childIndexTab));
        }

        #endregion

        /// <summary>
        /// Конструктор
        /// </summary>
        public PlayerFacadeContractContract()
            : base(TransferMode.Buffered)
        {
        }
    }

    /// <summary>
    /// Класс с endpoint'ом, для подключения к IPlayerFacade контракту
    /// </summary>
    public static class PlayerEndpoint
    {
        private static readonly ClientEndpointElement _config;

        static PlayerEndpoint()
        {
            // The player process is only reachable through a named pipe on the local machine.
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
    /// Менеджер для получения wcf-контракта доступу к IPlayerFacade
    /// </summary>
    public static class PlayerManager
    {
        /// <summary>
        /// Получить wcf-контракт доступу к IPlayerFacade
        /// </summary>
        public static IPlayerFacade GetPlayerFacade()
        {
            // A new client is built on every call, so each caller owns its own wrapper.
            return new PlayerFacadeContractContract();
        }
    }
}
