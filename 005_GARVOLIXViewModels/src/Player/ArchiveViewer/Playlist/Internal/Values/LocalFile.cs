/*
 * A playlist entry backed by a local copy of a server archive file kept in a temp directory. If
 * the copy already exists, LoadFromServerAsync reports the file as loaded at once. Otherwise it
 * queues a QueueDownloadedFile on the shared IQueueDownloaded. Queue events are matched to this
 * entry by server path and server id and turned into the loading, loaded and failed flags behind
 * IsLoading, IsLoaded and Status. Disposal withdraws the request and deletes the local copy.
 */
using System;
using DevExpress.Xpf.Grid;
using GARVOLIX.Client.Configs;
using GARVOLIX.MediaSource.PlayList;
using GARVOLIX.ViewModels.Player.ArchiveViewer.Playlist.Internal.QueueList;
using GARVOLIX.ViewModels.Helpers;

namespace GARVOLIX.ViewModels.Player.ArchiveViewer.Playlist.Internal.Values
{
    public class LocalFile : BasePlayListValue
    {
        private volatile bool _isLoading;
        private volatile bool _isLoaded;
        private volatile bool _isFailed;

        private readonly string _tempDirectory;

        /// <summary> 
        /// Queue Downloaded Files.
        /// </summary>
        private IQueueDownloaded _queueDownloaded;
        private readonly DirectoryHelper _directoryHelper = new DirectoryHelper();
        
        public LocalFile(string tempDirectory, string pathOnServer, clConfigServer server, DateTime startTime, DateTime endTime, IQueueDownloaded queueDownloaded)
            : base(pathOnServer, server, startTime, endTime)
        {
            _tempDirectory = tempDirectory;
            _queueDownloaded = queueDownloaded;

            // Without a queue the entry never subscribes, and LoadFromServerAsync returns without
            // doing anything, as for the fake entry.
            if (_queueDownloaded != null)
            {
                _queueDownloaded.OnDownloaded += _queueDownloaded_OnDownloaded;
                _queueDownloaded.OnDownloadFailed += _queueDownloaded_OnDownloadFailed;
            }
        }

        private void _queueDownloaded_OnDownloadFailed(object sender, QueueList.QueueDownloadedEventArgs e)
        {
            // Every LocalFile on the shared queue receives every event, so each one filters on
            // path and server id. On failure the subscription is kept, so a later
            // LoadFromServerAsync retry still hears the outcome.
            if (e.File.PathOnServer == PathOnServer && e.File.ServerId == Server.ServerId)
            {
                _isLoading = false;
                _isLoaded = false;
                _isFailed = true;
                
                RaiseOnDownloadFailed();
            }
        }

        private void _queueDownloaded_OnDownloaded(object sender, QueueDownloadedEventArgs e)
        {
            if (e.File.PathOnServer == PathOnServer && e.File.ServerId == Server.ServerId)
            {
                _isLoading = false;
                _isLoaded = true;

                // Unsubscribes after the first success. A later LoadFromServerAsync that finds the
                // file on disk raises OnDownloaded directly.
                _queueDownloaded.OnDownloaded -= _queueDownloaded_OnDownloaded;
                _queueDownloaded.OnDownloadFailed -= _queueDownloaded_OnDownloadFailed;

                RaiseOnDownloaded();
            }
        }
        
        /// <summary>
        /// Builds a placeholder with no server and no queue, already marked loaded, whose
        /// PathOnServer is the literal "-fake-".
        /// </summary>
        public static LocalFile CreateFakeLocalFile(DateTime startTime, DateTime endTime)
        {
            var fake = new LocalFile(string.Empty, "-fake-", null, startTime, endTime, null);
            fake._isLoaded = true;
            return fake;
        }

        /// <summary>
        /// Загрузка фалйа с сервера
        /// </summary>
        public override void LoadFromServerAsync()
        {
            // A second call while a download is pending is ignored. _isLoading is cleared only by
            // a queue event, an existing file or disposal.
            if (_isLoading || _queueDownloaded == null)
                return;            

            _isLoading = true;
            _isFailed = false;
            // An existing local file is reused without contacting the server.
            if (System.IO.File.Exists(PathToFile) || IsFake)
            {
                _isLoading = false;
                _isLoaded = true;

                RaiseOnDownloaded();
            }
            else
            {
                // т.к сервер может отдавать файл большого размера
                // то делаем это обычным потоком.
                var queueFile = new QueueDownloadedFile(PathToFile, PathOnServer, StartTime, Server.ServerId);
                _queueDownloaded.Add(queueFile);
            }
        }
        public override bool IsFake
        {
            get { return PathToFile == "-fake-"; }
        }

        public override string PathToFile
        {
            get
            {
                return _directoryHelper.GetPathToLocalFile(_tempDirectory, PathOnServer);
            }
        }

        public override bool IsLoaded
        {
            get { return _isLoaded; }
        }

        public override PlayListFileStatus Status
        {
            get
            {
                // A failed download takes priority over the disk check. Otherwise every read
                // checks the disk again.
                if (_isFailed)
                    return PlayListFileStatus.Error;

                return System.IO.File.Exists(PathToFile)
                    ? PlayListFileStatus.Exist
                    : PlayListFileStatus.NotFound;
            }
        }

        public override bool IsLoading
        {
            get { return _isLoading; }
        }

        public override void DisposeInternal()
        {
            try
            {
                // Removing the request cancels it if it is the one downloading, and the local copy
                // is deleted even when complete. The finally block resets the flags even if
                // removal or deletion throws.
                if (_queueDownloaded != null)
                {
                    _queueDownloaded.OnDownloaded -= _queueDownloaded_OnDownloaded;
                    _queueDownloaded.OnDownloadFailed -= _queueDownloaded_OnDownloadFailed;
                    _queueDownloaded.Remove(PathOnServer, Server.ServerId);
                    _queueDownloaded = null;
                    _directoryHelper.RemoveFile(PathToFile);
                }
            }
            finally 
            {
                _isLoaded = false;
                _isLoading = false;
            }
        }
    }
}
