/*
 * Forwards each of the four session calls, unchanged, to the wrapped ISyncProviderProxy and
 * returns its result. Unlike SyncProvider, sessions here are named by the GUID that BeginSession
 * returns, and the other calls take that GUID back. EndSession also takes a restart flag, which is
 * passed on as is.
 */
using System;

using GARVOLIX.Synchronization.Patches;
namespace GARVOLIX.Synchronization
{
    public abstract class SyncProviderProxy : ISyncProviderProxy
    {
        #region Fields

        private readonly ISyncProviderProxy _proxy;
        #endregion

        #region constructor

        protected SyncProviderProxy(ISyncProviderProxy proxy)
        {
            _proxy = proxy;
        }
        #endregion

        #region public methods

        public Guid BeginSession(SyncSessionContext syncSessionContext)
        {
            return _proxy.BeginSession(syncSessionContext);
        }

        public ChangeBatch GetChanges(Guid syncGuid, RequestChangeBatch requestChangeBatch)
        {
            return _proxy.GetChanges(syncGuid, requestChangeBatch);
        }

        public ApplyChangesStatistics ApplyChanges(Guid syncGuid, ChangeBatch changeBatch)
        {
            return _proxy.ApplyChanges(syncGuid, changeBatch);
        }

        public void EndSession(Guid syncGuid, bool isRollback, bool isRestart)
        {
            _proxy.EndSession(syncGuid, isRollback, isRestart);
        }
        #endregion
    }
}
