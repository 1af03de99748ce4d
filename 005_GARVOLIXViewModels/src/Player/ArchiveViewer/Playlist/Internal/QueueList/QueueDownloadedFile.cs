/*
 * Describes one download request: the local target path, the server file and its start time, and
 * the server id. Equality and hashing use only PathOnServer and ServerId, so two requests for the
 * same server file match even with different local paths or start times.
 */
using System;

namespace GARVOLIX.ViewModels.Player.ArchiveViewer.Playlist.Internal.QueueList
{
    public class QueueDownloadedFile
    {
        public string PathOnClient { get; private set; }

        public string PathOnServer { get; private set; }

        public DateTime StartTime { get; private set; }

        public string ServerId { get; private set; }

        public QueueDownloadedFile(string pathOnClient, string pathOnServer, DateTime startTime, string serverId)
        {
            PathOnClient = pathOnClient;
            PathOnServer = pathOnServer;
            StartTime = startTime;
            ServerId = serverId;
        }

        public override bool Equals(object obj)
        {
            var itemToCompare = obj as QueueDownloadedFile;

            if (itemToCompare == null)
                return false;

            return
                PathOnServer.Equals(itemToCompare.PathOnServer) &&
                ServerId.Equals(itemToCompare.ServerId);
        }

        public override int GetHashCode()
        {
            // XOR with the type's hash still gives equal objects equal hashes, because Equals
            // compares the same two strings.
            return PathOnServer.GetHashCode() ^ ServerId.GetHashCode() ^ GetType().GetHashCode();
        }
    }
}
