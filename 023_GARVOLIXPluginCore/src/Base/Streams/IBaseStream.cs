using System.Threading;
using System.Threading.Tasks;

using GARVOLIX.PluginCore.Base.Streams.Results;
using GARVOLIX.PluginCore.Base.SessionAutorization.Results;
using GARVOLIX.PluginCore.Info;
using GARVOLIX.PluginCore.Info.Streams.Observers;

namespace GARVOLIX.PluginCore.Base.Streams
{
    /// <summary>
    /// Интерфейс - описывает поток видео.
    /// </summary>
    /// <typeparam name="TSID">тип уникального идентификатора сесии.</typeparam>
    public interface IBaseStream<TSID> : IStreamObservable, System.IDisposable
    {
        /// <summary>
        /// Свойство - краткая информация о стриме.
        /// </summary>     
        StreamInfo StreamInfo { get; }

        /// <summary>
        /// Свойство - краткая информация об устройстве.
        /// </summary>     
        DeviceInfo DeviceInfo { get; }

        /// <summary>
        /// Свойство - уникальный идентификатор сессии.
        /// </summary>     
        TSID SessionId { get; }

        /// <summary>
        /// Свойство - указатель на то существует ли работающий стрим.
        /// </summary>     
        bool IsStarted { get; }

        /// <summary>
        /// Метод проверки на существование поток.
        /// </summary>
        /// <param name="deviceInfo">данные - информация об устройстве.</param>
        /// <param name="streamInfo">данные - информация о потоке.</param>
        /// <returns>результат - true если поток существует, false если нет.</returns>
        bool Contains(DeviceInfo deviceInfo, StreamInfo streamInfo = null);    

        /// <summary>
        /// Метод - старт работы потока видео.
        /// </summary>
        /// <param name="session">данные - открытая сессия авторизации.</param>
        /// <param name="streamObserver">сервис - уведомления ссессии о операциях потока.</param>
        /// <param name="token">токен отмены операции.</param>
        /// <returns>результат - результат работы потока.</returns>
        Task<IStreamStartResult<TSID>> StartAsync(
            ISessionStartResult<TSID> session, IStreamObserver streamObserver,
            CancellationToken token);

        /// <summary>
        /// Метод - старт работы потока видео.
        /// </summary>
        /// <param name="session">данные - открытая сессия авторизации.</param>
        /// <param name="streamObserver">сервис - уведомления ссессии о операциях потока.</param>
        /// <param name="token">токен отмены операции.</param>
        /// <returns>результат - результат работы потока.</returns>
        IStreamStartResult<TSID> Start(
            ISessionStartResult<TSID> session, 
            IStreamObserver streamObserver, CancellationToken token);

        /// <summary>
        /// Метод - остановки работы потока видео.
        /// </summary>
        /// <param name="streamObserver">сервис - уведомления ссессии о операциях потока.</param>
        /// <param name="token">токен отмены операции.</param>
        /// <returns>результат - остановки работы потока.</returns>
        Task<IStreamStopResult<TSID>> StopAsync(
            IStreamObserver streamObserver, CancellationToken token);

        /// <summary>
        /// Метод - остановки работы потока видео.
        /// </summary>
        /// <param name="streamObserver">сервис - уведомления ссессии о операциях потока.</param>
        /// <param name="token">токен отмены операции.</param>
        /// <returns>результат - остановки работы потока.</returns>
        IStreamStopResult<TSID> Stop(
            IStreamObserver streamObserver, CancellationToken token);

        /// <summary>
        /// Метод - запрос о текущем стриме устройства.
        /// </summary>      
        /// <param name="token">токен отмены операции.</param>
        /// <returns>результат - информация о текущем стриме </returns>
        Task<ICurrentStreamInfoResult> GetCurrentStreamInformationAsync(
            CancellationToken token);

        /// <summary>
        /// Метод - запрос о текущем стриме устройства.
        /// </summary>      
        /// <param name="token">токен отмены операции.</param>
        /// <returns>результат - информация о текущем стриме </returns>
        ICurrentStreamInfoResult GetCurrentStreamInformation(
           CancellationToken token);
 
        /// <summary>
        /// Метод - перезапуска потока видеоданных.
        /// </summary>
        /// <param name="session">данные - открытая сессия авторизации.</param>
        /// <param name="token">токен отмены операции.</param>
        /// <returns>результат - результат работы потока.</returns>
        bool Reconnect(ISessionStartResult<TSID> session, 
            CancellationToken token);
    }
}
