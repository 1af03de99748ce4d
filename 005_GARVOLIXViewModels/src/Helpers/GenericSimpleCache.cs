/*
 * Typed wrapper over MemoryCache.Default that stores values with an absolute expiry counted from
 * the moment of storing.
 */
using System;
using System.Runtime.Caching;

namespace GARVOLIX.ViewModels.Helpers
{
    class GenericSimpleCache<T> where T : class
    {
        readonly TimeSpan _liveInterval;
        readonly MemoryCache _cache = MemoryCache.Default;
        object _lock = new object();

        public GenericSimpleCache(TimeSpan liveInteval)
        {
            _liveInterval = liveInteval;
        }

        public T GetCachedValue(string key)
        {
            // Returns null for a missing or expired key.
            return (T)_cache.Get(key);
        }

        public void CacheValue(string key, T val)
        {
            var policy = new CacheItemPolicy { AbsoluteExpiration = DateTimeOffset.Now.AddMilliseconds(_liveInterval.TotalMilliseconds) };
            lock (_lock)
            {
                // MemoryCache.Add leaves an existing key unchanged, and since every instance
                // shares MemoryCache.Default, keys must differ across all caches.
                _cache.Add(key, val, policy);
            }
        }
    }
}
