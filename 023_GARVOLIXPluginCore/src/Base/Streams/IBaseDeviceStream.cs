using System.Threading;
using System.Threading.Tasks;

using GARVOLIX.PluginCore.Info;
using GARVOLIX.PluginCore.Info.Connect;
using GARVOLIX.PluginCore.Info.Streams.Observers;
using GARVOLIX.PluginCore.Base.Streams.Results;
using GARVOLIX.PluginCore.Base.SessionAutorization.Results;
using GARVOLIX.PluginCore.Results.Streams;

namespace GARVOLIX.PluginCore.Base.Streams
{
    /// <summary>
    /// Интерфейс - описывает управления потоками по устройству.
    /// </summary>
    public interface IBaseDeviceStream<TSID> : System.IDisposable
    {
        /// <summary>
        /// Метод - запуск потока видео.
        /// </summary>
        /// <param name="session">данные - открытая сессия авторизации.</param>
        /// <param name="streamObserver">сервис - уведомления об осуществлении потока.</param>
        /// <param name="token">токен отмены операции.</param>
        /// <returns>результат - информация о старте на устройстве потока видео.</returns>
#if NET35
        System.Threading.Tasks.Task<IStreamStartResult<TSID>> StartAsync(
#else // NET451
        Task<IStreamStartResult<TSID>> StartAsync(
#endif
            ISessionStartResult<TSID> session,
            IStreamObserver streamObserver, CancellationToken token);

        /// <summary>
        /// Метод - запуск потока видео.
        /// </summary>
        /// <param name="session">данные - открытая сессия авторизации.</param>
        /// <param name="streamObserver">сервис - уведомления об осуществлении потока.</param>
        /// <param name="token">токен отмены операции.</param>
        /// <returns>результат - информация о старте на устройстве потока видео.</returns>
        IStreamStartResult<TSID> Start(
            ISessionStartResult<TSID> session,
            IStreamObserver streamObserver, 
            CancellationToken token);
 
        /// <summary>
        /// Метод - остановка потока видео.
        /// </summary>
        /// <param name="session">данные - открытая сессия авторизации.</param>
        /// <param name="streamObserver">сервис - уведомления ссессии о операциях потока.</param>
        /// <param name="token">токен отмены операции.</param>
        /// <returns>результат - информация об остановке на устройстве потока видео.</returns>
#if NET35
        System.Threading.Tasks.Task<IStreamStopResult<TSID>> StopAsync(
#else // NET451
        Task<IStreamStopResult<TSID>> StopAsync(
#endif
            ISessionStartResult<TSID> session,
            IStreamObserver streamObserver, CancellationToken token);

        /// <summary>
        /// Метод - остановка потока видео.
        /// </summary>
        /// <param name="session">данные - открытая сессия авторизации.</param>
        /// <param name="streamObserver">сервис - уведомления ссессии о операциях потока.</param>
        /// <param name="token">токен отмены операции.</param>
        /// <returns>результат - информация об остановке на устройстве потока видео.</returns>
        IStreamStopResult<TSID> Stop(
            ISessionStartResult<TSID> session,
            IStreamObserver streamObserver, CancellationToken token);

        /// <summary>
        /// Метод - запрос о текущем стриме устройства.
        /// </summary>
        /// <param name="session">данные - открытая сессия авторизации.</param>
        /// <param name="token">токен отмены операции.</param>
        /// <returns>результат - информация о текущем стриме </returns>
#if NET35
        System.Threading.Tasks.Task<ICurrentStreamInfoResult> GetCurrentStreamInformationAsync(
#else // NET451
        Task<ICurrentStreamInfoResult> GetCurrentStreamInformationAsync(
#endif
            ISessionStartResult<TSID> session,
            CancellationToken token);

        /// <summary>
        /// Метод - запрос о текущем стриме устройства.
        /// </summary>
        /// <param name="session">данные - открытая сессия авторизации.</param>
        /// <param name="token">токен отмены операции.</param>
        /// <returns>результат - информация о текущем стриме </returns>
        ICurrentStreamInfoResult GetCurrentStreamInformation(
            ISessionStartResult<TSID> session, 
            CancellationToken token);

        /// <summary>
        /// Метод - перезапустить поток.
        /// </summary>
        /// <param name="session">данные - открытая сессия авторизации.</param>
        /// <param name="token">токен отмены операции.</param>
        /// <returns>результат - перезапуск потока прошел успешно.</returns>
        bool ReconnectStream(
            ISessionStartResult<TSID> session, 
            CancellationToken token);

        /// <summary>
        /// Метод - удаления потока.
        /// </summary>
        /// <param name="disposeInfo">данные - информация для принудительного закрытия устройства.</param>
        /// <param name="token">токен отмены операции.</param>
        /// <returns>результат - удаление потока прошло успешно.</returns>
#if NET35
        System.Threading.Tasks.Task<bool> DisposeStreamAsync(
#else // NET451
        Task<bool> DisposeStreamAsync(
#endif
            DisposeDeviceInfo disposeInfo, CancellationToken token);

        /// <summary>
        /// Метод - удаления потока.
        /// </summary>
        /// <param name="deviceInfo">данные - информация об устройстве.</param>
        /// <param name="streamInfo">данные - информация о потоке.</param>
        /// <param name="token">токен отмены операции.</param>
        /// <returns>результат - удаление потока прошло успешно.</returns>
#if NET35
        System.Threading.Tasks.Task<DisposeStreamResult> DisposeStreamAsync(
#else // NET451
        Task<DisposeStreamResult> DisposeStreamAsync(
#endif
            DeviceInfo deviceInfo, StreamInfo streamInfo,
            CancellationToken token);

        /// <summary>
        /// Метод - удаления потока.
        /// </summary>
        /// <param name="deviceInfo">данные - информация об устройстве.</param>
        /// <param name="streamInfo">данные - информация о потоке.</param>
        /// <param name="token">токен отмены операции.</param>
        /// <returns>результат - удаление потока прошло успешно.</returns>
        DisposeStreamResult DisposeStream(
            DeviceInfo deviceInfo, StreamInfo streamInfo,
            CancellationToken token);

        /// <summary>
        /// Метод - принудительно закрыть клиент с сессией
        /// </summary>          
        /// <param name="sesionId">уникальный идентификатор сесии.</param>
        void AutoCloseSessionId(TSID sesionId);

        /// <summary>
        /// Метод - закрытия потоков.
        /// </summary>
        /// <param name="topLimit">верхний порог удаления старых сессий.</param>
        void ClearResources(System.TimeSpan topLimit);
    }
}
