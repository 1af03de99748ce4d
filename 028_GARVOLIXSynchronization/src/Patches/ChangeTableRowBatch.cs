using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace GARVOLIX.Synchronization.Patches
{
    /// <summary>
    /// The rows of one record together with the batches of the parent records its foreign keys
    /// point to, each parent batch again carrying its own parents.
    /// </summary>
    [Serializable]
    public class ChangeTableRowBatch : ChangeDataTableBatch
    {
        public IEnumerable<ChangeTableRowBatch> ForeignKeyRows { get; private set; }

        /// <summary>
        /// The rows of Changes.
        /// </summary>
        public IEnumerable<DataRow> Rows
        {
            get { return Changes.Rows.Cast<DataRow>(); }
        }

        public ChangeTableRowBatch(DataTable dataTable, IEnumerable<ChangeTableRowBatch> foreignKeyRows)
            : base(dataTable)
        {
            ForeignKeyRows = foreignKeyRows;
        }
    }
}
