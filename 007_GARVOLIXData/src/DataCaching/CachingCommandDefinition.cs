/*
 * Sits between Entity Framework and the provider's command definition. Each time a command is
 * asked for, it gets a fresh provider command and wraps it in a CachingCommand. Every command made
 * here shares this definition's command-tree facts, cache handler and policy.
 */
using System.Data.Common;
using System.Data.Entity.Core.Common;
using GARVOLIX.Data.DataCaching.Cache;

namespace GARVOLIX.Data.DataCaching
{
    /// <summary>
    /// Wraps the provider's command definition so each command it makes goes through the cache.
    /// </summary>
    internal class CachingCommandDefinition : DbCommandDefinition
    {
        private readonly DbCommandDefinition _commandDefinition;
        private readonly CommandTreeFacts _commandTreeFacts;
        private readonly CacheTransactionHandler _cacheTransactionHandler;
        private readonly CachingPolicy _cachingPolicy;

        public CachingCommandDefinition(DbCommandDefinition commandDefinition, CommandTreeFacts commandTreeFacts, CacheTransactionHandler cacheTransactionHandler, CachingPolicy cachingPolicy)
        {
            _commandDefinition = commandDefinition;
            _commandTreeFacts = commandTreeFacts;
            _cacheTransactionHandler = cacheTransactionHandler;
            _cachingPolicy = cachingPolicy;
        }

        /// <summary>
        /// A new provider command is created on every call, and each one is wrapped separately;
        /// only the facts, handler and policy objects are shared between them.
        /// </summary>
        public override DbCommand CreateCommand()
        {
            return new CachingCommand(_commandDefinition.CreateCommand(), _commandTreeFacts, _cacheTransactionHandler, _cachingPolicy);
        }
    }
}
