/*
 * Frees archive disk space for a recording folder by deleting the oldest files until a requested
 * byte count is covered, and separately removes files older than the configured retention days.
 * Space checks go through the directory helper: free space is measured against the folder's quota
 * and, when the folder is the only ordinary directory on its drive, against a 95 percent
 * drive-fill limit. Each successful deletion is reported to the file queue manager, and after a
 * space-driven pass the record file repository is asked to collect database garbage. Cleaning
 * passes serialize on a shared lock; most entry points reach the private Clean path, while
 * StartWithoutCalculateSpaceAsync skips the space calculation.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using GARVOLIX.MarshalObjects.Marshal.ArchiveSystemSettings;
using GARVOLIX.MarshalObjects.Utils;
using GARVOLIX.PluginCore.Helpers;
using GARVOLIX.Repository.Interfaces.Archive;
using GARVOLIX.TaskServer.ArchiveService.Cleaner.Interfaces;
using GARVOLIX.TaskServer.ArchiveService.RecordingLogger;
using GARVOLIX.TaskServer.ArchiveService.RecordingLogger.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.ArchiveEvents.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.ArchiveSystemSettings.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.Helpers;
using GARVOLIX.TaskServer.Core;

namespace GARVOLIX.TaskServer.ArchiveService.Cleaner
{
    internal abstract class ArchiveCleanerAbstractStrategy : IArchiveCleanerStrategy, IDisposable
    {
        /// <summary>
        /// Number of attempts Clean makes when a space check or deletion pass throws; a pass that
        /// completes returns at once.
        /// </summary>
        protected const int _countClear = 3;

        protected readonly object _lock = new object();

        /// <summary>
        /// IsLimitSpaceOnDisk treats drive usage at or above this percentage as full.
        /// </summary>
        protected const int PrecentLimitSpaceOnDisk = 95; // не больше 95% заполнения диска

        private readonly IRecordFileRepository _recordFileRepository = IoCServiceServer.Instance.Get<IRecordFileRepository>();
        protected readonly IRecordingLoggerImp _loggerImp;
        protected readonly IArchiveSettingsImp _archiveSettingsImp;
        protected readonly IArchiveCleanerFileQueueManager ArchiveCleanerFileQueueManager;
        protected readonly IArchiveCleanerDirectoryHelper _archiveDirectoryHelper;

        /// <summary>
        /// Set while a quota-driven Clean runs; it is tested before the lock is taken, so a second
        /// caller during a pass gets 0 immediately instead of waiting.
        /// </summary>
        protected bool _isClearingForRecord;

        protected ArchiveCleanerAbstractStrategy(IArchiveSettingsImp archiveSettingsImp, IArchiveCleanerFileQueueManager archiveCleanerFileQueueManager, IArchiveCleanerDirectoryHelper archiveDirectoryHelper)
        {
            ExceptionHelper.ThrowIfArgumentIsNull(archiveSettingsImp, "archiveSettingsImp is null");
            ExceptionHelper.ThrowIfArgumentIsNull(archiveCleanerFileQueueManager, "archiveCleanerFileQueueManager is null");
            ExceptionHelper.ThrowIfArgumentIsNull(archiveDirectoryHelper, "archiveDirectoryHelper is null");

            _archiveSettingsImp = archiveSettingsImp;
            ArchiveCleanerFileQueueManager = archiveCleanerFileQueueManager;
            _archiveDirectoryHelper = archiveDirectoryHelper;
            _loggerImp = RecordingLoggerProvider.Create(GetType().Name, false);
        }

        /// <summary>
        /// Returns Clean's result: the measured free space when no cleaning was needed, otherwise
        /// the bytes actually deleted, or 0 when skipped or after repeated failures.
        /// </summary>
        public virtual Int64 StartSync(MarshalRecordFolder recordFolder, Int64 size)
        {
            return Clean(recordFolder, size);
        }

        public virtual void StartAsync(MarshalRecordFolder recordFolder, Int64 size)
        {
            // Runs the same Clean on a ThreadedTask; the byte count it produces is not handed back
            // to this caller.
            var threadedTask = new ThreadedTask<Int64>(param => Clean(recordFolder, size), null, "StartAsync Clean for directory", true);
            threadedTask.Start();
        }

        public virtual void StartWithoutCalculateSpaceAsync(MarshalRecordFolder recordFolder, Int64 size)
        {
            // Deletes oldest files up to size without checking free space or the drive-fill limit
            // first.
            var threadedTask = new ThreadedTask<Int64>(param => CleanWithoutCalculateSpace(recordFolder, size), null, "StartWithoutCalculateSpaceAsync Clean for directory", true);
            threadedTask.Start();
        }

        /// <summary>
        /// Delegates to the folder-and-size overload; channelGuid plays no part in the cleaning.
        /// </summary>
        public virtual void StartAsync(MarshalRecordFolder recordFolder, Guid channelGuid, Int64 size)
        {
            StartAsync(recordFolder, size);
        }

        /// <summary>
        /// Retention pass: deletes every file under the default record folder last written at least
        /// FileStoreDaysLimit days ago, holding the same lock as the quota-driven passes.
        /// </summary>
        public virtual Int64 Clean()
        {
            lock (_lock)
            {
                var archiveSettings = _archiveSettingsImp.Get();

                var files = _archiveDirectoryHelper.GetFilesByAge(archiveSettings.DefaultRecordFolder.Path, archiveSettings.FileStoreDaysLimit).ToArray();

                // The target given to DeleteFiles is the total length of all aged files, so the
                // loop works through the whole list instead of stopping at a partial amount; with
                // no aged files the target is 0 and nothing is iterated.
                var size = files.Any() ? files.Sum(f => f.Length) : 0;

                _loggerImp.Debug(Resource.ArchiveCleanerAbstractStrategy_AvailableForCleaning, files.Count(), size);

                _loggerImp.Debug(Resource.ArchiveCleanerAbstractStrategy_Delete);

                var sizeDeleted = DeleteFiles(files, size);

                return sizeDeleted;
            }
        }

        /// <summary>
        /// Starts a recurring task that calls the archive event service's EventRemovedByRing; the
        /// configured CleanByRing value is multiplied by 1000 before being passed as the task's
        /// interval argument.
        /// </summary>
        public virtual void CleanByRing()
        {
            IArchiveEventImp archiveEventImp = IoCServiceServer.Instance.Get<IArchiveEventImp>();
            int _archiveCleanerStrategyCleanByRing = ServerNodeParameters.Instance.ServerParameters.ArchiveCleanerStrategy_CleanByRing;

            var task = new RecurrentTask(_archiveCleanerStrategyCleanByRing * 1000, archiveEventImp.EventRemovedByRing, "archiveCleanerManager CleanByRing task", true);
            task.Start();
        }

        /// <summary>
        /// Quota-driven pass: returns 0 for a zero request, otherwise checks free space and either
        /// returns it unchanged or deletes enough of the oldest files to cover the shortfall.
        /// </summary>
        private Int64 Clean(MarshalRecordFolder recordFolder, Int64 size)
        {
            if (_isClearingForRecord || size == 0)
            {
                return 0;
            }

            _isClearingForRecord = true;
            lock (_lock)
            {
                try
                {
                    // Each attempt ends in a return unless it throws; a thrown exception is logged
                    // and the check is repeated, up to _countClear times.
                    for (var i = 0; i < _countClear; i++)
                    {
                        try
                        {
                            _loggerImp.Debug(Resource.ArchiveCleanerAbstractStrategy_CheckingAvailableSpace, size.BytesToMegabytes());

                            var freeSpace = _archiveDirectoryHelper.GetFreeSpace(recordFolder.Path, recordFolder.MaxSize);

                            var isLimitSpaceOnDisk = IsLimitSpaceOnDisk(recordFolder.Path, recordFolder.MaxSize, PrecentLimitSpaceOnDisk);

                            // Both conditions are required: ample quota space still triggers
                            // cleaning when the drive itself is at or over the fill limit.
                            if (freeSpace > size && isLimitSpaceOnDisk == false)
                            {
                                _loggerImp.Debug(Resource.ArchiveCleanerAbstractStrategy_ClearingArchiveNotRequired, recordFolder.Path, freeSpace.BytesToMegabytes());

                                return freeSpace;
                            }

                            // On a full drive the target adds the drive shortfall to the request;
                            // otherwise it is the request minus current free space, e.g. 300 MB
                            // requested with 100 MB free gives 200 MB to delete.
                            var requalreSize = isLimitSpaceOnDisk == true ? GetRequareSpaceOnDisk(recordFolder.Path, PrecentLimitSpaceOnDisk, size) : GetRequareSpaceOnDisk(size, freeSpace);

                            _loggerImp.Debug(Resource.ArchiveCleanerAbstractStrategy_MustBeReleased, requalreSize.BytesToMegabytes());

                            return DeleteFilesClean(recordFolder.Path, requalreSize);
                        }
                        catch (Exception e)
                        {
                            _loggerImp.Debug("cleanerStrategy Clean. Exception: {0}, StackTrace: {1}", e.Message, e.StackTrace);

                            if (e.InnerException != null)
                            {
                                _loggerImp.Debug("cleanerStrategy Clean. Exception: {0}, StackTrace: {1}", e.InnerException.Message, e.InnerException.StackTrace);
                            }
                        }
                    }
                    // Reached only after every attempt threw.
                    return 0;
                }
                finally
                {
                    // Cleared in finally so an exception cannot leave later requests permanently
                    // skipped.
                    _isClearingForRecord = false;
                }
            }
        }

        /// <summary>
        /// Unlike Clean, this path does not consult _isClearingForRecord and waits for the lock.
        /// </summary>
        private Int64 CleanWithoutCalculateSpace(MarshalRecordFolder recordFolder, Int64 size)
        {
            try
            {
                lock (_lock)
                {
                    return DeleteFilesClean(recordFolder.Path, size);
                }
            }
            catch (Exception e)
            {
                _loggerImp.Debug("cleanerStrategy Clean. Exception: {0}, StackTrace: {1}", e.Message, e.StackTrace);
            }
            return 0;
        }

        private Int64 DeleteFilesClean(string path, Int64 size)
        {
            // Passing null means no exclusions, so every file under the folder is a candidate,
            // ordered oldest write time first.
            var recordingsFiles = _archiveDirectoryHelper.GetFilesOrderedByLastWriteTime(path, null).ToArray();

            _loggerImp.Debug(Resource.ArchiveCleanerAbstractStrategy_RemoveFromDirectory, path);

            var sizeDeleted = DeleteFiles(recordingsFiles, size);
            // A shortfall is only logged; the caller receives the smaller amount actually freed.
            if (sizeDeleted < size)
            {
                _loggerImp.Debug(Resource.ArchiveCleanerAbstractStrategy_CouldNotClearNeededSpace, size.BytesToMegabytes(), sizeDeleted.BytesToMegabytes());
            }

            // The last element is the newest file in the listing, whether or not it was deleted,
            // and its write time becomes the garbage-collection cutoff; an empty folder skips
            // collection.
            var fileInfo = recordingsFiles.LastOrDefault();

            if (fileInfo != null)
            {
                CollectGarbage(fileInfo.LastWriteTime);
            }

            return sizeDeleted;
        }

       private void CollectGarbage(DateTime time)
        {
            var stopWatch = Stopwatch.StartNew();
         
           // Timed so the log shows how long the repository's database cleanup took.
           _recordFileRepository.CollectDatabaseGarbage(time);

            stopWatch.Stop();
            _loggerImp.Debug(Resource.ArchiveCleanerAbstractStrategy_GarbageRemoval, stopWatch.ElapsedMilliseconds);
        }

        /// <summary>
        /// Deletes files in the given order and returns the bytes freed, stopping as soon as the
        /// running total reaches sizeToRemove; a target of 0 still deletes the first file.
        /// </summary>
        private Int64 DeleteFiles(IEnumerable<FileInfo> files, Int64 sizeToRemove)
        {
            Int64 sizeDeleted = 0;

            foreach (var fileInfo in files)
            {
                try
                {
                    // Size is read and added only around a successful Delete, so a file whose
                    // deletion throws is logged, skipped and not counted toward the total.
                    var fileSize = fileInfo.Length;
                    fileInfo.Delete();
                    
                    sizeDeleted += fileSize;
                    
                    // Each removed path is passed to the queue manager right after its deletion.
                    ArchiveCleanerFileQueueManager.StartSync(fileInfo.FullName);

                    if (sizeDeleted >= sizeToRemove)
                    {
                        _loggerImp.Debug(Resource.ArchiveCleanerAbstractStrategy_TotalDeleted, sizeDeleted.BytesToMegabytes());

                        break;
                    }
                }
                catch (System.Exception ex)
                {
                    _loggerImp.Error(TaskServerResources.ErrorDeleteFile, fileInfo.FullName, ex.Message);
                }
            }

            return sizeDeleted;
        }

        /// <summary>
        /// True only when the folder is the sole ordinary directory on its drive, its quota reaches
        /// the limit share of the drive, and real drive usage is at or above the limit. E.g. a 960
        /// GB quota on a 1000 GB drive is 96 percent; with 40 GB free, usage is also 96 percent, so
        /// the result is true.
        /// </summary>
        private Boolean IsLimitSpaceOnDisk(String path, Int64 folderSize, Int32 precentLimitSpaceOnDisk)
        {
            var dirInfo = new DirectoryInfo(path);
            var rootName = dirInfo.Root.Name;

            if (_archiveDirectoryHelper.IsOnlyOneDirectoryOnDisk(rootName))
            {
                var driveSize = _archiveDirectoryHelper.GetDriveTotalSpace(rootName);
                var driveTotalFreeSpace = _archiveDirectoryHelper.GetDriveTotalFreeSpace(rootName);

                // Integer division truncates, so 94.9 percent counts as 94.
                var precentFolderSize = folderSize * 100 / driveSize;

                _loggerImp.Debug(Resource.ArchiveCleanerAbstractStrategy_SpaceOnDisk, precentFolderSize);

                if (precentFolderSize < precentLimitSpaceOnDisk)
                {
                    // диск не полностью заполнен папками, есть еще свободое место
                    return false;
                }

                var usedSpaceOnDrive = driveSize - driveTotalFreeSpace;
                var usedSpaceOnDrivePrecent = usedSpaceOnDrive * 100 / driveSize;

                _loggerImp.Debug(Resource.ArchiveCleanerAbstractStrategy_DiskSpaceUsed, usedSpaceOnDrivePrecent);

                return usedSpaceOnDrivePrecent >= precentLimitSpaceOnDisk;
            }
            return false;
        }

        /// <summary>
        /// Adds to the request the amount by which drive free space falls short of the reserve the
        /// limit keeps free. E.g. a 1000 GB drive at 95 percent reserves 50 GB; with 30 GB free the
        /// result is the request plus 20 GB.
        /// </summary>
        private long GetRequareSpaceOnDisk(String path, Int32 precentLimitSpaceOnDisk, long requareSize)
        {
            var dirInfo = new DirectoryInfo(path);
            var rootName = dirInfo.Root.Name;

            var driveSize = _archiveDirectoryHelper.GetDriveTotalSpace(rootName);
            var driveTotalFreeSpace = _archiveDirectoryHelper.GetDriveTotalFreeSpace(rootName);

            Int64 driveTotalSpace = driveSize * (100 - precentLimitSpaceOnDisk) / 100;
            Int64 delta = driveTotalFreeSpace - driveTotalSpace;
            if (delta < 0)
            {
                return Math.Abs(delta) + requareSize;
            }
            else
            {
                return requareSize;
            }

        }

        /// <summary>
        /// freeSpace is negative when the folder is over its quota; the overage is then added to
        /// the request, e.g. 300 requested with free space -50 gives 350.
        /// </summary>
        private long GetRequareSpaceOnDisk(long requareSize, long freeSpace)
        {
            if (freeSpace < 0)
            {
                return requareSize + Math.Abs(freeSpace);
            }
            return requareSize - freeSpace;
        }

        /// <summary>
        /// Disposes the injected queue manager along with the logger, so the manager must not be
        /// used after this strategy is disposed.
        /// </summary>
        public virtual void Dispose()
        {
            _loggerImp.Dispose();
            ArchiveCleanerFileQueueManager.Dispose();
        }
    }
}
