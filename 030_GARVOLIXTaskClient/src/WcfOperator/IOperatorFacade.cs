using System.Collections.Generic;
using System.ServiceModel;
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.TaskClient.Helpers;
using GARVOLIX.TaskClient.WcfPlayer;

namespace GARVOLIX.TaskClient.WcfOperator
{
    /// <summary>
    /// Интерфейс IOperatorFacade контракта
    /// </summary>
    [ServiceContract]
    public interface IOperatorFacade
    {
        /// <summary>
        /// Запустить задачу
        /// </summary>
        [OperationContract]
        void RunTask(BizTask task);

        /// <summary>
        /// Запустить задачу (асинхронно)
        /// </summary>
        [OperationContract]
        void RunAsyncTask(BizTask task);

        /// <summary>
        /// Открыть окно настроек
        /// </summary>
        [OperationContract]
        void OpenSettingsWindow(int indexTab, int childIndexTab);

        /// <summary>
        /// Открыть окно локального архива
        /// </summary>
        [OperationContract]
        void OpenLocalArchiveWindow(int childIndexTab = 0);

        /// <summary>
        /// Открыть окно Device Archive
        /// </summary>
        [OperationContract]
        void OpenDeviceArchiveWindow(int childIndexTab = 0);

        /// <summary>
        /// Открыть окно NewSurveillance
        /// </summary>
        [OperationContract]
        void OpenNewSurvWindow();

        /// <summary>
        /// Открыть окно тревоги
        /// </summary>
        [OperationContract]
        void OpenAlarmWindow(int monitorNumber);

        /// <summary>
        /// Открыть окно Мониторинга
        /// </summary>
        [OperationContract]
        void OpenMonitoringWindow(bool isOpenExportTab);

        /// <summary>
        /// Получить список открытых окон
        /// </summary>
        [OperationContract]
        List<MenuWindowInfo> GetOpenedWindows();

        /// <summary>
        /// Активировать окно
        /// </summary>
        [OperationContract]
        void ActivateWindow(int number);
    }
}
