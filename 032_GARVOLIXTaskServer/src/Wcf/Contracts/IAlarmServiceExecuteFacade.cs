using System;
using System.ServiceModel;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Sources;

namespace GARVOLIX.TaskServer.Wcf.Contracts
{
    /// <summary>
    /// Интерфейс для сервера Wcf.
    /// <para>Предоставляет методы для запуска правил, использующихся в системе тревожного оповещения.</para>
    /// </summary>
    [ServiceContract]
    public interface IAlarmServiceExecuteFacade
    {
        /// <summary>
        /// Выполнить правило для источника детекции.
        /// </summary>
        /// <param name="source">Источник детекции.</param>
        /// <param name="date">Дата срабатывания источника.</param>
        [OperationContract(Name = "StartSyncDetection")]
        void StartSync(MarshalAlarmSourceDetection source, DateTime date);

        /// <summary>
        /// Выполнить асинхронно правило для источника детекции.
        /// </summary>
        /// <param name="source">Источник детекции.</param>
        /// <param name="date">Дата срабатывания источника.</param>
        [OperationContract(Name = "StartAsyncDetection")]
        void StartAsync(MarshalAlarmSourceDetection source, DateTime date);

        /// <summary>
        /// Выполнить правило для источника с датчика.
        /// </summary>
        /// <param name="source">Источник с датчика.</param>
        /// <param name="date">Дата срабатывания источника.</param>
        [OperationContract(Name = "StartSyncInput")]
        void StartSync(MarshalAlarmSourceInput source, DateTime date);

        /// <summary>
        /// Выполнить асинхронно правило для источника с датчика.
        /// </summary>
        /// <param name="source">Источник с датчика.</param>
        /// <param name="date">Дата срабатывания источника.</param>
        [OperationContract(Name = "StartAsyncInput")]
        void StartAsync(MarshalAlarmSourceInput source, DateTime date);

        /// <summary>
        /// Выполнить правило для внешнего источника.
        /// </summary>
        /// <param name="source">Внешний источник.</param>
        /// <param name="date">Дата срабатывания источника.</param>
        /// <param name="externalEvent">Идентификатор внешнего источника.</param>
        [OperationContract(Name = "StartSyncExternal")]
        void StartSync(MarshalAlarmSourceExternal source, DateTime date, Guid externalEvent);

        /// <summary>
        /// Выполнить асинхронно правило для внешнего источника.
        /// </summary>
        /// <param name="source">Внешний источник.</param>
        /// <param name="date">Дата срабатывания источника.</param>
        /// <param name="externalEvent">Идентификатор внешнего источника.</param>
        [OperationContract(Name = "StartAsyncExternal")]
        void StartAsync(MarshalAlarmSourceExternal source, DateTime date, Guid externalEvent);

        /// <summary>
        /// Выполнить правило.
        /// </summary>
        /// <param name="rule">Правило.</param>
        /// <param name="date">Дата срабатывания .</param>
        /// <param name="externalEvent">Идентификатор внешнего источника.</param>
        [OperationContract(Name = "StartRuleSync")]
        void StartSync(MarshalAlarmRule rule, DateTime date, Guid externalEvent);

        /// <summary>
        /// Выполнить правило асинхронно.
        /// </summary>
        /// <param name="rule">Правило.</param>
        /// <param name="date">Дата срабатывания .</param>
        /// <param name="externalEvent">Идентификатор внешнего источника.</param>
        [OperationContract(Name = "StartRuleAsync")]
        void StartAsync(MarshalAlarmRule rule, DateTime date, Guid externalEvent);

        /// <summary>
        /// Остановить правила для источника детекции асинхронно.
        /// </summary>
        /// <param name="source">Источник детекции.</param>
        /// <param name="date">Дата, по которую необходимо остановить правила.</param>
        [OperationContract(Name = "StopAsyncDetection")]
        void StopAsync(MarshalAlarmSourceDetection source, DateTime date);

        /// <summary>
        /// Остановить правила для источника детекции.
        /// </summary>
        /// <param name="source">Источник детекции.</param>
        /// <param name="date">Дата, по которую необходимо остановить правила.</param>
        [OperationContract(Name = "StopSyncDetection")]
        void StopSync(MarshalAlarmSourceDetection source, DateTime date);

        /// <summary>
        /// Остановить правила для источника с датчика асинхронно.
        /// </summary>
        /// <param name="source">Источник с датчика.</param>
        /// <param name="date">Дата, по которую необходимо остановить правила.</param>
        [OperationContract(Name = "StopAsyncInput")]
        void StopAsync(MarshalAlarmSourceInput source, DateTime date);

        /// <summary>
        /// Остановить правила для источника с датчика.
        /// </summary>
        /// <param name="source">Источник с датчика.</param>
        /// <param name="date">Дата, по которую необходимо остановить правила.</param>
        [OperationContract(Name = "StopSyncInput")]
        void StopSync(MarshalAlarmSourceInput source, DateTime date);

        /// <summary>
        /// Остановить правила для внещнего источника асинхронно.
        /// </summary>
        /// <param name="source">Внещний источник.</param>
        /// <param name="date">Дата, по которую необходимо остановить правила.</param>
        [OperationContract(Name = "StopAsyncExternal")]
        void StopAsync(MarshalAlarmSourceExternal source, DateTime date);

        /// <summary>
        /// Остановить правила для внещнего источника.
        /// </summary>
        /// <param name="source">Внещний источник.</param>
        /// <param name="date">Дата, по которую необходимо остановить правила.</param>
        [OperationContract(Name = "StopSyncExternal")]
        void StopSync(MarshalAlarmSourceExternal source, DateTime date);
    }
}
