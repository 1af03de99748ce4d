/*
 * Describes a synchronized table that also carries a generator name, in addition to the name and
 * primary key that SyncSchemaTable handles.
 */
using System.Collections.Generic;
using GARVOLIX.Synchronization.SyncSchemes;
using GARVOLIX.Utils.Helpers;

namespace GARVOLIX.TaskServer.BusinessLogic.Synchronization.SyncSchemes
{
    public class FirebirdSyncSchemaTable: SyncSchemaTable
    {
        /// <summary>
        /// Set once in either constructor and exposed read-only through GeneratorName.
        /// </summary>
        private readonly string _generatorName;

        public string GeneratorName
        {
            get { return _generatorName; }
        }

        public FirebirdSyncSchemaTable(string name, string generatorName, string primaryColumn) : base(name, primaryColumn)
        {
            ExceptionHelper.ThrowIfArgumentIsNull(generatorName, "name is null");
            _generatorName = generatorName;
        }

        /// <summary>
        /// This overload takes a composite key as a list of column names; the generator name is
        /// checked the same way.
        /// </summary>
        public FirebirdSyncSchemaTable(string name, string generatorName, List<string> primaryColumn) : base(name, primaryColumn)
        {
            ExceptionHelper.ThrowIfArgumentIsNull(generatorName,"name is null");
            _generatorName = generatorName;
        }
    }
}
