/*
 * Gives device services a read-through cache: GetOrAdd returns the cached value for a key, or
 * calls the factory and caches any non-null result for 20 seconds.
 */
using System;
using System.Runtime.Caching;

namespace GARVOLIX.Plugin5.Onvif.Core
{
    internal abstract class BaseService
    {
        /// <summary>
        /// MemoryCache.Default is process-wide, so keys are shared with every other user of the
        /// default cache, and a key holding another type makes the cast in GetCacheValue throw.
        /// </summary>
        protected readonly MemoryCache _memoryCache = MemoryCache.Default;

        protected T GetOrAdd<T>(string key, Func<string,T> func)
        {
            bool isFromCashed;
            var result = GetCacheValue<T>(key,out isFromCashed);
            if (isFromCashed)
            {
                return result;
            }
            
            var item = func(key);
            // Null results are never cached, so the factory runs again on the next call for that
            // key.
            if (item!=null)
            {
                SetCacheValue(key, item);
            }
            return item;
        }

        private T GetCacheValue<T>(string key,out bool isFromCashed)
        {
            isFromCashed = false;
            var val = _memoryCache.Get(key, null);
            if(val != null)
            {
                isFromCashed = true;
                return (T)val;
            }

            return default(T);
        }

        private void SetCacheValue(string key, object val)
        {
            var cacheItemPolicy = new CacheItemPolicy
            {
                AbsoluteExpiration = DateTimeOffset.Now.AddSeconds(20)
            };            

            _memoryCache.Add(key, val, cacheItemPolicy);
        }
    }
}
