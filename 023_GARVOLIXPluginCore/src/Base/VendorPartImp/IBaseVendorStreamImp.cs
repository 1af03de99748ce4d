using System.Threading;
using System.Threading.Tasks;

using GARVOLIX.PluginCore.Info;
using GARVOLIX.PluginCore.Info.Connect;
using GARVOLIX.PluginCore.Info.Streams;
using GARVOLIX.PluginCore.Info.Streams.Observers;
using GARVOLIX.PluginCore.Results.Streams;

namespace GARVOLIX.PluginCore.Base.VendorPartImp
{
    /// <summary>
    /// Интерфейс - описывает базовые взаимодействия со потоками устройств.
    /// </summary>
    /// <typeparam name="TSID">тип уникального идентификатора сесии.</typeparam>
    public interface IBaseVendorStreamImp<TSID> : IBaseVendorPartImp
                                     , System.IDisposable
    {
        /// <summary>
        /// Метод - запуска потока.
        /// </summary>
        /// <param name="streamInfo">информация - данные потока.</param>
        /// <param name="streamObserver">сервис - подписки осуществления потока.</param>
        /// <param name="token">токен отмены операции.</param>
        /// <returns>результат - информация о потоке.</returns>
#if NET35
        System.Threading.Tasks.Task<StartStreamResult> StartStreamAsync(
#else // NET451
        Task<StartStreamResult> StartStreamAsync(
#endif
            StartStreamInfo streamInfo,
            IStreamObserver streamObserver, CancellationToken token);

        /// <summary>
        /// Метод - запуска потока.
        /// </summary>
        /// <param name="streamInfo">информация - данные потока.</param>
        /// <param name="streamObserver">сервис - подписки осуществления потока.</param>
        /// <param name="token">токен отмены операции.</param>
        /// <returns>результат - информация о потоке.</returns>
        StartStreamResult StartStream(
            StartStreamInfo streamInfo, 
            IStreamObserver streamObserver, CancellationToken token);

        /// <summary>
        /// Метод - остановки потока.
        /// </summary>
        /// <param name="streamInfo">информация - данные потока.</param>
        /// <param name="streamObserver">сервис - подписки осуществления потока.</param>
        /// <param name="token">токен отмены операции.</param>
        /// <returns>результат - информация о потоке.</returns>
#if NET35
        System.Threading.Tasks.Task<StopStreamResult> StopStreamAsync(
#else // NET451
        Task<StopStreamResult> StopStreamAsync(
#endif
            StopStreamInfo streamInfo, 
            IStreamObserver streamObserver, CancellationToken token);

        /// <summary>
        /// Метод - остановки потока.
        /// </summary>
        /// <param name="streamInfo">информация - данные потока.</param>
        /// <param name="streamObserver">сервис - подписки осуществления потока.</param>
        /// <param name="token">токен отмены операции.</param>
        /// <returns>результат - информация о потоке.</returns>
        StopStreamResult StopStream(
            StopStreamInfo streamInfo,
            IStreamObserver streamObserver, CancellationToken token);

        /// <summary>
        /// Метод - получения информации о текущего стрима устройства.
        /// </summary>
        /// <param name="streamInfo">информация - данные потока.</param>
        /// <param name="token">токен отмены операции.</param>
        /// <returns>результат - информация о текущем стриме </returns>
#if NET35
        System.Threading.Tasks.Task<CurrentStreamResult> GetCurrentStreamInformation(
#else // NET451
        Task<CurrentStreamResult> GetCurrentStreamInformation(
#endif
            CurrentStreamInfo streamInfo, CancellationToken token);

        /// <summary>
        /// Метод - перезапуск потока.
        /// </summary>
        /// <param name="streamInfo">информация - данные потока.</param>
        /// <param name="token">токен отмены операции.</param>
        /// <returns>результат - перезапуск потока прошел успешно.</returns>
#if NET35
        System.Threading.Tasks.Task<bool> ReconnectStreamAsync(
#else // NET451
        Task<bool> ReconnectStreamAsync(
#endif
            StartStreamInfo streamInfo, CancellationToken token);

        /// <summary>
        /// Метод - закрытия подключения устройства.
        /// </summary>
        /// <param name="disposeInfo">информация - данные принудительного закрытия устройства.</param>
        /// <param name="token">токен отмены операции.</param>
        /// <returns>результат - статус закрытия устройства.</returns>
#if NET35
        System.Threading.Tasks.Task<bool> DisposeStreamAsync(
#else // NET451
        Task<bool> DisposeStreamAsync(
#endif
            DisposeDeviceInfo disposeInfo, CancellationToken token);

        /// <summary>
        /// Метод - закрытия подключения устройства.
        /// </summary>
        /// <param name="disposeInfo">информация - данные устройства.</param>
        /// <param name="streamInfo">информация - данные потока.</param>
        /// <param name="token">токен отмены операции.</param>
        /// <returns>результат - статус закрытия устройства.</returns>
#if NET35
        System.Threading.Tasks.Task<DisposeStreamResult> DisposeStreamAsync(
#else // NET451
        Task<DisposeStreamResult> DisposeStreamAsync(
#endif
            DeviceInfo disposeInfo, StreamInfo streamInfo,
            CancellationToken token);

        /// <summary>
        /// Метод - закрыть принудительно клиент по идентификатору сессии
        /// </summary>
        /// <param name="sesionId">уникальный идентификатор сесии.</param>
        void AutoCloseSessionId(TSID sesionId);

        /// <summary>
        /// Метод - закрытия сессии устройства.
        /// </summary>
        /// <param name="topLimit">верхний порог удаления старых сессий.</param>
        void ClearResources(System.TimeSpan topLimit);
    }
}
