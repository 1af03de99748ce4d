/*
 * Carries the QueueDownloadedFile whose download finished or failed to QueueDownloaded's event
 * subscribers.
 */
using System;

namespace GARVOLIX.ViewModels.Player.ArchiveViewer.Playlist.Internal.QueueList
{
    using EventArgs = System.EventArgs;
    public class QueueDownloadedEventArgs : EventArgs
    {
        public QueueDownloadedFile File { get; private set; }

        public QueueDownloadedEventArgs(QueueDownloadedFile file)
        {
            File = file;
        }
    }
}
