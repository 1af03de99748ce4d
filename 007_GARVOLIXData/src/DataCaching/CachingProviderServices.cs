/*
 * Entity Framework provider services that wrap another provider's services. Command definitions
 * built from a command tree are wrapped so that their commands go through the cache. Every other
 * operation is passed on unchanged: the manifest, parameter values, creating, checking and
 * deleting databases, and service lookup. One cache handler and one policy serve every definition
 * this instance creates.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using GARVOLIX.Data.DataCaching.Cache;

namespace GARVOLIX.Data.DataCaching
{
    /// <summary>
    /// Provider services that wrap the real provider (Firebird): its command definitions are
    /// wrapped so queries are answered from the cache and changes drop the cached sets; all else
    /// goes to the real provider unchanged.
    /// </summary>
    public class CachingProviderServices : DbProviderServices
    {
        /// <summary>
        /// The provider being wrapped; everything except tree-based command definitions is
        /// forwarded to it.
        /// </summary>
        private readonly DbProviderServices _providerServices;
        private readonly CacheTransactionHandler _cacheTransactionHandler;
        private readonly CachingPolicy _cachingPolicy;

        /// <summary>
        /// Both arguments are required and are checked before any field is set, so an instance
        /// never holds a null provider or handler.
        /// </summary>
        public CachingProviderServices(DbProviderServices providerServices, CacheTransactionHandler cacheTransactionHandler)
        {
            if (providerServices == null)
            {
                throw new ArgumentNullException("providerServices");
            }

            if (cacheTransactionHandler == null)
            {
                throw new ArgumentNullException("cacheTransactionHandler");
            }

            _providerServices = providerServices;
            _cacheTransactionHandler = cacheTransactionHandler;
            // The policy is created here once, so all command definitions from this instance share
            // it.
            _cachingPolicy = new CachingPolicy();
        }

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
        {
            // CommandTreeFacts is built once for each tree, so all commands from this definition
            // reuse the same analysis.
            return new CachingCommandDefinition(
                _providerServices.CreateCommandDefinition(providerManifest, commandTree),
                new CommandTreeFacts(commandTree),
                _cacheTransactionHandler,
                _cachingPolicy);
        }

        /// <summary>
        /// A definition built from a prototype command is returned from the wrapped provider
        /// without wrapping, so its commands do not use the cache.
        /// </summary>
        public override DbCommandDefinition CreateCommandDefinition(DbCommand prototype)
        {
            return _providerServices.CreateCommandDefinition(prototype);
        }

        protected override string GetDbProviderManifestToken(DbConnection connection)
        {
            return _providerServices.GetProviderManifestToken(connection);
        }

        protected override DbProviderManifest GetDbProviderManifest(string manifestToken)
        {
            return _providerServices.GetProviderManifest(manifestToken);
        }

        protected override void SetDbParameterValue(DbParameter parameter, TypeUsage parameterType, object value)
        {
            _providerServices.SetParameterValue(parameter, parameterType, value);
        }

        protected override string DbCreateDatabaseScript(string providerManifestToken, StoreItemCollection storeItemCollection)
        {
            return _providerServices.CreateDatabaseScript(providerManifestToken, storeItemCollection);
        }

        protected override void DbCreateDatabase(DbConnection connection, int? commandTimeout, StoreItemCollection storeItemCollection)
        {
            _providerServices.CreateDatabase(connection, commandTimeout, storeItemCollection);
        }

        protected override bool DbDatabaseExists(DbConnection connection, int? commandTimeout, StoreItemCollection storeItemCollection)
        {
            return _providerServices.DatabaseExists(connection, commandTimeout, storeItemCollection);
        }

        protected override void DbDeleteDatabase(DbConnection connection, int? commandTimeout, StoreItemCollection storeItemCollection)
        {
            _providerServices.DeleteDatabase(connection, commandTimeout, storeItemCollection);
        }

        /// <summary>
        /// Service lookups are answered by the wrapped provider, so it supplies the services Entity
        /// Framework resolves through this instance.
        /// </summary>
        public override object GetService(Type type, object key)
        {
            return _providerServices.GetService(type, key);
        }

        public override IEnumerable<object> GetServices(Type type, object key)
        {
            return _providerServices.GetServices(type, key);
        }
    }
}
