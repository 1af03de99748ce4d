/*
 * Wraps the process-wide default MemoryCache with a get-or-compute call. Keys are case-insensitive
 * because every key is upper-cased before use. On a miss the supplied factory is called, and a
 * non-null result is stored with an absolute expiry, so a null result is computed again on every
 * call.
 */
using System;
using System.Runtime.Caching;

namespace GARVOLIX.TaskServer.DataCaching
{
    public sealed class ServerCache : IServerCache
    {
        private readonly TimeSpan _absoluteExpiration = TimeSpan.FromSeconds(60);

        private readonly MemoryCache _memoryCache = MemoryCache.Default;

        public T GetOrAdd<T>(string key, Func<string, T> func, TimeSpan? timeSpan = null)
        {
            // Upper-casing makes "abc" and "ABC" the same entry; Remove does the same so that both
            // paths agree.
            key = key.ToUpper();

            bool isInCache;
            var result = GetCacheValue<T>(key, out isInCache);
            if (isInCache)
            {
                return result;
            }

            result = func(key);
            // MemoryCache cannot hold null, so a null result is returned but not stored.
            if (result != null)
            {
                SetCacheValue(key, result, timeSpan);
            }
            return result;
        }

        public void Remove(string key)
        {
            key = key.ToUpper();

            _memoryCache.Remove(key);
        }

        private T GetCacheValue<T>(string key, out bool isFromCashed)
        {
            isFromCashed = false;
            var cached = _memoryCache.Get(key);
            // If the stored value has a different type, the cast throws InvalidCastException.
            if (cached != null)
            {
                isFromCashed = true;
                return (T)cached;
            }

            return default(T);
        }

        private void SetCacheValue(string key, object val, TimeSpan? timeSpan = null)
        {
            // Without a timeSpan the entry expires 20 seconds after it is added. With one, for
            // example 5 minutes, it expires after 300 seconds.
            var cacheItemPolicy = new CacheItemPolicy
                                {
                                    AbsoluteExpiration = timeSpan == null
                                                             ? DateTimeOffset.Now.AddSeconds(20)
                                                             : DateTimeOffset.Now.AddSeconds(timeSpan.Value.TotalSeconds)
                                };

            // Add keeps an existing entry, so if another caller stored the key first, that value
            // stays and this result is only returned.
            _memoryCache.Add(key, val, cacheItemPolicy);
        }

        private CacheItemPolicy GetCacheItemPolicy(TimeSpan? timeSpan = null)
        {
            var expiration = timeSpan ?? _absoluteExpiration;

            return new CacheItemPolicy
                   {
                       AbsoluteExpiration = DateTimeOffset.Now.AddMilliseconds(expiration.TotalMilliseconds)
                   };
        }
    }
}
