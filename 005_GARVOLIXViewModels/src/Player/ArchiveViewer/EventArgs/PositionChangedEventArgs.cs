/*
 * Immutable event data describing a playback position move from one moment to another, plus flags
 * that qualify the move; every flag defaults to false when the caller omits it.
 */
using System;

namespace GARVOLIX.ViewModels.Player.ArchiveViewer.EventArgs
{
    public class PositionChangedEventArgs : System.EventArgs
    {
        /// <summary>
        /// The forceOpenSource argument is stored in ForceReopenSource; the names differ but the
        /// value passes through unchanged.
        /// </summary>
        public PositionChangedEventArgs(DateTime previousPosition, DateTime newPosition, bool externalSource = false, bool fileChanged = false, bool forceOpenSource = false, bool playlistFinished = false)
        {
            PreviousPosition = previousPosition;
            NewPosition = newPosition;
            PlaylistFinished = playlistFinished;
            ExternalSource = externalSource;
            FileChanged = fileChanged;
            ForceReopenSource = forceOpenSource;
        }

        public bool FileChanged { get; private set; }

        public DateTime PreviousPosition { get; private set; }

        public DateTime NewPosition { get; private set; }


        public bool ExternalSource { get; private set; }

        public bool ForceReopenSource { get; private set; }

        public bool PlaylistFinished { get; private set; }
    }
}
