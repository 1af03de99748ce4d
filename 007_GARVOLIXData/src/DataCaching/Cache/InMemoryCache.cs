/*
 * Keeps cached values in memory, keyed by string, and links each key to the names of the entity
 * sets its value depends on. PutItem writes an entry together with its links. InvalidateSets looks
 * keys up through the links, and InvalidateItem removes an entry and unlinks it from every set.
 * GetItem and Purge both drop entries that have expired. All methods lock on the same dictionary,
 * so the two maps always change together.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GARVOLIX.Data.DataCaching.Cache
{
    /// <summary>
    /// Process-wide store of query results. Each entry remembers the entity sets it was read from,
    /// so invalidating a set drops every entry that depends on it.
    /// </summary>
    public class InMemoryCache : ICache
    {
        /// <summary>
        /// Maps a cache key to its entry; this dictionary is also the lock object for every method.
        /// </summary>
        private readonly Dictionary<string, CacheEntry> _cache = new Dictionary<string, CacheEntry>();

        /// <summary>
        /// Reverse index from an entity set name to the keys that depend on it. A set whose key
        /// list becomes empty is removed, so no empty sets are left behind.
        /// </summary>
        private readonly Dictionary<string, HashSet<string>> _entitySetToKey = new Dictionary<string, HashSet<string>>();

        /// <summary>
        /// The count includes entries that have expired but have not yet been read or purged.
        /// </summary>
        public int Count
        {
            get
            {
                lock (_cache)
                {
                    return _cache.Count;
                }
            }
        }

        public bool GetItem(string key, out object value)
        {
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }

            value = null;

            lock (_cache)
            {
                // The time is read once inside the lock, so the expiry check and the LastAccess
                // update use the same instant.
                var now = DateTimeOffset.Now;

                CacheEntry entry;
                if (!_cache.TryGetValue(key, out entry))
                {
                    return false;
                }

                if (IsExpired(entry, now))
                {
                    // C# locks are reentrant, so calling InvalidateItem while this thread already
                    // holds the lock does not deadlock; the expired entry is removed when it is
                    // read.
                    InvalidateItem(key);
                    return false;
                }

                // Updating LastAccess on each hit is what restarts the sliding window.
                entry.LastAccess = now;
                value = entry.Value;
                return true;
            }
        }

        public void PutItem(string key, object value, IEnumerable<string> dependentEntitySets, TimeSpan slidingExpiration, DateTimeOffset absoluteExpiration)
        {
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }

            if (dependentEntitySets == null)
            {
                throw new ArgumentNullException("dependentEntitySets");
            }

            lock (_cache)
            {
                // The sets are copied once so the caller's sequence is read a single time; the
                // same array is stored in the entry and walked below.
                var entitySets = dependentEntitySets.ToArray();

                // A key stored again replaces the old entry and its set links.
                if (_cache.ContainsKey(key))
                {
                    InvalidateItem(key);
                }

                _cache[key] = new CacheEntry(value, entitySets, slidingExpiration, absoluteExpiration);

                foreach (var entitySet in entitySets)
                {
                    HashSet<string> keys;
                    if (!_entitySetToKey.TryGetValue(entitySet, out keys))
                    {
                        keys = new HashSet<string>();
                        _entitySetToKey[entitySet] = keys;
                    }

                    // HashSet.Add ignores a repeat, so a set named twice in dependentEntitySets
                    // links the key only once.
                    keys.Add(key);
                }
            }
        }

        public void InvalidateSets(IEnumerable<string> entitySets)
        {
            if (entitySets == null)
            {
                throw new ArgumentNullException("entitySets");
            }

            lock (_cache)
            {
                // A HashSet gathers the keys so that a key linked to several of the given sets is
                // invalidated only once.
                var itemsToInvalidate = new HashSet<string>();

                foreach (var entitySet in entitySets)
                {
                    HashSet<string> keys;
                    if (_entitySetToKey.TryGetValue(entitySet, out keys))
                    {
                        itemsToInvalidate.UnionWith(keys);
                        // For example, if key q depends on sets A and B, invalidating A gathers q
                        // and drops A's list here. InvalidateItem(q) then finds no list for A,
                        // removes q from B's list, and drops B's list if that left it empty.
                        _entitySetToKey.Remove(entitySet);
                    }
                }

                foreach (var key in itemsToInvalidate)
                {
                    InvalidateItem(key);
                }
            }
        }

        public void InvalidateItem(string key)
        {
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }

            lock (_cache)
            {
                CacheEntry entry;
                if (!_cache.TryGetValue(key, out entry))
                {
                    return;
                }

                _cache.Remove(key);

                // The reverse links for each set the entry depends on are removed, so no set list
                // still points at a key that is gone.
                foreach (var entitySet in entry.EntitySets)
                {
                    HashSet<string> keys;
                    if (_entitySetToKey.TryGetValue(entitySet, out keys))
                    {
                        keys.Remove(key);
                        if (keys.Count == 0)
                        {
                            _entitySetToKey.Remove(entitySet);
                        }
                    }
                }
            }
        }

        public void Purge()
        {
            lock (_cache)
            {
                var now = DateTimeOffset.Now;
                // The expired keys are copied into a list first, because InvalidateItem changes
                // _cache and a Dictionary cannot be changed while it is being enumerated.
                var expiredKeys = _cache.Where(pair => IsExpired(pair.Value, now)).Select(pair => pair.Key).ToList();

                foreach (var key in expiredKeys)
                {
                    InvalidateItem(key);
                }
            }
        }

        public void Clear()
        {
            lock (_cache)
            {
                // Both maps are cleared under one lock, so the reverse index never points at
                // entries that no longer exist.
                _cache.Clear();
                _entitySetToKey.Clear();
            }
        }

        /// <summary>
        /// TimeSpan.MaxValue means no sliding expiration, so only the absolute point counts then.
        /// </summary>
        private static bool IsExpired(CacheEntry entry, DateTimeOffset now)
        {
            // For example, with a five-minute sliding window and the last access six minutes ago,
            // the entry has expired even when the absolute point is still in the future.
            return entry.AbsoluteExpiration < now
                   || (entry.SlidingExpiration != TimeSpan.MaxValue && now - entry.LastAccess > entry.SlidingExpiration);
        }
    }
}
