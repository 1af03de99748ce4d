using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.Client.Device;
using GARVOLIX.ViewModels.Player.ArchiveViewer.EventArgs;
using GARVOLIX.ViewModels.Helpers;

namespace GARVOLIX.ViewModels.Player.ArchiveViewer.Playlist
{
    public class PlaylistHolder : IPlaylistHolder
    {
        public event EventHandler<PlaylistAttachmentEventArgs> OnPlaylistAttachedToCell;

        private readonly List<IPlaylist> _playlists;
        private readonly IPlaylistFactory _playlistFactory;

        public PlaylistHolder(IPlaylistFactory playlistFactory)
        {
            _playlistFactory = playlistFactory;
            _playlists = new List<IPlaylist>();
        }

        /// <summary>
        /// Get exist playlist. Playlist is looked up by its channel. 
        /// In many cases you need to call either GetExistedPlaylist or CreatePlaylist
        /// </summary>
        /// <param name="channel">Channel for which playlist is requested</param>
        /// <param name="workingInterval">Interval </param>
        public IPlaylist GetExistedPlaylist(clChannel channel, ITimeInterval workingInterval)
        {
            // Looked up by channel only; workingInterval is not used in the match.
            var result = _playlists.FirstOrDefault(x => x.Channel.Equals(channel));

            return result;
        }

        /// <summary>
        /// Create new playlist for a given channel and workingInterval. 
        /// In many cases you need to call either GetExistedPlaylist or CreatePlaylist
        /// </summary>
        public IPlaylist CreatePlaylist(clChannel channel, ITimeInterval workingInterval)
        {
            // The holder owns every playlist it creates; detaching one from its cell removes and
            // disposes it.
            IPlaylist playlist = _playlistFactory.CreatePlaylist(channel, workingInterval);

            playlist.DetachedFromCell += Playlist_DetachedFromCell;
            _playlists.Add(playlist);
            playlist.AttachedToCell += CreatedOnAttachedToCell;

            return playlist;
        }

        private void CreatedOnAttachedToCell(object sender, PlaylistAttachmentEventArgs playlistAttachmentEventArgs)
        {
            if (OnPlaylistAttachedToCell != null)
            {
                OnPlaylistAttachedToCell(sender, playlistAttachmentEventArgs);
            }
        }

        private void Playlist_DetachedFromCell(object sender, PlaylistAttachmentEventArgs e)
        {
            RemovePlaylist(sender as IPlaylist);
        }

        /// <summary>
        /// Null is ignored; the handler is removed before Dispose so disposing raises no further
        /// removal through this holder.
        /// </summary>
        public void RemovePlaylist(IPlaylist playlist)
        {
            if (playlist == null)
                return;

            playlist.DetachedFromCell -= Playlist_DetachedFromCell;
            _playlists.Remove(playlist);
            playlist.Dispose();
        }
    }
}
