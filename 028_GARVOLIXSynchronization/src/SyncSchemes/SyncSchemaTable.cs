using GARVOLIX.Synchronization.Helpers;
using System.Collections.Generic;

namespace GARVOLIX.Synchronization.SyncSchemes
{
    /// <summary>
    /// Describes the table
    /// </summary>
    public class SyncSchemaTable
    {
        /// <summary>
        /// Starts empty, so columns can be added straight after construction.
        /// </summary>
        private SyncSchemaColumnCollection _syncSchemaColumnCollection = new SyncSchemaColumnCollection();

        /// <summary>
        /// Name of the table
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// List of primary key columns
        /// </summary>
        public List<string> PrimaryColumn { get; set; }

        /// <summary>
        /// list of columns that are synchronized
        /// </summary>
        public SyncSchemaColumnCollection SyncSchemaColumnCollection
        {
            get { return _syncSchemaColumnCollection; }
            set { _syncSchemaColumnCollection = value; }
        }

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="SyncSchemaTable"/> class.
        /// </summary>
        public SyncSchemaTable(string name, string primaryColumn)
        {
            // The name must not be null or empty. The string overload throws ArgumentNullException
            // for either.
            name.ThrowIfArgumentIsNull("name is null");

            Name = name;
            // A single key column is wrapped in a one-item list. A null column name still gives a
            // list holding null.
            PrimaryColumn = new List<string> { primaryColumn };
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SyncSchemaTable"/> class.
        /// </summary>
        public SyncSchemaTable(string name, List<string> primaryColumn)
        {
            name.ThrowIfArgumentIsNull("name is null");

            Name = name;
            // The caller's list is kept, not copied, so later edits to it change this key. Null is
            // accepted.
            PrimaryColumn = primaryColumn;
        }

        #endregion
    }
}
