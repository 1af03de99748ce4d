/*
 * Holds the counters of one synchronization run: applied, failed and total changes for upload and
 * for download, plus start and end times; it has no logic, so callers set every value.
 */
using System;

namespace GARVOLIX.Synchronization
{
    /// <summary>
    /// Synchronization statistics.
    /// </summary>
    public class SyncOperationStatistics
    {
        public int DownloadChangesApplied { get; set; }

        public int DownloadChangesFailed { get; set; }

        public int DownloadChangesTotal { get; set; }

        public DateTime SyncEndTime { get; set; }

        public DateTime SyncStartTime { get; set; }

        public int UploadChangesApplied { get; set; }

        public int UploadChangesFailed { get; set; }

        public int UploadChangesTotal { get; set; }
    }
}
