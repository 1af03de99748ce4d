/*
 * Row change batch whose foreign-key rows are kept here as the same Firebird type; the base
 * receives null instead, and FirebirdSyncProvider builds the nested tree.
 */
using System.Collections.Generic;
using GARVOLIX.Synchronization.Patches;
using System.Data;

namespace GARVOLIX.TaskServer.BusinessLogic.Synchronization.Firebirds
{
    [System.Serializable]
    public class FirebirdChangeTableRowBatch : ChangeTableRowBatch
    {
        public IEnumerable<FirebirdChangeTableRowBatch> ForeignKeyRows { get; private set; }

        public FirebirdChangeTableRowBatch(DataTable dataTable, IEnumerable<FirebirdChangeTableRowBatch> foreignKeyRows)
            : base(dataTable, null)
        {
            ForeignKeyRows = foreignKeyRows;
        }
    }
}
