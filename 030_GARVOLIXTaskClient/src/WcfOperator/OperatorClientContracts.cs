using System.Collections.Generic;
using System.ServiceModel;
using GARVOLIX.MarshalObjects.Configuration;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.Task.Core.Wcf;
using GARVOLIX.TaskClient.Helpers;
using GARVOLIX.TaskClient.WcfPlayer;

namespace GARVOLIX.TaskClient.WcfOperator
{
    /// <summary>
    /// IOperatorFacade client
    /// </summary>
    public class OperatorFacadeContractContract : PlayerClientContract<IOperatorFacade>, IOperatorFacade
    {
        /// <summary>
        /// Имя endpoint'а
        /// </summary>
        protected override string WcfEndpointName
        {
            // The endpoint name selects which service this client binds to; it must match the name
            // the operator process hosts, or calls reach no service.
            get { return OperatorNetworkConstants.OperatorFacade; }
        }

        #region Реализация IOperatorFacade

        /// <summary>
        /// Запустить задачу
        /// </summary>
        public void RunTask(BizTask task)
        {
            // Every call goes through the wrapper, which owns the channel; this class never holds
            // a proxy itself.
            wrapper.Execute(proxy => proxy.RunTask(task));
        }

        /// <summary>
        /// Запустить задачу (асинхронно)
        /// </summary>
        public void RunAsyncTask(BizTask task)
        {
            // Only the operation name differs from RunTask; how either one runs on the far side is
            // decided by that process.
            wrapper.Execute(proxy => proxy.RunAsyncTask(task));
        }

        /// <summary>
        /// Открыть окно настроек
        /// </summary>
        public void OpenSettingsWindow(int indexTab, int childIndexTab)
        {
            wrapper.Execute(proxy => proxy.OpenSettingsWindow(indexTab, childIndexTab));
        }

        /// <summary>
        /// Открыть окно локального архива
        /// </summary>
        public void OpenLocalArchiveWindow(int childIndexTab = 0)
        {
            // The default of zero applies only to direct C# callers; over the wire the argument is
            // always sent as given.
            wrapper.Execute(proxy => proxy.OpenLocalArchiveWindow(childIndexTab));
        }

        /// <summary>
        /// Открыть окно Device Archive
        /// </summary>
        public void OpenDeviceArchiveWindow(int childIndexTab = 0)
        {
            wrapper.Execute(proxy => proxy.OpenDeviceArchiveWindow(childIndexTab));
        }

        /// <summary>
        /// Открыть окно NewSurveillance
        /// </summary>
        public void OpenNewSurvWindow()
        {
            wrapper.Execute(proxy => proxy.OpenNewSurvWindow());
        }

        /// <summary>
        /// Открыть окно тревоги
        /// </summary>
        public void OpenAlarmWindow(int monitorNumber)
        {
            wrapper.Execute(proxy => proxy.OpenAlarmWindow(monitorNumber));
        }

        /// <summary>
        /// Открыть окно Мониторинга
        /// </summary>
        public void OpenMonitoringWindow(bool isOpenExportTab)
        {
            wrapper.Execute(proxy => proxy.OpenMonitoringWindow(isOpenExportTab));
        }

        /// <summary>
        /// Получить список открытых окон
        /// </summary>
        public List<MenuWindowInfo> GetOpenedWindows()
        {
            // The list comes back as a serialized copy, so changing it does not affect the windows
            // in the operator process.
            return wrapper.Execute(proxy => proxy.GetOpenedWindows());
        }

        /// <summary>
        /// Активировать окно
        /// </summary>
        public void ActivateWindow(int number)
        {
            wrapper.Execute(proxy => proxy.ActivateWindow(number));
        }

        #endregion

        /// <summary>
        /// Конструктор
        /// </summary>
        public OperatorFacadeContractContract()
            : base(TransferMode.Buffered)
        {
        }
    }

    /// <summary>
    /// Класс с endpoint'ом, для подключения к IOperatorFacade контракту
    /// </summary>
    public static class OperatorEndpoint
    {
        /// <summary>
        /// One shared, read-only configuration is used by every operator client in this process.
        /// </summary>
        private static readonly ClientEndpointElement _config;

        static OperatorEndpoint()
        {
            // Loopback address with named pipes, so the operator facade can only be reached from
            // the same machine.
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
    /// Менеджер для получения wcf-контракта доступу к IOperatorFacade
    /// </summary>
    public static class OperatorManager
    {
        /// <summary>
        /// Получить wcf-контракт доступу к IOperatorFacade
        /// </summary>
        public static IOperatorFacade GetOperatorFacade()
        {
            // Each call builds a new client with its own wrapper; callers should not expect a
            // shared connection.
            return new OperatorFacadeContractContract();
        }
    }
}
