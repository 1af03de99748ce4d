using System.Collections.Generic;

using GARVOLIX.PluginCore.Info;

namespace GARVOLIX.PluginCore.Base.Streams
{
    /// <summary>
    /// Интерфейс - описывает коллекцию работынх потоков с устройством.
    /// </summary>
    /// <typeparam name="TSID">тип уникального идентификатора сесии.</typeparam>
    /// <typeparam name="TS">тип управления потоком.</typeparam>
    public interface IBaseStreamHolder<TSID, TS>
          where TS : class, IBaseStream<TSID>
    {
        /// <summary>
        ///  Метод - выборка потока по ключу.
        /// </summary>
        /// <param name="key">ключ - уникальный идентификатор сессии.</param>
        /// <returns>результат - выбранный поток.</returns>
        TS GetByKey(TSID key);

        /// <summary>
        /// Метод - выбоарка закрытого потока по ключу.
        /// </summary>
        /// <param name="key">ключ - уникальный идентификатор сессии.</param>
        /// <returns>результат - найденный закрытый поток.</returns>
        TS GetRemovedByKey(TSID key);

        /// <summary>
        /// Метод - получения всех потоков.
        /// </summary>
        /// <returns>результат - список открытых потоков.</returns>
        IEnumerable<TS> GetAllValues();

        /// <summary>
        /// Метод - получения открытых потоков по краткой информации об устройстве.
        /// </summary>
        /// <param name="deviceInfo">информация - данные устройства.</param>
        /// <returns>результат - список потоков.</returns>
        IEnumerable<TS> GetAllValuesByParams(DeviceInfo deviceInfo);

        /// <summary>
        /// Метод - получения открытых потоков по краткой информации об устройстве.
        /// </summary>
        /// <param name="deviceInfo">информация - данные устройства.</param>
        /// <param name="streamInfo">информация - данные потока.</param>
        /// <returns>результат - список потоков.</returns>
        IEnumerable<TS> GetAllValuesByParams(DeviceInfo deviceInfo, StreamInfo streamInfo);

        /// <summary>
        /// Метод - получения закрытых потоков по краткой информации об устройстве.
        /// </summary>
        /// <param name="deviceInfo">информация - данные устройства.</param>
        /// <returns>результат - список потоков.</returns>
        IEnumerable<TS> GetAllRemovedValuesByParams(DeviceInfo deviceInfo);

        /// <summary>
        /// Метод - получения закрытых потоков по краткой информации об устройстве.
        /// </summary>
        /// <param name="deviceInfo">информация - данные устройства.</param>
        /// <param name="streamInfo">информация - данные потока.</param>
        /// <returns>результат - список потоков.</returns>
        IEnumerable<TS> GetAllRemovedValuesByParams(DeviceInfo deviceInfo, StreamInfo streamInfo);

        /// <summary>
        /// Метод - добавление нового потока в словарь.
        /// </summary>
        /// <param name="key">ключ - уникальный идентификатор сессии.</param>
        /// <param name="value">поток управления.</param>
        void AddStream(TSID key, TS value);

        /// <summary>
        /// Метод - удаление потока по ключу.
        /// </summary>
        /// <param name="key">ключ - уникальный идентификатор сессии.</param>
        void RemoveByKey(TSID key);

        /// <summary>
        /// Метод - выбор закрытого потока и перенос на работающие.
        /// </summary>
        /// <param name="sessionKey">ключ - уникальный идентификатор сессии.</param>
        TS FromRemovedToOpenedStream(TSID sessionKey);
  
        /// <summary>
        /// Метод - перенос открытой сессии в закрытку.
        /// </summary>
        /// <param name="sessionKey">ключ - уникальный идентификатор сессии.</param>
        void AddOpenedToRemovedStream(TSID sessionKey);

        /// <summary>
        /// Метод - выборка закрытых потоков по таймауту.
        /// </summary>
        /// <param name="second">время в секундах.</param>
        /// <returns>результат - список потоков.</returns>
        IEnumerable<TS> GetRemovedStreams(System.TimeSpan second);
    }
}
