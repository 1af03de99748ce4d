using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Entity.Infrastructure.Interception;
using System.Linq;
using GARVOLIX.Data.DataCaching.Cache;

namespace GARVOLIX.Data.DataCaching
{
    /// <summary>
    /// Stands between the caching commands and the cache. Outside a transaction it reads, stores
    /// and invalidates at once; inside one it reads and stores nothing, and keeps the changed
    /// entity sets until the transaction commits (a rollback forgets them).
    /// </summary>
    public class CacheTransactionHandler : IDbTransactionInterceptor
    {
        private readonly ConcurrentDictionary<DbTransaction, List<string>> _affectedSetsInTransaction = new ConcurrentDictionary<DbTransaction, List<string>>();

        private readonly ICache _cache;

        public CacheTransactionHandler(ICache cache)
        {
            if (cache == null)
            {
                throw new ArgumentNullException("cache");
            }

            _cache = cache;
        }

        public virtual bool GetItem(DbTransaction transaction, string key, out object value)
        {
            if (transaction == null)
            {
                return _cache.GetItem(key, out value);
            }

            // Rows read inside a transaction may hold its uncommitted changes.
            value = null;
            return false;
        }

        public virtual void PutItem(DbTransaction transaction, string key, object value, IEnumerable<string> dependentEntitySets, TimeSpan slidingExpiration, DateTimeOffset absoluteExpiration)
        {
            if (transaction == null)
            {
                _cache.PutItem(key, value, dependentEntitySets, slidingExpiration, absoluteExpiration);
            }
        }

        public virtual void InvalidateSets(DbTransaction transaction, IEnumerable<string> entitySets)
        {
            if (transaction == null)
            {
                _cache.InvalidateSets(entitySets);
            }
            else
            {
                var affectedSets = _affectedSetsInTransaction.GetOrAdd(transaction, t => new List<string>());
                lock (affectedSets)
                {
                    affectedSets.AddRange(entitySets);
                }
            }
        }

        public void Committed(DbTransaction transaction, DbTransactionInterceptionContext interceptionContext)
        {
            List<string> affectedSets;
            if (_affectedSetsInTransaction.TryRemove(transaction, out affectedSets))
            {
                string[] sets;
                lock (affectedSets)
                {
                    sets = affectedSets.Distinct().ToArray();
                }

                _cache.InvalidateSets(sets);
            }
        }

        public void RolledBack(DbTransaction transaction, DbTransactionInterceptionContext interceptionContext)
        {
            List<string> affectedSets;
            _affectedSetsInTransaction.TryRemove(transaction, out affectedSets);
        }

        public void Disposed(DbTransaction transaction, DbTransactionInterceptionContext interceptionContext)
        {
            // A transaction disposed without a commit is rolled back by its provider.
            List<string> affectedSets;
            _affectedSetsInTransaction.TryRemove(transaction, out affectedSets);
        }

        // Only the end of a transaction (commit, rollback, dispose) matters to the cache; the
        // other steps of the interceptor leave it as it is.
        public void ConnectionGetting(DbTransaction transaction, DbTransactionInterceptionContext<DbConnection> interceptionContext)
        {
        }

        public void ConnectionGot(DbTransaction transaction, DbTransactionInterceptionContext<DbConnection> interceptionContext)
        {
        }

        public void IsolationLevelGetting(DbTransaction transaction, DbTransactionInterceptionContext<IsolationLevel> interceptionContext)
        {
        }

        public void IsolationLevelGot(DbTransaction transaction, DbTransactionInterceptionContext<IsolationLevel> interceptionContext)
        {
        }

        public void Committing(DbTransaction transaction, DbTransactionInterceptionContext interceptionContext)
        {
        }

        public void Disposing(DbTransaction transaction, DbTransactionInterceptionContext interceptionContext)
        {
        }

        public void RollingBack(DbTransaction transaction, DbTransactionInterceptionContext interceptionContext)
        {
        }
    }
}
