/*
 * Keeps, per metadata workspace, the set of registered SQL texts. Add, remove and lookup all run
 * under one lock on the dictionary, so concurrent callers always see whole sets. Removal drops a
 * workspace's set once it is empty, so the dictionary only holds workspaces that still have at
 * least one query.
 */
using System.Collections.Generic;
using System.Data.Entity.Core.Metadata.Edm;

namespace GARVOLIX.Data.DataCaching.QueryRegistration
{
    /// <summary>
    /// SQL texts kept per metadata workspace; the same SQL under another workspace is another
    /// registration.
    /// </summary>
    internal class SqlQueryRegistration
    {
        private readonly Dictionary<MetadataWorkspace, HashSet<string>> _queries = new Dictionary<MetadataWorkspace, HashSet<string>>();

        public void AddQuery(MetadataWorkspace workspace, string sql)
        {
            lock (_queries)
            {
                HashSet<string> queries;
                if (!_queries.TryGetValue(workspace, out queries))
                {
                    queries = new HashSet<string>();
                    _queries[workspace] = queries;
                }

                // Adding SQL that is already in the set changes nothing, so a single remove undoes
                // any number of adds.
                queries.Add(sql);
            }
        }

        public bool RemoveQuery(MetadataWorkspace workspace, string sql)
        {
            lock (_queries)
            {
                HashSet<string> queries;
                if (!_queries.TryGetValue(workspace, out queries) || !queries.Remove(sql))
                {
                    return false;
                }

                // Removing the empty set stops the dictionary from keeping workspaces that no
                // longer have any queries.
                if (queries.Count == 0)
                {
                    _queries.Remove(workspace);
                }

                return true;
            }
        }

        public bool ContainsQuery(MetadataWorkspace workspace, string sql)
        {
            lock (_queries)
            {
                HashSet<string> queries;
                return _queries.TryGetValue(workspace, out queries) && queries.Contains(sql);
            }
        }
    }
}
