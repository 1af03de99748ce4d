/*
 * Builds and maintains a time-ordered playlist of archive recordings for one channel inside an
 * allowed interval, downloading to a temporary directory only the files near the playback
 * position. The constructor clears that directory, loads server events through PlayListHelper,
 * picks a start position, then calls BuildPlaylist and BufferingFiles with setCurrentFile set.
 * BufferingFiles moves the window kept by PlayListWindowHelper to the new position, starts
 * downloads through AddToList, evicts distant loaded files when the directory would exceed its
 * size limit, and recomputes CurrentFile and NextFile. Fake entries fill the gaps between real
 * recordings so playback time stays continuous.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting.Contexts;
using System.Windows.Controls;
using System.Windows.Forms;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.Archive;
using GARVOLIX.MediaSource.PlayList;
using GARVOLIX.TaskClient.Core;
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.ViewModels.Player.ArchiveViewer.Playlist.Internal.Helpers;
using GARVOLIX.ViewModels.Player.ArchiveViewer.Playlist.Internal.QueueList;
using GARVOLIX.ViewModels.Player.ArchiveViewer.Playlist.Internal.Values;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.ViewModels.Player.ArchiveViewer.Playlist.Internal
{
    [Synchronization]
    public class InternalPlaylistArchiveWithWindow : InternalBasePlaylist<LocalFile>
    {
        private readonly PlayListHelper _playListHelper = new PlayListHelper();
        private readonly PlayListWindowHelper _playListWindowHelper;
        private readonly DirectoryHelper _directoryHelper = new DirectoryHelper();
        /// <summary>
        /// Resolved once from the IoC container and handed to every LocalFile this playlist
        /// creates.
        /// </summary>
        private readonly IQueueDownloaded _queueDownloaded = IoCServiceViewModels.Instance.Get<IQueueDownloaded>();
        private volatile bool _isInitialization;
        /// <summary>
        /// Download folder for all real entries; emptied in the constructor and measured against
        /// the size limit in CheckAvailableSpace.
        /// </summary>
        private readonly string _tempDirectory;

        public InternalPlaylistArchiveWithWindow(string tempDirectory,
            GARVOLIX.Client.Device.clChannel channel,
            ITimeInterval allowedInterval,
            bool useRecordFiles = false,
            List<clArchiveEvent> events = null)
            : base(channel, allowedInterval)
        {
            // Clearing before anything is loaded means the size check later only counts files
            // downloaded by this playlist.
            _directoryHelper.ClearDirectory(tempDirectory);
            _tempDirectory = tempDirectory;
            _playListHelper.LoadServerEvents(channel, allowedInterval, useRecordFiles, events);

            _playListWindowHelper = new PlayListWindowHelper();

            // The start position is the later of the interval start and the covering file's start.
            // If no file covers the interval start, the next file is used. For example, a next
            // file at 10:05 with the interval starting at 10:00 gives 10:05. With no file at all,
            // the position is left as it was.
            var file = _playListHelper.GetFile(_allowedInterval.Start);

            if (file != null)
            {
                _currentPlayPosition = file.StartRecord > _allowedInterval.Start
                                    ? file.StartRecord
                                    : _allowedInterval.Start;
            }
            else
            {
                file = _playListHelper.GetNextFile(_allowedInterval.Start);
                if (file != null)
                {
                    _currentPlayPosition = file.StartRecord > _allowedInterval.Start
                                        ? file.StartRecord
                                        : _allowedInterval.Start;
                }
            }

            // BuildPlaylist runs first so every recording in the interval has an entry;
            // BufferingFiles then sets the window and CurrentFile.
            BuildPlaylist();
            BufferingFiles(_currentPlayPosition, true);
        }

        private void BuildPlaylist()
        {
            _playList.Clear();
            // Every recording in the whole interval gets an entry, but AddToList only starts a
            // download for those inside the current window.
            IEnumerable<clRecordFile> files = _playListHelper.GetFiles(_allowedInterval.Start, _allowedInterval.End);
            BufferingFilesWithLoad(files);

            _playList.Sort();

            // Pads the sorted list with fake entries from the interval start to the first file and
            // from the last file to the interval end, so the playlist spans the whole interval.
            LocalFile localFile = _playList.FirstOrDefault();
            if (localFile != null)
            {
                if (localFile.StartTime > _allowedInterval.Start)
                {
                    _playList.Insert(0, LocalFile.CreateFakeLocalFile(_allowedInterval.Start, localFile.StartTime));
                }
            }

            LocalFile localFileL = _playList.LastOrDefault();
            if (localFileL != null)
            {
                if (localFileL.EndTime < _allowedInterval.End)
                {
                    _playList.Add(LocalFile.CreateFakeLocalFile(localFileL.EndTime, _allowedInterval.End));
                }
            }
        }

        public override LocalFile CreateFakeFile()
        {
            // A one-second placeholder starting at the play position, used when no entry covers
            // it.
            return LocalFile.CreateFakeLocalFile(_currentPlayPosition, _currentPlayPosition.AddSeconds(1));
        }

        public override void BufferingFiles(DateTime currentPlayPosition,
                                            bool setCurrentFile = false,
                                            bool writeLog = false,
                                            bool outOfWindow = false)
        {
            // When the current file is being reset, pending or unfinished downloads other than the
            // current file and fakes are dropped first, so the new window starts from a clean
            // state.
            if (setCurrentFile)
            {
                RemoveNotLoaded();
            }

            _currentPlayPosition = currentPlayPosition;
            _playListWindowHelper.CurrentPosition = currentPlayPosition;

            IEnumerable<clRecordFile> files = _playListHelper.GetFiles(_playListWindowHelper.Start, _playListWindowHelper.End);

            // Picks the last file in the window whose start is not after the position, i.e. the
            // one playing now or the latest before it. For files starting 10:00, 10:05 and 10:10
            // with position 10:07, this is 10:05.
            clRecordFile firstToLoad = files.LastOrDefault(file => (currentPlayPosition - file.StartRecord).TotalMilliseconds >= 0);

            long size1 = 0;
            long size2 = 0;

            if (firstToLoad != null)
            {
                // Files from the current one forward are queued first, then earlier ones
                // nearest-first (descending), so downloads favour what plays next. In the example
                // above, files1 holds 10:05 and 10:10, and files2 holds 10:00.
                var files1 = files.Where(f => f.StartRecord >= firstToLoad.StartRecord).ToList();
                if (outOfWindow)
                {
                    var file = _playListHelper.GetNextFile(_currentPlayPosition);
                    if (file != null && !files1.Contains(file))
                    {
                        files1.Add(file);
                    }
                }

                size2 = BufferingFilesWithLoad(files1);
                var files2 = files.Where(f => f.StartRecord < firstToLoad.StartRecord)
                                  .OrderByDescending(x => x.StartRecord)
                                  .ToList();
                size1 = BufferingFilesWithLoad(files2);
            }
            else
            {
                // With nothing at or before the position, only the first file starting at or after
                // it is queued; if there is none, AddToList receives null and nothing is added.
                firstToLoad = files.FirstOrDefault(file => (file.StartRecord - currentPlayPosition).TotalMilliseconds >= 0);
                size2 = BufferingFilesWithLoad(new[] { firstToLoad });
            }

            // Only the sizes of downloads actually started count here, so revisiting
            // already-loaded files never triggers eviction.
            var size = size1 + size2;
            if (size > 0)
                CheckAvailableSpace(currentPlayPosition, size);

            _playList.Sort();

            // Interval is half-open: a position equal to a file's EndTime belongs to the following
            // file.
            var currentFile = _playList.FirstOrDefault(file => file.StartTime <= currentPlayPosition
                                                               && currentPlayPosition < file.EndTime);

            if (setCurrentFile)
            {
                if (currentFile != null)
                {
                    CurrentFile = currentFile;
                }
                else
                {
                    NextFile = null;
                    CurrentFile = CreateFakeFile();
                }
            }

            if (writeLog)
            {
                LogPlaylist("on request");
            }

            if (currentFile != null)
            {
                // NextFile is refreshed whenever an entry covers the position, even when
                // setCurrentFile is false.
                NextFile = _playList.FirstOrDefault(f => f.StartTime >= currentFile.EndTime);
            }
        }

        private void RemoveNotLoaded()
        {
            // Fake entries and the current file are kept; only real entries not yet loaded or
            // still loading are disposed and removed.
            List<LocalFile> filesForRemove = _playList.Where(file => (file.Status == PlayListFileStatus.NotLoaded ||
                                                                      file.IsLoading) &&
                                                                     !file.Equals(CurrentFile) &&
                                                                     !file.IsFake).ToList();
            foreach (LocalFile localFile in filesForRemove)
            {
                localFile.Dispose();
                _playList.Remove(localFile);
            }
        }

        public override TimeSpan FindTimePosition(DateTime currentPlayPosition)
        {
            // The offset is measured from the current file's start; TimeSpan.MinValue signals that
            // no loaded file is current.
            if (CurrentFile != null && CurrentFile.Status == PlayListFileStatus.Loaded)
                return currentPlayPosition - CurrentFile.StartTime;
            else
                return TimeSpan.MinValue;
        }

        public override void RefreshEvents()
        {
            // The list is replaced without disposing its entries, and events are reloaded for the
            // current position instead of the constructor's interval.
            _playList = new List<LocalFile>();
            _playListHelper.LoadServerEvents(_channel, _currentPlayPosition);
        }

        public override List<clArchiveEvent> Events
        {
            get
            {
                return _playListHelper.Events;
            }
        }

        #region Private Method

        protected override void DisposeInternal()
        {
            foreach (var file in _playList)
            {
                file.Dispose();
            }
        }

        private void LogPlaylist(string mark)
        {
            Logger.Debug("Current playlist ({0}):", mark);
            // Iterates a copy so the log loop is not affected by changes to the playlist.
            var list = _playList.ToList();
            foreach (var localFile in list)
            {
                Logger.Debug("\t{0}\t{4:dd-MM-yyyy HH:mm:ss.fff}\t{5:dd-MM-yyyy HH:mm:ss.fff}\tStatus: {1}\tIsLoading:{2}\tIsLoaded:{3}",
                    localFile.PathToFile, localFile.Status, localFile.IsLoading, localFile.IsLoaded, localFile.StartTime,
                    localFile.EndTime);
            }
        }

        #region работа с кэшем

        /// <summary>
        /// Добавляет файлы и возвращает размер файлов
        /// </summary>
        private long BufferingFilesWithLoad(IEnumerable<clRecordFile> files)
        {
            // AddToList is used as the filter, so each file is added and possibly started as the
            // sequence is enumerated; the sum counts SizeOnServer only for files whose download
            // began.
            return files.Where(AddToList).Aggregate(0L, (current, file) => current + file.SizeOnServer);
        }

        /// <summary>
        /// Добавляет файл в список.
        /// Если фаил уже добавлен в список - проверяет его статус и в случае неактуального или недокаченного статуса перезагружает файл
        /// </summary>
        /// <param name="file">Запрашиваемый файл</param>
        /// <returns>Возвращает true, если начата загрузка файла</returns>
        private bool AddToList(clRecordFile file)
        {
            // A null file comes from BufferingFiles when nothing lies after the position.
            if (file == null)
                return false;

            // Files without a stop time are never added as new entries, though an existing entry
            // with the same path can still be reloaded below.
            if (file.StopRecord != null && ExistInPlayList(file.FilePath, file.StartRecord, file.StopRecord.Value) == null)
            {
                var localFile = new LocalFile(_tempDirectory, file.FilePath, file.Server, file.StartRecord,
                                              file.StopRecord.Value, _queueDownloaded);
                _playList.Add(localFile);
                _playList.Sort();

                // Sorting before InsertFakeEvent lets the fake entry be placed right before the
                // new file by index.
                InsertFakeEvent(localFile);

                // A download starts if the file begins strictly inside the window, or if the
                // window's current position lies strictly inside the file.
                if (_playListWindowHelper.Start < localFile.StartTime && localFile.StartTime < _playListWindowHelper.End ||
                    (localFile.StartTime < _playListWindowHelper.CurrentPosition &&
                     _playListWindowHelper.CurrentPosition < localFile.EndTime))
                {
                    localFile.LoadFromServerAsync();
                    return true;
                }
            }

            // Existing entries are matched by server path only. One that is not loaded or not
            // actual is downloaded again if it meets the same window test.
            var item = _playList.FirstOrDefault(item1 => item1.PathOnServer == file.FilePath);
            if (item != null && (item.Status == PlayListFileStatus.NotLoaded || item.Status == PlayListFileStatus.NotActual) &&
                (_playListWindowHelper.Start < item.StartTime && item.StartTime < _playListWindowHelper.End ||
                (item.StartTime < _playListWindowHelper.CurrentPosition &&
                     _playListWindowHelper.CurrentPosition < item.EndTime)))
            {
                item.LoadFromServerAsync();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Вставляет фейковый ивент между реальными файлами
        /// </summary>
        /// <param name="value">создаваемый файл</param>
        private void InsertFakeEvent(LocalFile value)
        {
            var lastOrDefaultFile = _playListHelper.GetLastOrDefaultFile(value.StartTime);
            if (lastOrDefaultFile != null)
            {
                // Gaps under 5 ms are treated as contiguous. For example, a stop at 10:04:59.998
                // and a start at 10:05:00.000 give 2 ms, so no fake entry is inserted.
                if (value.StartTime - lastOrDefaultFile.StopRecord.Value < TimeSpan.FromMilliseconds(5))
                {
                    return;
                }

                var fakeFile = LocalFile.CreateFakeLocalFile(lastOrDefaultFile.StopRecord.Value, value.StartTime);

                if (ExistInPlayList(fakeFile.PathToFile, fakeFile.StartTime, fakeFile.EndTime) != null)
                {
                    return;
                }

                // Inserting at the new file's index puts the fake entry just before it; a missing
                // file (-1) or index 0 inserts at the front.
                var i = _playList.IndexOf(value);
                var index = i <= 0 ? 0 : i;

                _playList.Insert(index, fakeFile);
            }
        }

        /// <summary>
        /// Проверяет наличие свободного размера для добавления файлов.
        /// </summary>
        /// <param name="currentPlayPosition">Позиция для которой нужно проверить наличие свободного размера</param>
        /// <param name="needSpace">Размер необходимого свободного места</param>
        private void CheckAvailableSpace(DateTime currentPlayPosition, long needSpace)
        {
            ulong directorySize = _directoryHelper.GetDirectorySize(_tempDirectory);
            Logger.Debug("Directory {0} curent size: {1}; need {2} bytes; total {3}", _tempDirectory,
                directorySize, needSpace, directorySize + (ulong)needSpace);

            // Evicts one file per pass until existing plus needed bytes fit under the limit, or
            // stops early when nothing more can be evicted.
            while (directorySize + (ulong)needSpace > ClientParameters.LocalArchive_TempDirectoryMaxSize)
            {
                var removeOldFile = RemoveOldFile(currentPlayPosition);
                if (removeOldFile == null)
                {
                    return;
                }

                // The size is read before Dispose, and the running total is reduced by hand
                // instead of measuring the directory again.
                var fileSize = _directoryHelper.GetFileSize(removeOldFile.PathToFile);
                removeOldFile.Dispose();
                Logger.Debug("File {0} of size {1} removed from playlist",
                    removeOldFile.PathToFile, fileSize);

                directorySize -= fileSize;
            }
        }

        /// <summary>
        /// Удаляет один самый старый неактуальный файл.Если таковых нет - то файл, который дальше всех от позиции воспроизведения
        /// </summary>
        /// <returns>возвращает удалённый файл</returns>
        private LocalFile RemoveOldFile(DateTime currentPlayPosition)
        {
            if (_playList == null || _playList.Count == 0)
            {
                return null;
            }

            // Candidates are loaded real files lying wholly outside the window, ordered by start
            // time.
            var result = _playList.Where(file => file.EndTime < _playListWindowHelper.Start ||
                                                _playListWindowHelper.End < file.StartTime)
                .Where(f => f.IsLoaded && !string.IsNullOrWhiteSpace(f.PathToFile))
                .OrderBy(f => f.StartTime);
            // fileBefore is the earliest-starting candidate before the position and fileNext the
            // latest-starting one at or after it, i.e. the farthest on each side.
            var fileBefore = result.FirstOrDefault(f => f.StartTime < currentPlayPosition);
            var fileNext = result.LastOrDefault(f => f.StartTime >= currentPlayPosition);
            LocalFile file = null;
            if (fileBefore != null && fileNext != null)
            {
                // The one farther from the position is removed; ties go to fileBefore. With
                // position 12:00, fileBefore at 10:00 (2 h) and fileNext at 13:00 (1 h), 2 h < 1 h
                // is false, so fileBefore is removed.
                file = (currentPlayPosition - fileBefore.StartTime).TotalMilliseconds <
                       (fileNext.StartTime - currentPlayPosition).TotalMilliseconds
                    ? fileNext
                    : fileBefore;
            }
            else if (fileBefore != null && fileNext == null)
            {
                file = fileBefore;
            }
            else if (fileBefore == null && fileNext != null)
            {
                file = fileNext;
            }

            if (file != null)
            {
                // The entry is only taken out of the list here; CheckAvailableSpace disposes it.
                _playList.Remove(file);
            }

            return file;
        }

        #endregion
        #endregion
    }
}
