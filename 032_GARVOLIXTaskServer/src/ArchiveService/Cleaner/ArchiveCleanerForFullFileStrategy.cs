/*
 * Measures an archive's used space from three sources: finished files on disk, files that
 * recording channel threads are writing now, and the dummy file. A file being written is charged
 * at its channel's configured RecordingPacketSize, not its current length. It is also left out of
 * the disk scan so it is not counted twice. The dummy file is likewise skipped in the scan and
 * added through the helper's own size call. GetFreeSpace subtracts the total from the maximum.
 */
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.TaskServer.ArchiveService.Cleaner.Interfaces;
using GARVOLIX.TaskServer.ArchiveService.Recording.Interfaces;
using GARVOLIX.TaskServer.ArchiveService.RecordingLogger.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.ArchiveSystemSettings.Interfaces;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace GARVOLIX.TaskServer.ArchiveService.Cleaner
{
    internal partial class ArchiveCleanerForFullFileStrategy : ArchiveCleanerAbstractStrategy
    {
        /// <summary>
        /// Recording threads whose Path is matched against the archive path by string prefix to
        /// tell files in progress from finished ones.
        /// </summary>
        private readonly List<IRecordingChannelThread> _recordingChannels;

        protected override long GetFreeSpace(string path, long maxSize) {
            return maxSize - GetCurrentFolderSize(path);
        }

        #region Methods

        private long GetCurrentFolderSize(string path) {
            _loggerImp.Debug("Текущий размер архива \"{0}\"... Старт.", path);
            var size = GetRecordedFileSizes(path) +
                GetRecordingFileSizes(path) + _archiveDirectoryHelper.GetDummyFileSize(path);
            _loggerImp.Debug("Текущий размер архива. Завершено. Всего: {0}", size);
            return size;
        }

        /// <summary>
        /// Deferred query: each Contains call in GetRecordedFileSizes walks _recordingChannels
        /// again. Threads with a null or empty Path are ignored.
        /// </summary>
        private IEnumerable<string> GetRecordingFiles(string path) {
            return _recordingChannels.Where(channelThread => !string.IsNullOrEmpty(channelThread.Path) &&
                         channelThread.Path.StartsWith(path)).Select((channelThread => channelThread.Path));
        }

        private long GetRecordingFileSizes(string path) {
            _loggerImp.Debug("Размер файлов, которые пишутся в данный момент для архива \"{0}\". Старт.", path);
            // Each writing thread counts its packet size, e.g. two channels with a packet size of
            // 10 MB reserve 20 MB whatever they have written so far.
            var result = _recordingChannels.
                Where(channelThread => !string.IsNullOrEmpty(channelThread.Path) && channelThread.Path.StartsWith(path)).
                Sum((channelThread => channelThread.Channel.RecordSettings.RecordingPacketSize));
            _loggerImp.Debug("Размер файлов, которые пишутся в данный момент. Завершено. Всего: {0}", result);
            return result;
        }

        private long GetRecordedFileSizes(string path) {
            _loggerImp.Debug("Размер всех ранее записанных каналов для архива \"{0}\". Старт.", path);
            var allFiles = _archiveDirectoryHelper.GetFilesByDirectory(path).ToList();
            var recordingFiles = GetRecordingFiles(path);
            string pathToDummy = _archiveDirectoryHelper.GetPathToDummyFile(path);
            // A file is skipped when its full path equals the dummy file or any in-progress
            // recording path, so those sizes come only from the other two terms.
            var allowFile = allFiles.Where(f => !f.FullName.Equals(pathToDummy) && !recordingFiles.Contains(f.FullName)).ToList();
            var result = 0L;
            foreach (FileInfo file in allowFile) {
                // A file that cannot be read, for example one deleted after listing, is logged and
                // contributes zero.
                try {
                    result += file.Length;
                }
                catch (Exception ex) {
                    _loggerImp.Debug(ex.Message);
                }
            }

            _loggerImp.Debug("Размер всех ранее записанных каналов. Завершено. Всего: {0}", result);
            return result;
        }
        #endregion
    }
}
