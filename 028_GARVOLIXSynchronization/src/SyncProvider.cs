/*
 * Base class for sync providers: BeginSession opens a session, GetChanges and ApplyChanges read
 * and write it, and EndSession closes it with a commit or a rollback. Each instance gets a new
 * random GUID as its ProviderGuid when it is constructed.
 */
using System;

using GARVOLIX.Synchronization.Patches;
using GARVOLIX.Synchronization.Helpers;

namespace GARVOLIX.Synchronization
{
    public abstract class SyncProvider
    {
        #region properties

        public Guid ProviderGuid { get; private set; }
        #endregion

        #region constructor

        protected SyncProvider()
        {
            ProviderGuid = Guid.NewGuid(); 
        }

        #endregion

        #region internal methdos

        public abstract void BeginSession(SyncSessionContext syncSessionContext);

        public abstract ChangeBatch GetChanges(string tableName, Guid? objectGuid = null);

        public abstract ApplyChangesStatistics ApplyChanges(ChangeBatch changeBatch);

        public abstract void EndSession(bool isRollback);
        #endregion
    }
}
