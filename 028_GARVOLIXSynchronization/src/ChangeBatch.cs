/*
 * Wraps a DataTable of changes in a serializable object whose table is set only by the
 * constructor.
 */
using System;
using System.Data;

namespace GARVOLIX.Synchronization
{
    [Serializable]
    public class ChangeBatch
    {
        public DataTable Changes { get; private set; }
        public ChangeBatch(DataTable dataTable)
        {
            Changes = dataTable;
        }
    }
}
