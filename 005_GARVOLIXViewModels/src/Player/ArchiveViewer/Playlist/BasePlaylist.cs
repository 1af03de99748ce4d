/*
 * Base for a per-channel archive playlist that tracks a playback position and turns the internal
 * playlist's current file into a media source. SetPlaybackPosition stores the previous and new
 * positions, calls OnPositionChanged and then raises PropertyChanged; RaisePositionChanged reports
 * both positions to PositionChanged listeners. GetSourceAsync reuses the current source while it
 * still matches the current file. Otherwise it waits for the file to load, builds a real or
 * placeholder source and keeps it as CurrentMediaSource. Subclasses supply the step to the next
 * element and the creation of placeholder files.
 */
using System;
using GARVOLIX.Client.Device;
using DevExpress.Xpf.Mvvm.POCO;
using System.ComponentModel;
using GARVOLIX.Client.Archive;
using System.Threading;
using System.Threading.Tasks;
using GARVOLIX.MediaSource.MediaSources;
using GARVOLIX.MediaSource.PlayList;
using GARVOLIX.ViewModels.Player.ArchiveViewer.EventArgs;
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.ViewModels.Player.ArchiveViewer.Cell;
using GARVOLIX.Utils;

namespace GARVOLIX.ViewModels.Player.ArchiveViewer.Playlist
{
    using Task = System.Threading.Tasks.Task;
    /// <summary>
    /// Базовый класс для плейлиста
    /// </summary>
    public abstract partial class BasePlaylist<TPlaylist> : IPlaylist where TPlaylist : IBasePlayList
    {
        /// <summary>
        /// Only SetPlaybackPosition writes this, shifting the old value into
        /// _previousPlaybackPosition first.
        /// </summary>
        private DateTime _playbackPosition;
        //Предыдущее положение проигрываемого плейлиста
        private DateTime _previousPlaybackPosition;
        /// <summary>
        /// Текущий медиа-файл
        /// </summary>
        protected IFileMediaSource CurrentMediaSource;
        /// <summary>
        /// Позиция первого файла в плейлисте
        /// </summary>
        protected DateTime FirstPlaybackPosition;
        /// <summary>
        /// Внутренний плейлист
        /// </summary>
        protected TPlaylist InternalPlaylist;

        /// <summary>
        /// Переключение позиции в плейлисте на следующий элемент
        /// </summary>
        /// <returns></returns>
        public abstract bool MoveToNextElement();

        /// <summary>
        /// Создание "нулевого" файла с таким интревалом
        /// </summary>
        /// <param name="startTime">Импровизированное время начала</param>
        /// <param name="endTime">Предполагаемое время окончания</param>
        /// <returns></returns>
        protected abstract BasePlayListValue CreateFakeFile(DateTime startTime, DateTime endTime);

        /// <summary>
        /// Both arguments are required; a null one throws ArgumentNullException naming that
        /// argument.
        /// </summary>
        protected BasePlaylist(clChannel channel, ITimeInterval workingInterval)
        {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }
            Channel = channel;
            if (workingInterval == null)
            {
                throw new ArgumentNullException("workingInterval");
            }
            WorkingInterval = workingInterval;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Equality is by channel Guid alone, so two playlists over the same channel are equal
        /// whatever their positions or intervals.
        /// </summary>
        public bool Equals(IPlaylist other)
        {
            if (other == null)
            {
                return false;
            }
            return Channel.Guid == other.Channel.Guid;
        }

        public clChannel Channel { get; private set; }

        public DateTime PlaybackPosition
        {
            get { return _playbackPosition; }
        }

        /// <summary>
        /// Изменение текущей позиции в плейлисте с созданием соответсвующих событий
        /// </summary>
        /// <param name="playbackPosition"></param>
        /// <param name="externalSource">Признак того, что файл был переключен снаружи</param>
        /// <param name="silent">Запрет на передачу события изменения положения проигрывания</param>
        /// <param name="forceOpenSource">Признак принудительной переоткрытия плеера для текущего положения проигрывания</param>
        public void SetPlaybackPosition(DateTime playbackPosition, bool externalSource = false, bool silent = false, bool forceOpenSource = false)
        {
            // The old value is saved before the overwrite so RaisePositionChanged can report both;
            // moving from position A to B reports A as previous and B as current.
            _previousPlaybackPosition = _playbackPosition;
            _playbackPosition = playbackPosition;
            OnPositionChanged(externalSource, silent, forceOpenSource);
            // PropertyChanged fires only after OnPositionChanged returns, so bindings see the new
            // value after position handling has run.
            OnPropertyChanged("PlaybackPosition");
        }

        public string Name
        {
            // The coupled device name and a space are prepended when a device exists, e.g. device
            // "Gate" and channel "Cam1" give "Gate Cam1"; without a device the result is just
            // "Cam1".
            get { return (Channel.CoupledDevice != null ? Channel.CoupledDevice.Name + " " : "") + Channel.Name; }
        }

        public event EventHandler<PositionChangedEventArgs> PositionChanged;
        public virtual Task<IFileMediaSource> GetSourceAsync(CancellationToken token, Action beforeSwitchingSource = null, bool forceReopen=false)
        {
            // Returns null rather than a Task when there is no internal playlist or no current
            // file, so callers must check before awaiting.
            if (InternalPlaylist == null)
            {
                return null;
            }
            var file = InternalPlaylist.CurrentFile;
            if (file == null)
            {
                return null;
            }
            // Unless forceReopen is set, a live source is returned as a completed task when it
            // matches the current file: by path for real files, by exact start and end for
            // placeholder files.
            if (!forceReopen && CurrentMediaSource != null && !CurrentMediaSource.IsDisposed)
            {
                if (!file.IsFake)
                {
                    if (file.PathToFile == CurrentMediaSource.PathToFile)
                    {
                        return TaskHelper.InTask(CurrentMediaSource);
                    }
                }
                else
                {
                    if (file.StartTime == CurrentMediaSource.Start && file.EndTime == CurrentMediaSource.End)
                    {
                        return TaskHelper.InTask(CurrentMediaSource);
                    }
                }
            }
            // The callback runs synchronously on the caller's thread, and only when a new source
            // is about to be built.
            if (beforeSwitchingSource != null)
            {
                beforeSwitchingSource();
            }
            return Task.Factory.StartNew(() =>
                {
                    // Polls every 50 ms until the file is loaded and no longer loading, or its
                    // status becomes PlayListWaiting; the token is checked each cycle, and
                    // cancellation ends the task through OperationCanceledException.
                    while ((!file.IsLoaded || file.IsLoading) && !(file.Status == PlayListFileStatus.PlayListWaiting))
                    {
                        Thread.Sleep(50);
                        token.ThrowIfCancellationRequested();
                    }
                    // A file still waiting is replaced by a placeholder file built from the same
                    // start and end times.
                    if (file.Status == PlayListFileStatus.PlayListWaiting)
                    {
                        file = CreateFakeFile(file.StartTime, file.EndTime);
                    }
                    IFileMediaSource source;
                    if (file.IsFake)
                    {
                        // The placeholder source spans the file's interval and starts at
                        // PlaybackPosition as read when the task runs, not when GetSourceAsync was
                        // called.
                        source = (IFileMediaSource)MediaSourceFactory.GetFakeMediaSource(file.StartTime, file.EndTime, PlaybackPosition);
                    }
                    else
                    {
                        // The path is taken from the captured file, so it always matches the
                        // interval passed with it.
                        source = MediaSourceFactory.CreateFromServerFileStream(file.PathToFile,
                                                                           Channel, Channel.Server.ServerId,
                                                                           PlaybackPosition, Channel.CoupledDevice.RtspEnabled,
                                                                           file.StartTime, file.EndTime);
                    }
                    // This is set on the worker thread; the next GetSourceAsync call compares
                    // against it to decide on reuse.
                    CurrentMediaSource = source;
                    return source;
                }, token);
        }

        public event EventHandler<PlaylistAttachmentEventArgs> AttachedToCell;
        /// <summary>
        /// Инициирование события присоединения плейлиста к ячейке
        /// </summary>
        /// <param name="cell"></param>
        public virtual void OnAttachToCell(ICellController cell)
        {
            var handler = AttachedToCell;
            if (handler != null) handler(this, new PlaylistAttachmentEventArgs(cell));
        }

        public event EventHandler<PlaylistAttachmentEventArgs> DetachedFromCell;
        /// <summary>
        /// Инициирование события от отключения плейлиста от ячейки
        /// </summary>
        /// <param name="cell"></param>
        public void OnDetachFromCell(ICellController cell)
        {
            var handler = DetachedFromCell;
            if (handler != null) handler(this, new PlaylistAttachmentEventArgs(cell));
        }

        public void GoToFirstPlaylistItem()
        {
            // The jump is flagged as an external switch, with events not silenced and no forced
            // reopen.
            SetPlaybackPosition(FirstPlaybackPosition, true);
        }

        /// <summary>
        ///     События записей архива
        /// </summary>
        public System.Collections.Generic.List<clArchiveEvent> EventsList
        {
            get
            {
                // Without an internal playlist, a new empty list is returned on each read, so
                // adding to it does not change the playlist.
                return InternalPlaylist == null
                           ? new System.Collections.Generic.List<clArchiveEvent>()
                           : InternalPlaylist.Events;
            }
        }

        public ITimeInterval WorkingInterval { get; private set; }

        /// <summary>
        /// Создание события изменения текущей позиции плейлиста
        /// </summary>
        protected void RaisePositionChanged(bool externalSource, bool fileChanged, bool forceOpenSource, bool playlistFinished)
        {
            var handler = PositionChanged;
            if (handler != null)
            {
                // The pair sent is the last one stored by SetPlaybackPosition, so raising again
                // without a new position repeats the same previous and current values.
                handler(this, new PositionChangedEventArgs(_previousPlaybackPosition, _playbackPosition, externalSource, fileChanged, forceOpenSource, playlistFinished));
            }
        }
    }
}
