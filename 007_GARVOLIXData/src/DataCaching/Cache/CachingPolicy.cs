using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Entity.Core.Metadata.Edm;

namespace GARVOLIX.Data.DataCaching.Cache
{
    /// <summary>
    /// Base policy for decisions what is and what not cached.
    /// </summary>
    internal class CachingPolicy
    {
        /// <summary>
        /// Determines if query can be cached.
        /// </summary>
        /// <param name="entitySets">Entities used in the query.</param>
        /// <param name="sql">SQL query</param>
        /// <param name="parameters">SQL query parameters</param>
        /// <returns>True if query can be cached.</returns>
        protected internal virtual bool CanBeCached(ReadOnlyCollection<EntitySetBase> entitySets, string sql, IEnumerable<KeyValuePair<string, object>> parameters)
        {
            // The default allows every query; overriding policies narrow this per entity set, SQL
            // or parameters.
            return true;
        }

        /// <summary>
        /// Determines minimal and maximal count of rows which can be cached. Any query results outside range won't be cached.
        /// </summary>
        /// <param name="entitySets">Entities used in the query.</param>
        /// <param name="minCacheableRows">Minimal row count that can be cached.</param>
        /// <param name="maxCacheableRows">Maximal row count that can be cached.</param>
        protected internal virtual void GetCacheableRows(ReadOnlyCollection<EntitySetBase> entitySets, out int minCacheableRows, out int maxCacheableRows)
        {
            minCacheableRows = 0;
            // The defaults accept any row count, zero included, so empty results are cached as
            // well.
            maxCacheableRows = Int32.MaxValue;
        }


        /// <summary>
        /// Determines cache expiration rules
        /// </summary>
        /// <param name="entitySets">Entities used in the query.</param>
        /// <param name="slidingExpiration">Sliding expiration, <see cref="TimeSpan.MaxValue"/> means no sliding expiration.</param>
        /// <param name="absoluteExpiration">Absolute expiration point in time, <see cref="DateTimeOffset.MaxValue"/> means no absolute expiration.</param>
        protected internal virtual void GetExpirationTimeout(ReadOnlyCollection<EntitySetBase> entitySets, out TimeSpan slidingExpiration, out DateTimeOffset absoluteExpiration)
        {
            // MaxValue means no sliding expiration, so by default only the five-minute absolute
            // limit removes an entry.
            slidingExpiration = TimeSpan.MaxValue;
            // Computed at the time of the call, so an entry stored at time t expires at t + 5
            // minutes however often it is read.
            absoluteExpiration = DateTimeOffset.Now.AddMinutes(5);
        }
    }
}
