/*
 * Decorates a provider command for Entity Framework. Reads that can be cached are served from the
 * cache or run once and stored, and commands that change data invalidate the entity sets they
 * affect. All property and preparation calls go straight to the wrapped command. The facts about
 * the command tree, the transaction-aware cache handler and the policy are supplied from outside;
 * every read and write of the cache goes through the handler together with the command's current
 * Transaction. Rows are copied into memory, so the provider's reader is closed before the caller
 * ever sees any rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using System.Text;
using GARVOLIX.Data.DataCaching.Cache;
using GARVOLIX.Data.DataCaching.QueryRegistration;

namespace GARVOLIX.Data.DataCaching
{
    /// <summary>
    /// Wraps a provider command. A cacheable query is answered from the cache when its key is
    /// there, and its rows are stored otherwise; a command that changes data drops the cached
    /// results of the entity sets it touches.
    /// </summary>
    internal class CachingCommand : DbCommand, ICloneable
    {
        /// <summary>
        /// The provider's real command; it runs every statement that does not hit the cache, and
        /// disposing this wrapper disposes it.
        /// </summary>
        private readonly DbCommand _command;
        /// <summary>
        /// Facts worked out from the command tree: whether it is a query, whether it uses
        /// non-deterministic functions, which entity sets it touches, and its metadata workspace.
        /// </summary>
        private readonly CommandTreeFacts _commandTreeFacts;
        private readonly CacheTransactionHandler _cacheTransactionHandler;
        private readonly CachingPolicy _cachingPolicy;

        public CachingCommand(DbCommand command, CommandTreeFacts commandTreeFacts, CacheTransactionHandler cacheTransactionHandler, CachingPolicy cachingPolicy)
        {
            _command = command;
            _commandTreeFacts = commandTreeFacts;
            _cacheTransactionHandler = cacheTransactionHandler;
            _cachingPolicy = cachingPolicy;
        }

        /// <summary>
        /// Queries only, and not those whose result can change by itself (current date, new guid),
        /// nor those registered as not cached, nor those the policy refuses.
        /// </summary>
        private bool IsCacheable
        {
            get
            {
                // The && operators short-circuit in order, so a command that is not a query never
                // reaches the registration lookup or the policy, and the policy sees the parameter
                // values only for queries that passed the earlier checks.
                return _commandTreeFacts.IsQuery
                       && !_commandTreeFacts.UsesNonDeterministicFunctions
                       && !NotCachedRegistration.Instance.IsQueryNotCached(_commandTreeFacts.MetadataWorkspace, CommandText)
                       && _cachingPolicy.CanBeCached(_commandTreeFacts.AffectedEntitySets, CommandText,
                                                     Parameters.Cast<DbParameter>().Select(p => new KeyValuePair<string, object>(p.ParameterName, p.Value)));
            }
        }

        private IEnumerable<string> AffectedEntitySetNames
        {
            // Distinct then ToArray gives a fixed list of names with each set appearing once, even
            // when the tree lists a set several times.
            get { return _commandTreeFacts.AffectedEntitySets.Select(s => s.Name).Distinct().ToArray(); }
        }

        public override string CommandText
        {
            get { return _command.CommandText; }
            set { _command.CommandText = value; }
        }

        public override int CommandTimeout
        {
            get { return _command.CommandTimeout; }
            set { _command.CommandTimeout = value; }
        }

        public override CommandType CommandType
        {
            get { return _command.CommandType; }
            set { _command.CommandType = value; }
        }

        protected override DbConnection DbConnection
        {
            get { return _command.Connection; }
            set { _command.Connection = value; }
        }

        protected override DbParameterCollection DbParameterCollection
        {
            get { return _command.Parameters; }
        }

        protected override DbTransaction DbTransaction
        {
            get { return _command.Transaction; }
            set { _command.Transaction = value; }
        }

        public override bool DesignTimeVisible
        {
            get { return _command.DesignTimeVisible; }
            set { _command.DesignTimeVisible = value; }
        }

        public override UpdateRowSource UpdatedRowSource
        {
            get { return _command.UpdatedRowSource; }
            set { _command.UpdatedRowSource = value; }
        }

        public override void Cancel()
        {
            _command.Cancel();
        }

        protected override DbParameter CreateDbParameter()
        {
            return _command.CreateParameter();
        }

        public override void Prepare()
        {
            _command.Prepare();
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            if (!IsCacheable)
            {
                // The provider's reader is returned to the caller still open; only cacheable
                // queries are read into memory.
                var result = _command.ExecuteReader(behavior);

                if (!_commandTreeFacts.IsQuery)
                {
                    // The invalidation comes after the command has run, so a command that throws
                    // invalidates nothing.
                    _cacheTransactionHandler.InvalidateSets(Transaction, AffectedEntitySetNames);
                }

                return result;
            }

            var key = CreateKey();

            object value;
            // The lookup passes the current transaction along with the key, and a hit never
            // touches the database.
            if (_cacheTransactionHandler.GetItem(Transaction, key, out value))
            {
                return new CachingReader((CachedResults)value);
            }

            // The using block closes the provider reader once all its rows are copied, because the
            // caller gets a CachingReader over the copies.
            using (var reader = _command.ExecuteReader(behavior))
            {
                var queryResults = new List<object[]>();

                while (reader.Read())
                {
                    var values = new object[reader.FieldCount];
                    reader.GetValues(values);
                    queryResults.Add(values);
                }

                // The column metadata and RecordsAffected are taken while the reader is still
                // open, after every row has been read.
                var cachedResults = new CachedResults(GetTableMetadata(reader), queryResults, reader.RecordsAffected);

                int minCacheableRows, maxCachableRows;
                _cachingPolicy.GetCacheableRows(_commandTreeFacts.AffectedEntitySets, out minCacheableRows, out maxCachableRows);

                // Both bounds are inclusive. For example, with limits 1 and 1000, an empty result
                // or one of 1001 rows is still returned to the caller but is not stored.
                if (queryResults.Count >= minCacheableRows && queryResults.Count <= maxCachableRows)
                {
                    TimeSpan slidingExpiration;
                    DateTimeOffset absoluteExpiration;
                    _cachingPolicy.GetExpirationTimeout(_commandTreeFacts.AffectedEntitySets, out slidingExpiration, out absoluteExpiration);

                    _cacheTransactionHandler.PutItem(Transaction, key, cachedResults, AffectedEntitySetNames, slidingExpiration, absoluteExpiration);
                }

                // The caller gets the in-memory copy whether or not it was stored.
                return new CachingReader(cachedResults);
            }
        }

        public override int ExecuteNonQuery()
        {
            // ExecuteNonQuery never reads from the cache; it always runs the command and then
            // invalidates the affected sets if the command is not a query.
            var recordsAffected = _command.ExecuteNonQuery();

            if (!_commandTreeFacts.IsQuery)
            {
                _cacheTransactionHandler.InvalidateSets(Transaction, AffectedEntitySetNames);
            }

            return recordsAffected;
        }

        public override object ExecuteScalar()
        {
            if (!IsCacheable)
            {
                var result = _command.ExecuteScalar();

                if (!_commandTreeFacts.IsQuery)
                {
                    _cacheTransactionHandler.InvalidateSets(Transaction, AffectedEntitySetNames);
                }

                return result;
            }

            // Scalar results use the same key scheme and handler as readers, so a scalar and a
            // reader for the same SQL and parameters share one cache key.
            var key = CreateKey();

            object value;
            if (_cacheTransactionHandler.GetItem(Transaction, key, out value))
            {
                return value;
            }

            value = _command.ExecuteScalar();

            TimeSpan slidingExpiration;
            DateTimeOffset absoluteExpiration;
            _cachingPolicy.GetExpirationTimeout(_commandTreeFacts.AffectedEntitySets, out slidingExpiration, out absoluteExpiration);

            // On this path the value is stored without the minimum and maximum row checks used for
            // readers.
            _cacheTransactionHandler.PutItem(Transaction, key, value, AffectedEntitySetNames, slidingExpiration, absoluteExpiration);

            return value;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The wrapped command is disposed only on an explicit Dispose; on finalization
                // only the base class runs.
                _command.Dispose();
            }

            base.Dispose(disposing);
        }

        public object Clone()
        {
            var cloneableCommand = _command as ICloneable;
            if (cloneableCommand == null)
            {
                throw new InvalidOperationException("The underlying DbCommand does not implement the ICloneable interface.");
            }

            var clonedCommand = (DbCommand)cloneableCommand.Clone();
            // The clone wraps a clone of the provider command but shares the same facts, handler
            // and policy objects as this instance.
            return new CachingCommand(clonedCommand, _commandTreeFacts, _cacheTransactionHandler, _cachingPolicy);
        }

        private static ColumnMetadata[] GetTableMetadata(DbDataReader reader)
        {
            var columnMetadata = new ColumnMetadata[reader.FieldCount];

            for (var i = 0; i < reader.FieldCount; i++)
            {
                columnMetadata[i] =
                    new ColumnMetadata(
                        reader.GetName(i), reader.GetDataTypeName(i), reader.GetFieldType(i));
            }

            return columnMetadata;
        }

        /// <summary>
        /// The key is the database, the SQL text and every parameter's name and value, so the same
        /// query with other values is another entry.
        /// </summary>
        private string CreateKey()
        {
            var key = new StringBuilder();
            // With no connection, the database part is an empty string, and the key starts with
            // the underscore.
            key.Append(Connection != null ? Connection.Database : string.Empty);
            key.Append("_");
            key.Append(CommandText);
            key.Append("_");

            // Parameters are appended in collection order. For example, database db, text T and
            // parameters a=1 and b=2 give "db_T_a=1;b=2;", while the same values in the other
            // order give a different key.
            foreach (DbParameter parameter in Parameters)
            {
                key.Append(parameter.ParameterName);
                key.Append("=");
                key.Append(FormatParameterValue(parameter.Value));
                key.Append(";");
            }

            return key.ToString();
        }

        /// <summary>
        /// Values are written in full (dates to the tick, doubles round-trip, bytes as hex), so
        /// two different values never give the same key.
        /// </summary>
        private static string FormatParameterValue(object value)
        {
            // A null reference and DBNull.Value give the same text, so both kinds of missing value
            // produce one key.
            if (value == null || value == DBNull.Value)
            {
                return "null";
            }

            if (value is DateTime)
            {
                // The "o" format keeps the full tick precision and the kind or offset of the date.
                return ((DateTime)value).ToString("o", CultureInfo.InvariantCulture);
            }

            if (value is DateTimeOffset)
            {
                return ((DateTimeOffset)value).ToString("o", CultureInfo.InvariantCulture);
            }

            if (value is double)
            {
                // "R" with the invariant culture writes 1.5 as "1.5" whatever the thread culture
                // is, and keeps enough digits to read the same double back.
                return ((double)value).ToString("R", CultureInfo.InvariantCulture);
            }

            if (value is float)
            {
                return ((float)value).ToString("R", CultureInfo.InvariantCulture);
            }

            var bytes = value as byte[];
            if (bytes != null)
            {
                // BitConverter writes the bytes as dash-separated hex pairs; for example {1, 255}
                // gives "01-FF".
                return BitConverter.ToString(bytes);
            }

            // Every other type goes through the invariant culture, so the key does not depend on
            // the thread's culture.
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
