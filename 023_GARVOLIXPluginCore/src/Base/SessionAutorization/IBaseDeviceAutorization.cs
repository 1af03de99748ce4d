using System.Threading;
using System.Threading.Tasks;

using GARVOLIX.PluginCore.Base.SessionAutorization.Results;
using GARVOLIX.PluginCore.Base.SessionAutorization.Info;
using GARVOLIX.PluginCore.Info;
using GARVOLIX.PluginCore.Info.Connect;

namespace GARVOLIX.PluginCore.Base.SessionAutorization
{
    /// <summary>
    /// Интерфейс - описывает базовые элементы авторизации на устройстве.
    /// </summary>
    /// <typeparam name="T">тип уникального идентификатора сесии.</typeparam>
    public interface IBaseDeviceAutorization<T> : System.IDisposable
    {
        /// <summary>
        /// Метод - старт авторизации устройства
        /// </summary>
        /// <param name="startInfo">информация - данные авторизации устройства.</param>
        /// <param name="token">токен отмены операции.</param>
        /// <returns>результат - данные запуска авторизации устройства.</returns>
#if NET35
        System.Threading.Tasks.Task<ISessionStartResult<T>> StartAsync(
#else // NET451
        Task<ISessionStartResult<T>> StartAsync(
#endif   
            StartSessionInfo startInfo, CancellationToken token);

        /// <summary>
        /// Метод - старт авторизации устройства
        /// </summary>
        /// <param name="startInfo">информация - данные авторизации устройства.</param>
        /// <param name="token">токен отмены операции.</param>
        /// <returns>результат - данные запуска авторизации устройства.</returns>
        ISessionStartResult<T> Start(
            StartSessionInfo startInfo, CancellationToken token);

        /// <summary>
        /// Метод - закрытия сессии на устройстве.
        /// </summary>
        /// <param name="stopInfo">информация - данные закрытия сессии.</param>
        /// <param name="token">токен отмены операции.</param>
        /// <returns>результат - данные закрытия сессии.</returns>
#if NET35
        System.Threading.Tasks.Task<ISessionStopResult<T>> StopAsync(
#else // NET451
        Task<ISessionStopResult<T>> StopAsync(
#endif   
            StopSessionInfo stopInfo, CancellationToken token);

        /// <summary>
        /// Метод - закрытия сессии на устройстве.
        /// </summary>
        /// <param name="stopInfo">информация - данные закрытия сессии.</param>
        /// <param name="token">токен отмены операции.</param>
        /// <returns>результат - данные закрытия сессии.</returns>
        ISessionStopResult<T> Stop(
            StopSessionInfo stopInfo, CancellationToken token);

        /// <summary>
        /// Метод - испрользовать существующую сессию, создать новую если текущая закрыта.
        /// </summary>
        /// <param name="sessionInfo">информация - данные сессии.</param>
        /// <param name="token">токен отмены операции.</param>
        /// <param name="isStopSession">флаг - закрывать сессию после окончания операции.</param>
        /// <returns>результат - данные сессии.</returns>
#if NET35
        System.Threading.Tasks.Task<ISessionStartResult<T>> GetSessionAsync(
#else // NET451
        Task<ISessionStartResult<T>> GetSessionAsync(
#endif   
            SessionInfo sessionInfo, CancellationToken token, bool isStopSession = false);

        /// <summary>
        /// Метод - испрользовать существующую сессию, создать новую если текущая закрыта.
        /// </summary>
        /// <param name="sessionInfo">информация - данные сессии.</param>
        /// <param name="token">токен отмены операции.</param>
        /// <param name="isStopSession">флаг - закрывать сессию после окончания операции.</param>
        /// <returns>результат - данные сессии.</returns>
        ISessionStartResult<T> GetSession(
            SessionInfo sessionInfo, CancellationToken token, bool isStopSession = false);

        /// <summary>
        /// Метод - удаления сессии.
        /// </summary>
        /// <param name="disposeInfo">информация - данные сеанса.</param>
        /// <param name="token">токен отмены операции.</param>
        /// <returns>результат - результат сессии.</returns>
#if NET35
        System.Threading.Tasks.Task<bool> DisposeSessionAsync(
#else // NET451
        Task<bool> DisposeSessionAsync(
#endif   
            DisposeDeviceInfo disposeInfo, CancellationToken token);

        /// <summary>
        /// Метод - удаления сессии.
        /// </summary>
        /// <param name="deviceInfo">информация - данные устройства.</param>
        /// <param name="streamInfo">информация - данные потока.</param>
        /// <param name="token">токен отмены операции.</param>
        /// <returns>результат - результат сессии.</returns>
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
        /// <returns>результат - результат сессии.</returns>
        bool DisposeSession(DeviceInfo deviceInfo, StreamInfo streamInfo, CancellationToken token);

        /// <summary>
        /// Метод - принудительно закрыть клиент с сессией
        /// </summary>
        /// <param name="sesionId">уникальный идентификатор сесии.</param>
        void AutoCloseSessionId(T sesionId);

        /// <summary>
        /// Метод - закрытия сессии устройства.
        /// </summary>
        /// <param name="topLimit">верхний порог удаления старых сессий.</param>
        void ClearResources(System.TimeSpan topLimit);
    }
}
