using System.Collections.Generic;

using GARVOLIX.PluginCore.Info;

namespace GARVOLIX.PluginCore.Base.SessionAutorization
{
    /// <summary>
    /// Интерфейс - описывает коллекцию открытых сенсов клиента.
    /// </summary>
    /// <typeparam name="TS">тип сенса доступа.</typeparam>
    /// <typeparam name="TSID">тип уникального идентификатора сенса</typeparam>
    public interface IBaseSessionHolder<TS, TSID> 
                   where TS : IBaseSessionAutorization<TSID>
    {
        /// <summary>
        /// Метод - выборка всех сенсов из коллекции отрытых.
        /// </summary>
        /// <returns>результат - список сенсов.</returns>
        IEnumerable<TS> GetAll();

        /// <summary>
        /// Метод - выборка сенса по ключу.
        /// </summary>
        /// <param name="sessionKey">ключ - данные сенса авторизации.</param>
        /// <returns>результат - найденный сенс.</returns>
        TS GetByKey(ISessionKey sessionKey);

        /// <summary>
        /// Метод - выбора закрытого сенса по ключу.
        /// </summary>
        /// <param name="sessionKey">ключ - данные сенса авторизации.</param>
        /// <returns>результат - найденный закрытый сенс.</returns>
        TS GetRemovedByKey(ISessionKey sessionKey);

        /// <summary>
        /// Метод - выборка ключа карты по уникальному идентификатору сенса.
        /// </summary>
        /// <param name="sessionId">уникальный идентификатор сеанса.</param>
        /// <returns>результат - карты ключей сенсов.</returns>
        IEnumerable<ISessionKey> GetKeysBySessionId(TSID sessionId);

        /// <summary>
        /// Метод - выборка ключа карты по краткой информации об устройстве.
        /// </summary>
        /// <param name="deviceInfo">информация - данные устройства.</param>
        /// <returns>результат - карты ключей сенсов.</returns>
        IEnumerable<ISessionKey> GetKeysByParams(DeviceInfo deviceInfo);

        /// <summary>
        /// Метод - выборка ключа карты по краткой информации об сессии.
        /// </summary>
        /// <param name="deviceInfo">информация - данные устройства.</param>
        /// <param name="streamInfo">информация - данные потока.</param>
        /// <returns>результат - карты ключей сенсов.</returns>
        IEnumerable<ISessionKey> GetKeysByParams(DeviceInfo deviceInfo, StreamInfo streamInfo);

        /// <summary>
        /// Метод - выборка ключа закрытой карты по уникальному идентификатору сенса.
        /// </summary>
        /// <param name="sessionId">уникальный идентификатор сеанса.</param>
        /// <returns>результат - карты ключей сенсов.</returns>
        IEnumerable<ISessionKey> GetRemovedKeysBySessionId(TSID sessionId);

        /// <summary>
        /// Метод - выборка ключа закрытой карты по краткой информации об устройстве.
        /// </summary>
        /// <param name="deviceInfo">информация - данные устройства.</param>
        /// <returns>результат - карты ключей сенсов.</returns>
        IEnumerable<ISessionKey> GetRemovedKeysByParams(DeviceInfo deviceInfo);

        /// <summary>
        /// Метод - выборка ключа закрытой карты по краткой информации об сессии.
        /// </summary>
        /// <param name="deviceInfo">информация - данные устройства.</param>
        /// <param name="streamInfo">информация - данные потока.</param>
        /// <returns>результат - карты ключей сенсов.</returns>
        IEnumerable<ISessionKey> GetRemovedKeysByParams(DeviceInfo deviceInfo, StreamInfo streamInfo);

        /// <summary>
        /// Метод - добавить или обновить запись.
        /// </summary>
        /// <param name="sessionKey">ключ - данные сенса авторизации.</param>
        /// <param name="value">сенс.</param>
        void AddOrUpdate(ISessionKey sessionKey, TS value);

        /// <summary>
        /// Метод - удаление записи по ключу.
        /// </summary>
        /// <param name="sessionKey">ключ - данные сенса авторизации.</param>
        void RemoveByKey(ISessionKey sessionKey);

        /// <summary>
        /// Метод - выборка и перенос закрытого сенса, по ключу в открытый сенс.
        /// </summary>
        /// <param name="sessionKey">ключ - данные сенса авторизации.</param>
        TS FromRemovedToOpenedSession(ISessionKey sessionKey); 

        /// <summary>
        /// Метод добавления открытого сенса в закрытый сенс.
        /// </summary>
        /// <param name="sessionKey">ключ - данные сенса авторизации.</param>
        void AddOpenedToRemoveSession(ISessionKey sessionKey);
       
        /// <summary>
        /// Метод - выборы закрытых сенсов по таймауту.
        /// </summary>
        /// <param name="second">время в секундах.</param>
        /// <returns>результат - список сессий.</returns>
        IEnumerable<TS> GetRemovedSessions(System.TimeSpan second);
    }
}
