/*
 * Table change batch that also carries a Firebird generator value: FirebirdSyncProvider.GetChanges
 * fills it from the source, and ApplyChanges sets the destination generator to it.
 */
using System.Data;
using GARVOLIX.Synchronization.Patches;

namespace GARVOLIX.TaskServer.BusinessLogic.Synchronization.Firebirds
{
    [System.Serializable]
    public class FirebirdChangeDataTableBatch : ChangeTableBatch
    {
        private readonly long _generatorValue;

        public long GeneratorValue
        {
            get { return _generatorValue; }
        }

        public FirebirdChangeDataTableBatch(DataTable dataTable, long generatorValue)
            : base(dataTable)
        {
            _generatorValue = generatorValue;
        }
    }
}
