/*
 * Stores a query result as plain data: the column metadata, each row as an object array, and the
 * affected-record count, all set once by the constructor.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity.Infrastructure;

namespace GARVOLIX.Data.DataCaching.Cache
{
    /// <summary>
    /// Marked serializable so the snapshot can be passed to serializers that require this
    /// attribute.
    /// </summary>
    [Serializable]
    internal class CachedResults
    {
        public CachedResults( ColumnMetadata[] columnMetadatas, List<object[]> results, int recordsAffected)
        {
            ColumnMetadatas = columnMetadatas;
            Results = results;
            RecordsAffected = recordsAffected;
        }

        public ColumnMetadata[] ColumnMetadatas { get; private set; }
        public List<object[]> Results { get; private set; }
        public int RecordsAffected { get; private set; }
    }
}
