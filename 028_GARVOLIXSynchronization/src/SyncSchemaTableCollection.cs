/*
 * Adds lookup by name to a collection of schema tables, matching names with case-sensitive string
 * Equals.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;

namespace GARVOLIX.Synchronization
{
    public class SyncSchemaTableCollection : Collection<SyncSchemaTable>
    {
        public SyncSchemaTable this[string tableName]
        {
            get
            {
                // If several tables share a name, the first one in the collection is returned.
                var retTable = Items.FirstOrDefault(table => (table.Name.Equals(tableName)));
                // A missing name raises a general Exception instead of returning null;
                // TableContains can be checked first.
                if(retTable == null)
                    throw new Exception(string.Format("В SyncSchemaTableCollection не найдена таблица tableName: {0}",tableName));
                return retTable;
            }
        }

        public bool TableContains(string tableName)
        {
            return Items.Any(table => (table.Name.Equals(tableName)));
        }
    }
}
