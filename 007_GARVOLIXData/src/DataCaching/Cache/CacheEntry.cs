/*
 * Wraps one cached value with the names of the entity sets it depends on and its expiration
 * settings. Every property is fixed at construction except LastAccess, which stays writable.
 */
using System;

namespace GARVOLIX.Data.DataCaching.Cache
{
    internal class CacheEntry
    {
        public CacheEntry(object value, string[] entitySets, TimeSpan slidingExpiration, DateTimeOffset absoluteExpiration)
        {
            Value = value;
            EntitySets = entitySets;
            SlidingExpiration = slidingExpiration;
            AbsoluteExpiration = absoluteExpiration;
            // Sets LastAccess to the creation moment, so it equals the construction time until
            // something updates it.
            LastAccess = DateTimeOffset.Now;
        }

        public object Value { get; private set; }

        public string[] EntitySets { get; private set; }

        public TimeSpan SlidingExpiration { get; private set; }

        public DateTimeOffset AbsoluteExpiration { get; private set; }
        public DateTimeOffset LastAccess { get; set; }
    }
}
