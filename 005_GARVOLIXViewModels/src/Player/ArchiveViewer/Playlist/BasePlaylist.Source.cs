using System;
using System.Threading;
using System.Threading.Tasks;
using GARVOLIX.MediaSource.MediaSources;
using GARVOLIX.MediaSource.PlayList;

namespace GARVOLIX.ViewModels.Player.ArchiveViewer.Playlist
{
    using Task = System.Threading.Tasks.Task;
    /// <summary>
    /// Position handling, the next source and disposal of the playlist.
    /// </summary>
    public abstract partial class BasePlaylist<TPlaylist>
    {
        /// <summary>
        /// The internal playlist's file at the last position report; a different file now means
        /// the cell has to open a new source.
        /// </summary>
        private BasePlayListValue _reportedFile;

        /// <summary>
        /// Brings the internal playlist to the new position and reports it. A jump from outside
        /// (or a forced reopen) makes the file at that position current; a position reported by
        /// the player moves on to the next file only once it leaves the current one. The
        /// playlist is finished when there is no file left or the position has passed the working
        /// interval. A silent change reports nothing.
        /// </summary>
        protected virtual void OnPositionChanged(bool externalSource, bool silent, bool forceOpenSource)
        {
            if (InternalPlaylist == null)
            {
                return;
            }

            var position = PlaybackPosition;
            if (externalSource || forceOpenSource)
            {
                var outOfWindow = position < WorkingInterval.Start || position > WorkingInterval.End;
                InternalPlaylist.BufferingFiles(position, true, false, outOfWindow);
            }
            else if (InternalPlaylist.IsNeedNextFile(position))
            {
                InternalPlaylist.BufferingFiles(position, true);
            }

            var currentFile = InternalPlaylist.CurrentFile;
            var fileChanged = !ReferenceEquals(currentFile, _reportedFile);
            var playlistFinished = currentFile == null || position >= WorkingInterval.End;

            if (silent)
            {
                return;
            }
            _reportedFile = currentFile;
            RaisePositionChanged(externalSource, fileChanged, forceOpenSource, playlistFinished);
        }

        /// <summary>
        /// Opens the file after the current one, from its start, once it is loaded; null when the
        /// playlist has no next file. The current source is left as it is.
        /// </summary>
        public Task<IFileMediaSource> GetNextSourceAsync(CancellationToken token)
        {
            if (InternalPlaylist == null || InternalPlaylist.NextFile == null)
            {
                return null;
            }
            var file = InternalPlaylist.NextFile;
            return Task.Factory.StartNew(() =>
                {
                    while ((!file.IsLoaded || file.IsLoading) && !(file.Status == PlayListFileStatus.PlayListWaiting))
                    {
                        Thread.Sleep(50);
                        token.ThrowIfCancellationRequested();
                    }
                    if (file.Status == PlayListFileStatus.PlayListWaiting)
                    {
                        file = CreateFakeFile(file.StartTime, file.EndTime);
                    }
                    if (file.IsFake)
                    {
                        return (IFileMediaSource)MediaSourceFactory.GetFakeMediaSource(file.StartTime, file.EndTime, file.StartTime);
                    }
                    return MediaSourceFactory.CreateFromServerFileStream(file.PathToFile,
                                                                       Channel, Channel.Server.ServerId,
                                                                       file.StartTime, Channel.CoupledDevice.RtspEnabled,
                                                                       file.StartTime, file.EndTime);
                }, token);
        }

        /// <summary>
        /// Releases the open source and the internal playlist.
        /// </summary>
        public void Dispose()
        {
            if (CurrentMediaSource != null && !CurrentMediaSource.IsDisposed)
            {
                CurrentMediaSource.Dispose();
            }
            CurrentMediaSource = null;

            if (InternalPlaylist != null)
            {
                InternalPlaylist.Dispose();
            }
        }
    }
}
