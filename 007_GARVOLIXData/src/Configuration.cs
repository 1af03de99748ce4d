/*
 * Switches Entity Framework to a caching provider only when the CacheMode app setting reads
 * Firebird. In that mode the constructor creates a shared in-memory cache, registers a transaction
 * handler on it as an interceptor, and on Loaded wraps the existing provider services in caching
 * ones; any other mode leaves the defaults in place.
 */
namespace GARVOLIX.Data
{
    using System;
    using System.Configuration;
    using System.Data.Entity;
    using System.Data.Entity.Core.Common;
    using System.Data.Entity.Infrastructure.DependencyResolution;
    using DataCaching;
    using DataCaching.Cache;
    public class Configuration : DbConfiguration
    {
        /// <summary>
        /// Static, and stays null unless a constructor ran in Firebird mode, which is the case
        /// CacheClearForRecords tests for.
        /// </summary>
        private static InMemoryCache _memoryCache;
        private static CacheMode? _cacheMode;

        public Configuration()
        {
            if (GetCacheMode() != CacheMode.Firebird)
            {
                return;
            }

            _memoryCache = new InMemoryCache();

            var transactionHandler = new CacheTransactionHandler(_memoryCache);
            AddInterceptor(transactionHandler);

            Loaded += (sender, args) =>
                {
                    args.ReplaceService<DbProviderServices>((s, _) => new CachingProviderServices(s, transactionHandler));
                };
        }

        public static void CacheClearForRecords()
        {
            if (_memoryCache != null)
            {
                // Only these three sets are dropped; other cached sets stay.
                _memoryCache.InvalidateSets(new[] { "EVENT", "EVENT_RECORD_FILE_LINK", "RECORD_FILE" });
            }
        }

        public static CacheMode CacheMode
        {
            get { return GetCacheMode(); }
        }

        private static CacheMode GetCacheMode()
        {
            if (_cacheMode.HasValue)
            {
                return _cacheMode.Value;
            }

            // Read once, then later calls return the stored value. A missing key gives null, which
            // matches no name, and the comparisons are case-sensitive, so "firebird" also falls
            // back to Default.
            var cacheModeAsString = ConfigurationManager.AppSettings["CacheMode"];
            _cacheMode = CacheMode.Default;
            if (string.Equals(cacheModeAsString, CacheMode.Disable.ToString()))
            {
                _cacheMode = CacheMode.Disable;
            }
            else if (string.Equals(cacheModeAsString, CacheMode.Default.ToString()))
            {
                _cacheMode = CacheMode.Default;
            }
            else if (string.Equals(cacheModeAsString, CacheMode.Firebird.ToString()))
            {
                _cacheMode = CacheMode.Firebird;
            }

            return _cacheMode.Value;
        }
    }
}
