/*
 * Extends a change batch with a generator value read from the source database, so that after the
 * rows are applied the provider can set the target's generator to the same value.
 */
using System;
using System.Data;
using GARVOLIX.Synchronization;

namespace GARVOLIX.TaskServer.BusinessLogic.Synchronization
{
    [Serializable]
    public class FirebirdChangeBatch : ChangeBatch
    {
        public long GeneratorValue
        {
            get { return _generatorValue; }
        }

        public FirebirdChangeBatch(DataTable dataTable, long generatorValue)
            : base(dataTable)
        {
            _generatorValue = generatorValue;
        }

        readonly long _generatorValue;
    }
}
