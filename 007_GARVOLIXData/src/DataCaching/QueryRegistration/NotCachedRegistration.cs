/*
 * Keeps one process-wide registry of SQL statements that must not be cached, keyed by metadata
 * workspace. Each method forwards to a single shared SqlQueryRegistration.
 */
using System.Data.Entity.Core.Metadata.Edm;

namespace GARVOLIX.Data.DataCaching.QueryRegistration
{
    internal sealed class NotCachedRegistration
    {
        /// <summary>
        /// This is the only instance because the constructor is private, so every caller shares the
        /// same registrations.
        /// </summary>
        public static readonly NotCachedRegistration Instance = new NotCachedRegistration();

        private readonly SqlQueryRegistration _notCachedSqlQueries = new SqlQueryRegistration();

        private NotCachedRegistration()
        {
        }

        public void AddNotCachedQuery(MetadataWorkspace workspace, string sql)
        {
            _notCachedSqlQueries.AddQuery(workspace, sql);
        }

        /// <summary>
        /// Passes back the boolean that SqlQueryRegistration reports for the removal.
        /// </summary>
        public bool RemoveNotCachedQuery(MetadataWorkspace workspace, string sql)
        {
            return _notCachedSqlQueries.RemoveQuery(workspace, sql);
        }

        public bool IsQueryNotCached(MetadataWorkspace workspace, string sql)
        {
            return _notCachedSqlQueries.ContainsQuery(workspace, sql);
        }
    }
}
