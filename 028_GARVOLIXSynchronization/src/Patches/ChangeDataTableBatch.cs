using System;
using System.Data;

namespace GARVOLIX.Synchronization.Patches
{
    /// <summary>
    /// A patch whose changes are the rows of a DataTable named after the synchronized table.
    /// </summary>
    [Serializable]
    public abstract class ChangeDataTableBatch : ChangeBatch
    {
        /// <summary>
        /// The table is stored as given, not copied.
        /// </summary>
        public DataTable Changes { get; private set; }

        public override string TableName
        {
            get { return Changes.TableName; }
        }

        protected ChangeDataTableBatch(DataTable dataTable)
        {
            Changes = dataTable;
        }
    }
}
