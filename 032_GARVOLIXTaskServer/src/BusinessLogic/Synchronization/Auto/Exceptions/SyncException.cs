/*
 * Exception that carries the failing synchronization command along with the error text, exposed
 * through the SyncRecord property.
 */
using System;
using GARVOLIX.MarshalObjects.Marshal.Sync;

namespace GARVOLIX.TaskServer.BusinessLogic.Synchronization.Auto.Exceptions
{
    [Serializable]
    public class SyncException : Exception
    {
        public MarshalSyncCommand SyncRecord { get; private set; }

        public SyncException(MarshalSyncCommand syncRecord, string error)
            : base(error)
        {
            SyncRecord = syncRecord;
        }
    }
}
