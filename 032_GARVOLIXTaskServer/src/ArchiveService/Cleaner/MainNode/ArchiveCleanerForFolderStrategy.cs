/*
 * Main-node folder cleaning strategy: StartAsync only records a request per folder and channel in
 * the folders holder, and a recurrent timer later drains the holder and cleans each folder
 * synchronously. The timer is static and shared: the first instance constructed creates and starts
 * it, bound to that instance's ExecuteQueue, and every instance is counted. For each drained
 * request the channel sizes are summed, the record folder is reloaded by Guid, and the inherited
 * StartSync performs the clean. Disposal drains once more, and only the last instance disposed
 * stops the timer and clears it so that a later instance creates a new one.
 */
namespace GARVOLIX.TaskServer.ArchiveService.Cleaner.MainNode
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Threading;

    using GARVOLIX.MarshalObjects.Marshal.ArchiveSystemSettings;
    using GARVOLIX.MarshalObjects.Marshal.Nodes.Satellite;
    using GARVOLIX.MarshalObjects.Utils;
    using GARVOLIX.TaskServer.ArchiveService.Cleaner.Interfaces;
    using GARVOLIX.TaskServer.ArchiveService.Cleaner.SatelliteNode;
    using GARVOLIX.TaskServer.BusinessLogic.ArchiveSystemSettings.Interfaces;
    using GARVOLIX.TaskServer.BusinessLogic.Helpers;
    using GARVOLIX.TaskServer.Core;

    internal class ArchiveCleanerForFolderStrategy : ArchiveCleanerAbstractStrategy
    {
        #region Static fields and constants

        /// <summary>
        /// Shared by all instances; its callback is the ExecuteQueue of the instance that created
        /// it, so that instance's holder and lock are the ones used on each tick.
        /// </summary>
        private static RecurrentTask _taskQueue;

        /// <summary>
        /// Instances constructed minus instances disposed; Dispose uses it to find the last live
        /// instance.
        /// </summary>
        private static int _instanceCount;

        #endregion

        #region Private fields

        private readonly object _lockObj = new object();

        private readonly IArchiveCleanerFoldersHolder _archiveCleanerFoldersHolder;

        private readonly IRecordFolderImp _recordFolderImp = IoCServiceServer.Instance.Get<IRecordFolderImp>();

        private bool _isExecute;
        #endregion

        #region Constructor and destructor

        public ArchiveCleanerForFolderStrategy(
            IArchiveSettingsImp archiveSettingsImp,
            IArchiveCleanerFileQueueManager archiveFileQueueManager,
            IArchiveCleanerDirectoryHelper archiveDirectoryHelper,
            IArchiveCleanerFoldersHolder archiveCleanerFoldersHolder)
            : base(archiveSettingsImp, archiveFileQueueManager, archiveDirectoryHelper)
        {
            _archiveCleanerFoldersHolder = archiveCleanerFoldersHolder;
            // Counted before the timer check so that instances reusing an existing timer are
            // counted too and keep it alive.
            Interlocked.Increment(ref _instanceCount);

            // A timer already exists, so this instance adds no timer of its own.
            if (_taskQueue != null)
            {
                return;
            }

            // Uses the same interval parameter, in seconds, as the queue management class.
            var taskTime = ServerNodeParameters.Instance.ServerParameters.ArchiveCleanerFoldersManagment_IntervalCleaning;

            _taskQueue = new RecurrentTask(TimeSpan.FromSeconds(taskTime), this.ExecuteQueue, "ArchiveCleanerForFolderStrategy execute queue");
            _taskQueue.Start();
        }
        #endregion

        /// <summary>
        /// Cleans nothing now; the request is stored in the holder and is handled by the next timer
        /// tick.
        /// </summary>
        public override void StartAsync(MarshalRecordFolder recordFolder, Guid channelGuid, long size)
        {
            _archiveCleanerFoldersHolder.AddOrUpdate(new MarshalArchiveCleanerFolder(recordFolder.Guid, recordFolder.Path, channelGuid, size), channelGuid, size);
        }

        private void ExecuteInternal(MarshalArchiveCleanerFolder archiveCleanerFolder)
        {
            lock (_lockObj)
            {
                // Invalid entries have already been dequeued, so returning here drops them for
                // good.
                if (archiveCleanerFolder == null ||
                    archiveCleanerFolder.RecordFolderGuid == Guid.Empty ||
                    archiveCleanerFolder.ChannelSize.Count == 0 ||
                    !Directory.Exists(archiveCleanerFolder.RecordFolderPath))
                {
                    return;
                }

                // Sums over all channels of the folder: 200 MB and 300 MB give a request for 500
                // MB.
                var size = archiveCleanerFolder.ChannelSize.Select(pair => pair.Value).Sum();

                _loggerImp.Debug(Resource.ArchiveCleanerForFolderStrategy_ClearingDirectory, archiveCleanerFolder.Key, size.BytesToMegabytes());

                var recordFolder = _recordFolderImp.GetByGuidTopData(archiveCleanerFolder.RecordFolderGuid);

                if (recordFolder == null)
                {
                    return;
                }

                // Inherited synchronous clean; it runs while the lock is held, so the other
                // requests in the batch wait for it.
                this.StartSync(recordFolder, size);
            }
        }

        private void ExecuteQueue()
        {
            if (_isExecute)
            {
                return;
            }

            lock (_lockObj)
            {
                try
                {
                    // Set inside the lock and reset in finally, so an exception cannot leave later
                    // ticks skipped forever.
                    this._isExecute = true;
                    _loggerImp.Debug(Resource.ArchiveCleanerForFolderStrategy_PerformingClearing);

                    // Takes every pending request at once, so requests added during this drain
                    // wait for the next tick.
                    var data = _archiveCleanerFoldersHolder.DequeueAll();

                    foreach (var val in data)
                    {
                        // One failing folder is logged and the rest of the batch still runs.
                        try
                        {
                            _loggerImp.Debug(Resource.ArchiveCleanerForFolderStrategy_Directory, val.Key);
                            ExecuteInternal(val);
                        }
                        catch (Exception ex)
                        {
                            _loggerImp.Debug(Resource.ArchiveCleanerForFolderStrategy_UnsuccessfulAttemptCleaning, val.Key, ex.Message);
                            _loggerImp.Debug("StackTrace: {0}", ex.StackTrace);
                        }
                    }
                }
                catch (Exception ex)
                {
                    _loggerImp.Debug(Resource.ArchiveCleanerForFolderStrategy_UnsuccessfulAttemptCleaningError, ex.Message);
                    _loggerImp.Debug("StackTrace: {0}", ex.StackTrace);
                }
                finally
                {
                    this._isExecute = false;
                }
            }
        }

        /// <summary>
        /// Interlocked.Decrement returns the new count, so only the disposal that brings it to zero
        /// stops the timer.
        /// </summary>
        public override void Dispose()
        {
            // Processes remaining requests; the last disposed instance stops the shared timer and
            // clears the static field so a later instance can create a new timer.
            ExecuteQueue();
            if (Interlocked.Decrement(ref _instanceCount) == 0 && _taskQueue != null)
            {
                _taskQueue.Stop();
                _taskQueue = null;
            }
            _loggerImp.Dispose();
        }
    }
}
