using System.Threading;
using System.Threading.Tasks;

using GARVOLIX.PluginCore.Base.SessionAutorization.Results;

namespace GARVOLIX.PluginCore.Base.SessionAutorization
{
    /// <summary>
    /// Интерфейс - описывает базовую авторизацию клиента на канале сеанса.
    /// </summary>
    /// <typeparam name="T">тип уникального идентификатора открытой сесии.</typeparam>
    public interface IBaseSessionAutorization<T> : System.IDisposable 
    {       
        /// <summary>
        /// Свойство - указатель на закрытие класса.
        /// </summary>  
        bool IsDisposed { get; }

        /// <summary>
        /// Свойство - ключ карты открытых соединений.
        /// </summary>  
        ISessionKey SessionKey { get; }

        /// <summary>
        /// Свойство - уникальный идентификатор сессии.
        /// </summary>  
        T SessionId { get; }

        /// <summary>
        /// Метод - авторизация в устройстве.
        /// </summary>
        /// <param name="vendorId">идентификатор вендора.</param>     
        /// <param name="sessionKey">ключ - данные сенса авторизации.</param>
        /// <param name="token">токен отмены операции.</param>
        /// <returns>результат - данные открытого сенса.</returns>
#if NET35
        System.Threading.Tasks.Task<ISessionStartResult<T>> StartAsync(
#else // NET451
        Task<ISessionStartResult<T>> StartAsync(
#endif   
            int vendorId, ISessionKey sessionKey, CancellationToken token);

        /// <summary>
        /// Метод - закрытия сессии авторизации.
        /// </summary>
        /// <param name="token">токен отмены операции.</param>
        /// <returns>результат - результат закрытия сессии.</returns>
#if NET35
        System.Threading.Tasks.Task<ISessionStopResult<T>> StopAsync(
#else // NET451
        Task<ISessionStopResult<T>> StopAsync(
#endif   
            CancellationToken token);

        /// <summary>
        /// Метод - существование сенса.
        /// </summary>
        /// <param name="sessionId">уникальный идентификатор сессии.</param>
        /// <returns>результат - true если сенса существует.</returns>
        bool Contains(T sessionId);

        /// <summary>
        /// Метод - начало использования сенса.
        /// </summary>
        void StartUse();

        /// <summary>
        /// Метод - окончания использования сенса.
        /// </summary>
        /// <returns>результат - true если удалось закрыть сенс, false если нет.</returns>
        bool StopUse();
    }
}
