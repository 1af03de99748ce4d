/*
 * Wraps the process-wide MemoryCache.Default as one singleton per marshal type T, keeping single
 * objects, lists and other values for 60 seconds after each put. Every public method funnels into
 * GetInternal, PutInternal or RemoveInternal. These do nothing when IsEnableCache is false,
 * uppercase the key unless isRegistr is set, and lock on the cache object. That object is shared
 * by every T, so all instantiations use one key space and one lock.
 */
#region using directives
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Caching;
using GARVOLIX.Data;
using GARVOLIX.MarshalObjects.Marshal;
#endregion using directives


namespace GARVOLIX.Repository.DataCaching
{
    public class RepositoryCache<T> : IRepositoryCache<T> where T : class, IMarshalObject
    {
        public static readonly RepositoryCache<T> Instance = new RepositoryCache<T>();
        private readonly TimeSpan _absoluteExpiration = TimeSpan.FromSeconds(60);
        private readonly MemoryCache _cache = MemoryCache.Default;

        private RepositoryCache()
        {
        }

        public bool Get(string key, out T value, bool isRegistr = false)
        {
            return GetInternal(key, out value, isRegistr);
        }

        public bool GetList(string key, out List<T> values)
        {
            return GetInternal(key, out values);
        }

        public T Get()
        {
            lock (_cache)
            {
                // The single per-type value is keyed by T's full type name, the same key that
                // Put(T) and Remove() use.
                var key = typeof(T).FullName;
                T value;
                Get(key, out value);
                return value;
            }
        }

        public bool Get<T1>(string key, out T1 value, bool isRegistr = false)
        {
            return GetInternal(key, out value, isRegistr);
        }

        public void Put(Guid key, object value, bool isResetCache = false)
        {
            if (key == Guid.Empty)
            {
                return;
            }
            PutInternal(key.ToString(), value, isResetCache);
        }

        public void Put(T value, bool isResetCache = false)
        {
            lock (_cache)
            {
                var key = typeof(T).FullName;
                PutInternal(key, value, isResetCache);
            }
        }

        public void Put(string key, List<T> values, bool isResetCache = false)
        {
            PutInternal(key, values, isResetCache);
        }

        public void Put(string key, object value, bool isResetCache = false, bool isRegistr = false)
        {
            PutInternal(key, value, isResetCache, isRegistr);
        }

        public void Remove(string key)
        {
            RemoveInternal(key);
        }

        public void RemoveByContainsKey(string key)
        {
            RemoveInternal(key, true);
        }

        public void Remove(Guid key)
        {
            if (key == Guid.Empty)
            {
                return;
            }
            RemoveInternal(key.ToString());
        }

        public void Remove()
        {
            lock (_cache)
            {
                var key = typeof(T).FullName;
                RemoveInternal(key);
            }
        }

        public void Clear()
        {
            RemoveAll();
        }

        private bool GetInternal<T1>(string key, out T1 value, bool isRegistr = false)
        {
            lock (_cache)
            {
                // Here the null check comes before the enabled check, so a null key throws even
                // when caching is off, unlike in Put and Remove.
                KeyArgumentNullException(key);
                value = default(T1);

                if (!IsEnableCache()) { return false; }

                // Example: "ConfigWindowRepository_GetByName_Main" is looked up as
                // "CONFIGWINDOWREPOSITORY_GETBYNAME_MAIN". With isRegistr set, the key must match
                // the put exactly.
                if (!isRegistr)
                {
                    key = key.ToUpper();
                }

                if (_cache.Contains(key))
                {
                    // The cast throws InvalidCastException if the entry holds another type, for
                    // example a single T read through GetList.
                    value = (T1)_cache[key];
                    return true;
                }
                return false;
            }
        }

        private void PutInternal(string key, object value, bool isResetCache = false, bool isRegistr = false)
        {
            if (!IsEnableCache()) { return; }

            KeyArgumentNullException(key);

            lock (_cache)
            {
                if (!isRegistr)
                {
                    key = key.ToUpper();
                }

                // A reset empties the whole shared cache, including entries put through other T,
                // before the new value is added.
                if (isResetCache)
                {
                    RemoveAll();
                }

                // Null values are not stored, so a later Get for that key reports a miss.
                if (value != null)
                {
                    var policy = GetCacheItemPolicy();
                    // MemoryCache.Add does not overwrite an existing key; the old entry stays
                    // until it expires or is removed.
                    _cache.Add(key, value, policy);
                }
            }
        }

        private void RemoveInternal(string key, bool byContains = false)
        {
            if (!IsEnableCache()) { return; }

            KeyArgumentNullException(key);

            lock (_cache)
            {
                key = key.ToUpper();
                _cache.Remove(key);

                Guid guidRes;
                // For a Guid key, or for a contains removal, every entry whose key holds the text
                // is dropped too. For example, removing a window's Guid also drops the monitor
                // list cached under "..._GETBYCONFIGWINDOW_<GUID>". The keys are copied with
                // ToList first, and each removal re-enters this lock on the same thread.
                if (Guid.TryParse(key, out guidRes) || byContains)
                {
                    var fValue = _cache.Where(item => item.Key.ToUpper().Contains(key)).Select(item => item.Key)
                                     .ToList();

                    foreach (var oneVal in fValue)
                    {
                        Remove(oneVal);
                    }
                }
            }
        }

        private void RemoveAll()
        {
            if (!IsEnableCache()) { return; }

            lock (_cache)
            {
                foreach (var element in _cache)
                {
                    _cache.Remove(element.Key);
                }
            }
        }

        private void KeyArgumentNullException(string key)
        {
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }
        }

        private CacheItemPolicy GetCacheItemPolicy()
        {
            // An entry put at time t leaves the cache at t plus 60 seconds, whether or not it is
            // read in between.
            var policy = new CacheItemPolicy {AbsoluteExpiration = DateTimeOffset.Now.AddMilliseconds(_absoluteExpiration.TotalMilliseconds)};

            return policy;
        }
        private bool IsEnableCache()
        {
            // Caching is active only in the default cache mode (the repository cache on, the EF
            // cache off); otherwise Put, Remove and Clear do nothing.
            return Configuration.CacheMode == CacheMode.Default;
        }
    }
}
