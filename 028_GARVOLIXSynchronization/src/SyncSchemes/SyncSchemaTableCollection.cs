using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace GARVOLIX.Synchronization.SyncSchemes
{
    public class SyncSchemaTableCollection : Collection<SyncSchemaTable>
    {
        /// <summary>
        /// Returns a table object with the desired name
        /// </summary>
        public SyncSchemaTable this[string tableName]
        {
            get
            {
                // The match is exact and case-sensitive, unlike SyncTableCollection.Contains,
                // which ignores case.
                SyncSchemaTable syncSchemaTable = Items.FirstOrDefault(table => table.Name.Equals(tableName));

                // A missing table throws instead of returning null. Call TableContains first when
                // the table may be absent.
                if (syncSchemaTable == null)
                    throw new Exception(string.Format(Resource.SyncSchemaTableCollection_TableNotFound, tableName));

                return syncSchemaTable;
            }
        }

        /// <summary>
        /// Checks if there is a table with the given name
        /// </summary>
        public bool TableContains(string tableName)
        {
            return Items.Any(table => table.Name.Equals(tableName));
        }
    }
}
