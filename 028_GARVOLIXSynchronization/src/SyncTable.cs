using System.Collections.ObjectModel;
using System.Linq;

namespace GARVOLIX.Synchronization
{
    /// <summary>
    /// Description that is used for synchronization.
    /// </summary>
    public class SyncTable
    {
        /// <summary>
        /// Gets the table being synchronized.
        /// </summary>
        public string TableName { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="SyncTable"/> class.
        /// </summary>
        /// <param name="tableName">Table being synchronized.</param>
        public SyncTable(string tableName)
        {
            // The name is stored as given, including null.
            TableName = tableName;
        }
    }

    /// <summary>
    /// Manages the collection of SyncTable. 
    /// </summary>
    public class SyncTableCollection : Collection<SyncTable>
    {
        /// <summary>
        /// Returns true or false depending on whether the collection has table with the name.
        /// </summary>
        /// <param name="tableName">The name of the table being searched</param>
        public bool Contains(string tableName)
        {
            // The comparison is ordinal and ignores case, so "Orders" and "ORDERS" count as the
            // same table. This is a separate overload taking a name, not the item-based Contains.
            return this.Any(table => table.TableName.Equals(tableName, System.StringComparison.OrdinalIgnoreCase));
        }
    }
}
