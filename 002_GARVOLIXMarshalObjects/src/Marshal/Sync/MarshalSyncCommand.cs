/*
 * Serializable MarshalObject describing one sync record: the server, table and object guid, a
 * transaction id, a delete flag, the user, creation and execution times, an executed flag and
 * error text.
 */
using System;

namespace GARVOLIX.MarshalObjects.Marshal.Sync
{
    [Serializable]
    public class MarshalSyncCommand: MarshalObject
    {
        #region propertyes

        public String ServerId { get; set; }
        public String TableName { get; set; }
        public Guid ObjectId { get; set; }
        public String TransId { get; set; }
        public Boolean IsDeleteInDb { get; set; }
        public String User { get; set; }
        public DateTime DateCreate { get; set; }
        public DateTime DateExecuted { get; set; }
        public Boolean IsExecuted { get; set; }
        public String Error { get; set; }

        #endregion
    }
}
