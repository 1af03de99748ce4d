using System;
using System.Data;

namespace GARVOLIX.Synchronization.Patches
{
    /// <summary>
    /// All rows of a table: the patch of a whole-table synchronization.
    /// </summary>
    [Serializable]
    public class ChangeTableBatch : ChangeDataTableBatch
    {
        public ChangeTableBatch(DataTable dataTable)
            : base(dataTable)
        {
        }
    }
}
