using System.Threading;
using System.Threading.Tasks;

using GARVOLIX.PluginCore.Info;
using GARVOLIX.PluginCore.Info.Connect;
using GARVOLIX.PluginCore.Results.Connect;

namespace GARVOLIX.PluginCore.Base.VendorPartImp
{
    /// <summary>
    /// Интерфейс - описывает базовое подключения устройства.
    /// </summary>
    /// <typeparam name="TSID">тип уникального идентификатора сесии.</typeparam>
    public interface IBaseVendorConnectionImp<TSID> : IBaseVendorPartImp
                                    , System.IDisposable
    {
        /// <summary>
        /// Метод - установки соединения с устройством.
        /// </summary>
        /// <param name="connectInfo">информация - сведения о соединения с устройством.</param>
        /// <param name="token">токен отмены операции.</param>
        /// <returns>результат - данные установки соединения с устройством.</returns>
#if NET35
        System.Threading.Tasks.Task<ConnectToDeviceResult> ConnectToDeviceAsync(
#else // NET451
        Task<ConnectToDeviceResult> ConnectToDeviceAsync(
#endif
            ConnectToDeviceInfo connectInfo, CancellationToken token);

        /// <summary>
        /// Метод - установки соединения с устройством.
        /// </summary>
        /// <param name="connectInfo">информация - сведения о соединения с устройством.</param>
        /// <param name="token">токен отмены операции.</param>
        /// <returns>результат - данные установки соединения с устройством.</returns>
        ConnectToDeviceResult ConnectToDevice(
            ConnectToDeviceInfo connectInfo, CancellationToken token);

        /// <summary>
        /// Метод - установки соединения с потком.
        /// </summary>
        /// <param name="connectInfo">информация - сведения о соединения с устройством.</param>
        /// <param name="token">токен отмены операции.</param>
        /// <returns>результат - данные установки соединения с потоком устройства.</returns>
#if NET35
        System.Threading.Tasks.Task<ConnectToStreamResult> ConnectToStreamAsync(
#else // NET451
        Task<ConnectToStreamResult> ConnectToStreamAsync(
#endif
            ConnectToStreamInfo connectInfo, CancellationToken token);

        /// <summary>
        /// Метод - установки соединения с потком.
        /// </summary>
        /// <param name="connectInfo">информация - сведения о соединения с устройством.</param>
        /// <param name="token">токен отмены операции.</param>
        /// <returns>результат - данные установки соединения с потоком устройства.</returns>
        ConnectToStreamResult ConnectToStream(
            ConnectToStreamInfo connectInfo, CancellationToken token);

        /// <summary>
        /// Метод - закрытия подключения устройства.
        /// </summary>
        /// <param name="disconnectInfo">информация - сведения о закрытия соединения с устройством.</param>
        /// <param name="token">токен отмены операции.</param>
        /// <returns>результат - данные закрытия соединения с устройством.</returns>
#if NET35
        System.Threading.Tasks.Task<DisconnectFromDeviceResult> DisconnectFromDeviceAsync(
#else // NET451
        Task<DisconnectFromDeviceResult> DisconnectFromDeviceAsync(
#endif
            DisconnectFromDeviceInfo disconnectInfo, CancellationToken token);

        /// <summary>
        /// Метод - закрытия подключения устройства.
        /// </summary>
        /// <param name="disconnectInfo">информация - сведения о закрытия соединения с потоком.</param>
        /// <param name="token">токен отмены операции.</param>
        /// <returns>результат - данные закрытия соединения с потоком.</returns>
#if NET35
        System.Threading.Tasks.Task<DisconnectFromStreamResult> DisconnectFromStreamAsync(
#else // NET451
        Task<DisconnectFromStreamResult> DisconnectFromStreamAsync(
#endif
            DisconnectFromStreamInfo disconnectInfo, CancellationToken token);

        /// <summary>
        /// Метод - удаления сессии.
        /// </summary>
        /// <param name="disposeInfo">информация - данные принудительного закрытия устройства.</param>
        /// <param name="token">токен отмены операции.</param>
        /// <returns>результат - статус удаления.</returns>
#if NET35
        System.Threading.Tasks.Task<bool> DisposeSessionAsync(DisposeDeviceInfo disposeInfo, CancellationToken token);
#else // NET451
        Task<bool> DisposeSessionAsync(DisposeDeviceInfo disposeInfo, CancellationToken token);
#endif

        /// <summary>
        /// Метод - удаления сессии.
        /// </summary>
        /// <param name="deviceInfo">информация - данные устройства.</param>
        /// <param name="streamInfo">информация - данные потока.</param>
        /// <param name="token">токен отмены операции.</param>
        /// <returns>результат - статус удаления.</returns>
#if NET35
        System.Threading.Tasks.Task<bool> DisposeSessionAsync(
#else // NET451
        Task<bool> DisposeSessionAsync(
#endif
            DeviceInfo deviceInfo, StreamInfo streamInfo, CancellationToken token);

        /// <summary>
        /// Метод - удаления сессии.
        /// </summary>
        /// <param name="deviceInfo">информация - данные устройства.</param>
        /// <param name="streamInfo">информация - данные потока.</param>
        /// <param name="token">токен отмены операции.</param>
        /// <returns>результат - статус удаления.</returns>
        bool DisposeSession(DeviceInfo deviceInfo, StreamInfo streamInfo, CancellationToken token);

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
