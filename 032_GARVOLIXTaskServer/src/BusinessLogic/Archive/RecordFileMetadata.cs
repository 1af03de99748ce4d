using System;

namespace GARVOLIX.TaskServer.BusinessLogic.Archive
{
    /// <summary>
    /// Extra data for a record
    /// </summary>
    [Serializable]
    public class RecordFileMetadata
    {
        #region internal Properties
        /// <summary>
        /// Start time of the record
        /// </summary>
        public DateTime StartTime { get; set; }
        /// <summary>
        /// Stop time of the record
        /// </summary>
        public DateTime StopTime { get; set; }
        #endregion
    }
}
