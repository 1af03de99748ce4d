/*
 * A per-channel cleaner strategy that does no deleting itself: StartAsync passes the folder, the
 * channel GUID and the requested size to a shared folder manager and returns null instead of a
 * task. Used space is the summed length of every file the directory helper lists for the archive
 * path, leaving out the dummy file. GetFreeSpace subtracts that sum from the configured maximum.
 * CorrectSize turns a requested size into the amount by which it exceeds the free space.
 */
using GARVOLIX.MarshalObjects.Marshal.ArchiveSystemSettings;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Utils;
using GARVOLIX.TaskServer.ArchiveService.Cleaner.ArchiveCleanerQueues;
using GARVOLIX.TaskServer.ArchiveService.Cleaner.Interfaces;
using GARVOLIX.TaskServer.ArchiveService.RecordingLogger.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.ArchiveSystemSettings.Interfaces;
using System;
using System.IO;
using System.Linq;

namespace GARVOLIX.TaskServer.ArchiveService.Cleaner
{
    internal class ArchiveCleanerForFolderStrategy : ArchiveCleanerAbstractStrategy
    {
        private readonly MarshalChannel _channel;
        private readonly IArchiveCleanerFoldersManagment _cleanerFoldersManagment;

        public ArchiveCleanerForFolderStrategy(IArchiveSettingsImp archiveSettingsImp,
        IArchiveCleanerQueueManager archiveQueueManager,
        IArchiveCleanerDirectoryHelper archiveDirectoryHelper,
        IRecordingLoggerImp loggerImp, MarshalChannel channel)
            : base(archiveSettingsImp, archiveQueueManager, archiveDirectoryHelper, loggerImp) {
            _channel = channel;
            // The folder manager is obtained for the process-wide ArchiveCleanerFolders.Instance
            // holder together with this strategy.
            _cleanerFoldersManagment = ArchiveCleanerFoldersManagment.GetInstance(ArchiveCleanerFolders.Instance, this);
        }

        /// <summary>
        /// Callers get null, not a task, so they must not wait on the result; the work is keyed by
        /// the channel GUID, so _channel must be set.
        /// </summary>
        public override ThreadedTask<long> StartAsync (MarshalRecordFolder recordFolder, long size) {
            _cleanerFoldersManagment.StartAsync(recordFolder, _channel.Guid, size);
            return null;
        }

        protected override long GetFreeSpace(string path, long maxSize) {
            // The result goes negative when the archive already holds more than the maximum, e.g.
            // maxSize 100 and 120 on disk gives -20.
            return maxSize - GetCurrentFolderSize(path);
        }

        /// <summary>
        /// When free space is short, only the shortfall is returned: size 50 with free 30 gives 20,
        /// and with free -20 it gives 70. With free 80 it returns the full 50.
        /// </summary>
        protected override long CorrectSize(long size, long freeSpace) {
            if (freeSpace < size) {
                return (size - freeSpace);
            }
            return size;
        }

        #region Methods

        private long GetCurrentFolderSize(string path) {
            _loggerImp.Debug("Текущий размер архива \"{0}\"... Старт.", path);
            var size = GetRecordedFileSizes(path);
            _loggerImp.Debug("Текущий размер архива. Завершено. Всего: {0}", size);
            return size;
        }

        private long GetRecordedFileSizes(string path) {
            _loggerImp.Debug("Размер всех ранее записанных каналов для архива \"{0}\". Старт.", path);
            var allFiles = _archiveDirectoryHelper.GetFilesByDirectory(path).ToList();
            string pathToDummy = _archiveDirectoryHelper.GetPathToDummyFile(path);
            // The dummy file is matched by exact full-path comparison, so it never counts toward
            // the archive size.
            var allowFile = allFiles.Where(f => !f.FullName.Equals(pathToDummy)).ToList();
            var result = 0L;
            foreach (FileInfo file in allowFile) {
                // Reading Length can throw, for example if the file vanished after listing; such a
                // file is logged and counted as zero instead of aborting the sum.
                try {
                    result += file.Length;
                }
                catch (Exception ex) {
                    _loggerImp.Debug (ex.Message);
                }
            }

            _loggerImp.Debug("Размер всех ранее записанных каналов. Завершено. Всего: {0}", result);
            return result;
        }

        #endregion
    }
}
