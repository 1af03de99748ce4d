/*
 * Adds a generator name to a sync table description, so the Firebird provider can read the
 * generator and set it for the table's single primary key. The two constructors differ only in
 * taking one key column or a list of them.
 */
using System.Collections.Generic;
using GARVOLIX.Synchronization;
using GARVOLIX.Utils.Helpers;

namespace GARVOLIX.TaskServer.BusinessLogic.Synchronization
{
    public class FirebirdSyncSchemaTable : SyncSchemaTable
    {
        public string GeneratorName { get { return _generatorName; } }
        
        public FirebirdSyncSchemaTable(string name, string generatorName,string primaryColumn) : base(name, primaryColumn)
        {
            // Only null is rejected; an empty generator name is accepted.
            ExceptionHelper.ThrowIfArgumentIsNull(generatorName, "name is null");
            _generatorName = generatorName;
        }

        public FirebirdSyncSchemaTable(string name, string generatorName, List<string> primaryColumn) : base(name, primaryColumn)
        {
            ExceptionHelper.ThrowIfArgumentIsNull(generatorName, "name is null");
            _generatorName = generatorName;
        }

        readonly string _generatorName;
    }
}
