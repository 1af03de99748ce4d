using System;
using System.Collections.Generic;

namespace GARVOLIX.Data.DataCaching.Cache
{
    /// <summary>
    /// Results are stored by key and tracked by the entity sets they depend on, so a write to a set
    /// can drop every result read from it.
    /// </summary>
    public interface ICache
    {
        /// <summary>
        /// Gets the count of Elements in the cache
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Get the Item from the cache
        /// </summary>
        /// <param name="key">The item's key</param>
        /// <param name="value">Output parameter to hold the item or null if not found</param>
        /// <returns>True if item is returned, False otherwise</returns>
        bool GetItem(string key, out object value);

        /// <summary>
        /// Put an item into the cache
        /// </summary>
        /// <param name="key">The item's key</param>
        /// <param name="value">The item</param>
        /// <param name="dependentEntitySets">set of entity sets that this item is dependent on</param>
        /// <param name="slidingExpiration">TimeSpan indicating when to expire the item from the cache (since last accessed)</param>
        /// <param name="absoluteExpiration">DateTime indicating when to expire the item from the cache (regardless of when last accessed)</param>
        void PutItem(string key, object value, IEnumerable<string> dependentEntitySets, TimeSpan slidingExpiration, DateTimeOffset absoluteExpiration);

        /// <summary>
        /// Invalidate any cache items that are dependent on the given entity set(s)
        /// </summary>
        /// <param name="entitySets">The set of entity sets to invalidate</param>
        void InvalidateSets(IEnumerable<string> entitySets);

        /// <summary>
        /// Invalidate any cache items with the given key
        /// </summary>
        /// <param name="key">The item's key</param>
        void InvalidateItem(string key);

        /// <summary>
        /// Purge all expired items from the cache
        /// </summary>
        void Purge();

        /// <summary>
        /// Clear the entire contents of the cache
        /// </summary>
        void Clear();
    }
}
