using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;

namespace GARVOLIX.PluginCore.Base.Lockers
{
    /// <summary>
    /// Синхронизирующиий объект по ключу.
    /// </summary>
    /// <typeparam name="T">Ключ(уникальное значение объекта в определенном контексте)</typeparam>
    public abstract class BaseHybridLocker<T> :IDisposable where T:class,ILockerKey
    {
        /// <summary>
        /// Timeout is in seconds; Enter converts it with TimeSpan.FromSeconds, so 20 means a wait
        /// of up to 20 seconds.
        /// </summary>
        private const int Timeout = 20;

        private readonly T _key;

        private readonly CancellationToken _token;

        //делегат работы с lock q был вызван async методами.
        private volatile bool _isExecuteAsync;

        private readonly SemaphoreSlim _waiterLock;

        private static readonly ConcurrentDictionary<T, SemaphoreSlim> SemaphoreCollection = new ConcurrentDictionary<T, SemaphoreSlim>();

        protected BaseHybridLocker(T key, CancellationToken token, bool isEnter = false)
        {
            _token = token;
            // Reuses the key instance already stored in the dictionary when an equal one exists,
            // so lockers with equal keys share one semaphore.
            _key = SemaphoreCollection.Keys.FirstOrDefault(k => k.Equals(key)) ?? key;

            // One semaphore per distinct key, created with count 1, so only one holder per key at
            // a time. Entries are never removed here, so every distinct key stays for the life of
            // the process.
            _waiterLock = SemaphoreCollection.GetOrAdd(_key, k => new SemaphoreSlim(1,1));
            if (isEnter)
            {
                Enter();
            }
        }

        /// <summary>
        /// Метод входа в синхронизацию. Входит пока выполниться таймаут = 20 сек. а после кидает исключение.
        /// </summary>
        public void Enter()
        {
            // Cancelling the token makes Wait throw OperationCanceledException instead of
            // returning false.
            bool isLock = _waiterLock.Wait(TimeSpan.FromSeconds(Timeout), _token);
            if (!isLock)
            {
                // Thrown only on timeout; the semaphore was not taken, so the caller must not call
                // Leave for this attempt.
                throw new Exception(string.Format("Thread wait timeout {0}  seconds exception.", Timeout));
            }
        }

        /// <summary>
        /// Асинхронный метод с синхронизацией.
        /// </summary>
        /// <typeparam name="TResult">Тип результата метода</typeparam>
        /// <param name="action">action</param>
        /// <returns>возвращает результат выполнения метода action.</returns>
        public Task<TResult> EnterAsync<TResult>(Func<CancellationToken,TResult> action)
        {
            // Setting this flag makes Dispose skip Leave, because EnterInternal already releases
            // in its finally.
            _isExecuteAsync = true;
            return Task<TResult>.Factory.StartNew(() => EnterInternal(action,_token),_token);
        }

        /// <summary>
        /// Синхронный метод с синхронизацией.
        /// </summary>
        /// <typeparam name="TResult">Тип результата метода</typeparam>
        /// <param name="action">action</param>
        /// <returns>возвращает результат выполнения метода action.</returns>
        public TResult Enter<TResult>(Func<CancellationToken, TResult> action)
        {
            // The synchronous delegate path also sets the flag, since EnterInternal releases the
            // semaphore itself.
            _isExecuteAsync = true;
            return EnterInternal(action,_token);
        }
        /// <summary>
        /// Метод выхода из синхронизированного метода. Необходим для предотвращения deadlock'a.
        /// </summary>
        public void Leave()
        {
            try
            {
                // Release on a semaphore already at its maximum count of 1 throws
                // SemaphoreFullException; that is swallowed, so an extra Leave does nothing.
                _waiterLock.Release();
            }
            catch (Exception)
            {
            }
        }

        private TResult EnterInternal<TResult>(Func<CancellationToken,TResult> action,CancellationToken token)
        {
            // Enter sits before try: if it times out or is cancelled, the semaphore was not
            // taken, so Leave must not release it for another holder.
            Enter();
            try
            {
                return action(token);
            }
            finally
            {
                Leave();
            }
        }

        public void Dispose()
        {
            // Only the plain Enter/Leave usage releases here; after a delegate call the release
            // has already happened.
            if (!_isExecuteAsync)
            {
                Leave();
            }
        }
    }
}
