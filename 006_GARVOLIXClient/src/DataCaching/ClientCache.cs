/*
 * Keeps client data in a private MemoryCache under string keys. Entries can have an optional
 * absolute lifetime. Remove drops every key ending in a given guid, and Clear resets everything by
 * swapping in a new cache.
 */
using System;
using System.Linq;
using System.Runtime.Caching;

namespace GARVOLIX.Client.DataCaching
{
    /// <summary>
    /// IClientCache over a MemoryCache of its own.
    /// </summary>
    public class ClientCache : IClientCache
    {
        private MemoryCache _cache = new MemoryCache("GARVOLIX.Client");

        public bool Get<T>(string key, out T value)
        {
            var cached = _cache.Get(key);
            // A missing entry and an entry of another type both count as a miss.
            if (cached is T)
            {
                value = (T)cached;
                return true;
            }
            value = default(T);
            return false;
        }

        public void Put<T>(string key, T value, TimeSpan? lifetime = null)
        {
            // MemoryCache keeps no nulls: a null value removes the entry, so the next Get misses.
            if (value == null)
            {
                _cache.Remove(key);
                return;
            }
            // Expiry is absolute: a 5-minute lifetime ends 5 minutes after Put, however often the
            // entry is read.
            var expiration = lifetime.HasValue ? DateTimeOffset.Now.Add(lifetime.Value) : ObjectCache.InfiniteAbsoluteExpiration;
            _cache.Set(key, value, expiration);
        }

        public void Remove(Guid guid)
        {
            var suffix = guid.ToString();
            // Keys are collected with ToList before any removal. The match ignores case, so a key
            // ending in the guid in upper case is removed too.
            foreach (var key in _cache.Select(entry => entry.Key).Where(key => key.EndsWith(suffix, StringComparison.OrdinalIgnoreCase)).ToList())
            {
                _cache.Remove(key);
            }
        }

        public void Clear()
        {
            var old = _cache;
            _cache = new MemoryCache("GARVOLIX.Client");
            old.Dispose();
        }
    }
}
