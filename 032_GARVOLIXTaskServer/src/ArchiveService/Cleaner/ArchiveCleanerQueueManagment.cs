/*
 * Periodically drains queued per-folder cleaning requests from the folders holder and runs a
 * synchronous clean for each one through the cleaner strategy. The constructor builds a recurrent
 * timer, but only Start sets it running, at an interval in seconds taken from the server
 * parameters. Each tick takes every pending request at once, skips entries that are invalid or
 * whose record folder no longer exists, and cleans the rest one by one. A shared lock serialises
 * draining, and a busy flag makes an overlapping tick return at once. Disposal runs one final
 * drain before stopping the timer.
 */
namespace GARVOLIX.TaskServer.ArchiveService.Cleaner
{
    using System;
    using System.IO;
    using System.Linq;

    using GARVOLIX.MarshalObjects.Marshal.Nodes.Satellite;
    using GARVOLIX.MarshalObjects.Utils;
    using GARVOLIX.TaskServer.ArchiveService.Cleaner.Interfaces;
    using GARVOLIX.TaskServer.ArchiveService.RecordingLogger;
    using GARVOLIX.TaskServer.ArchiveService.RecordingLogger.Interfaces;
    using GARVOLIX.TaskServer.BusinessLogic.ArchiveSystemSettings;
    using GARVOLIX.TaskServer.BusinessLogic.ArchiveSystemSettings.Interfaces;
    using GARVOLIX.TaskServer.BusinessLogic.Helpers;
    using GARVOLIX.TaskServer.Core;

    internal class ArchiveCleanerQueueManagment : RecordingObject, IArchiveCleanerQueueManagment
    {
        #region Properties

        private IArchiveCleanerFoldersHolder _gueue;

        private IArchiveCleanerStrategy _archiveCleanerStrategy;

        /// <summary>
        /// Resolved from the IoC container on first access and cached in the backing field for
        /// later calls.
        /// </summary>
        public IArchiveCleanerFoldersHolder Gueue
        {
            get { return _gueue ?? (_gueue = IoCServiceServer.Instance.Get<IArchiveCleanerFoldersHolder>()); }
        }

        /// <summary>
        /// Resolved lazily and cached in the same way as the queue, on the first drain that reaches
        /// a valid folder.
        /// </summary>
        public IArchiveCleanerStrategy ArchiveCleanerStrategy
        {
            get { return _archiveCleanerStrategy ?? (_archiveCleanerStrategy = IoCServiceServer.Instance.Get<IArchiveCleanerStrategy>()); }
        }

        #endregion

        #region Private fields

        private readonly RecurrentTask _taskQueue;

        private readonly IRecordingLoggerImp _logger;

        private readonly object _lockObj = new object();

        /// <summary>
        /// Resolved from the IoC container when the instance is constructed, not lazily like the
        /// two properties above.
        /// </summary>
        private readonly IRecordFolderImp _recordFolderImp = IoCServiceServer.Instance.Get<IRecordFolderImp>();

        /// <summary>
        /// True while a drain is in progress; a timer tick that sees it set returns at once instead
        /// of waiting on the lock.
        /// </summary>
        private bool _isExecute;

        /// <summary>
        /// Makes Start idempotent, so a second call does not start the timer again.
        /// </summary>
        private bool _isStarted;

        #endregion

        #region Constructor and destructor

        public ArchiveCleanerQueueManagment()
        {
            _logger = RecordingLoggerProvider.Create(GetType().Name);

            // The interval is read in seconds: a value of 60 means one drain per minute.
            var taskTime = ServerNodeParameters.Instance.ServerParameters.ArchiveCleanerFoldersManagment_IntervalCleaning;

            _taskQueue = new RecurrentTask(TimeSpan.FromSeconds(taskTime), ExecuteQueue, "ArchiveCleanerFoldersManagment execute queue");
        }

        /// <summary>
        /// Drains first so requests queued since the last tick are still processed, then stops the
        /// timer and releases the logger.
        /// </summary>
        protected override void DisposeObject()
        {
            ExecuteQueue();
            _taskQueue.Stop();
            _logger.Dispose();
        }

        #endregion

        private void ExecuteInternal(MarshalArchiveCleanerFolder archiveCleanerFolder)
        {
            lock (_lockObj)
            {
                // These entries were already removed from the holder by DequeueAll, so returning
                // here drops them and does not retry them later.
                if (archiveCleanerFolder == null ||
                    archiveCleanerFolder.RecordFolderGuid == Guid.Empty ||
                    archiveCleanerFolder.ChannelSize.Count == 0 ||
                    !Directory.Exists(archiveCleanerFolder.RecordFolderPath))
                {
                    return;
                }

                // The requested amount is the total over all channels: channel sizes of 100 MB and
                // 50 MB give a request for 150 MB.
                var size = archiveCleanerFolder.ChannelSize.Select(pair => pair.Value).Sum();

                _logger.Debug(Resource.ArchiveCleanerQueueManagment_ClearingDirectory, archiveCleanerFolder.Key, size.BytesToMegabytes());

                // The folder is looked up again by its Guid, so a request for a folder that has
                // since disappeared from the store is dropped.
                var recordFolder = _recordFolderImp.GetByGuidTopData(archiveCleanerFolder.RecordFolderGuid);

                if (recordFolder == null)
                {
                    return;
                }

                // Runs under the lock, so the next folder in the batch waits until this clean has
                // finished.
                this.ArchiveCleanerStrategy.StartSync(recordFolder, size);
            }
        }

        private void ExecuteQueue()
        {
            if (_isExecute)
            {
                return;
            }

            _isExecute = true;

            lock (_lockObj)
            {
                try
                {
                    _logger.Debug(Resource.ArchiveCleanerQueueManagment_PerformingClearingDirectories);

                    // Empties the holder in one call, so any request added during this drain waits
                    // for the next tick.
                    var settings = Gueue.DequeueAll();

                    foreach (var val in settings)
                    {
                        // Each folder has its own try/catch, so a failure on one folder is logged
                        // and the remaining folders are still processed.
                        try
                        {
                            _logger.Debug(Resource.ArchiveCleanerQueueManagment_Directory, val.Key);
                            ExecuteInternal(val);
                        }
                        catch (Exception ex)
                        {
                            _logger.Debug(Resource.ArchiveCleanerQueueManagment_UnsuccessfulAttemptCleaning, val.Key, ex.Message);
                            _logger.Debug("StackTrace: {0}", ex.StackTrace);
                        }
                    }
                }
                catch (Exception ex)
                {
                    _logger.Debug(Resource.ArchiveCleanerQueueManagment_UnsuccessfulAttemptCleaningError, ex.Message);
                    _logger.Debug("StackTrace: {0}", ex.StackTrace);
                }
                finally
                {
                    // Reset in finally so that an exception cannot leave the flag set and block
                    // every later tick.
                    _isExecute = false;
                }
            }
        }

        public void Start()
        {
            if (_isStarted)
            {
                return;
            }

            _isStarted = true;
            _taskQueue.Start();
        }
    }
}
