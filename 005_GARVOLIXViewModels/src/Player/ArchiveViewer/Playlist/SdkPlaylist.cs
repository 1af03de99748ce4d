using System;
using GARVOLIX.Client.Device;
using GARVOLIX.MediaSource.PlayList;
using GARVOLIX.Utils.Logger;
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.ViewModels.Player.ArchiveViewer.Playlist.Internal;
using GARVOLIX.ViewModels.Player.ArchiveViewer.Playlist.Internal.Values;

namespace GARVOLIX.ViewModels.Player.ArchiveViewer.Playlist
{
	/// <summary>
	/// Playlist for SDK sources. Unlike the RTSP one, its internal playlist does not depend on a
	/// cell, so it is built in the constructor.
	/// </summary>
	internal class SdkPlaylist : BasePlaylist<InternalPlaylistArchive>
	{
		public SdkPlaylist(clChannel channel, ITimeInterval workingInterval)
			: base(channel, workingInterval)
		{
			InternalPlaylist = new InternalPlaylistArchive(Channel, WorkingInterval, true);

			// Инициализация должна сработать только
			// для первой начальной позиции. Для того, чтобы сместить
			// плейлист на нужное время.
			// Все остальные обработки позиции прокрутки будет лежать на
			// InternalPlaylist
			var startPlaybackPos = InternalPlaylist.CurrentPlayPosition;
			FirstPlaybackPosition = startPlaybackPos;
			SetPlaybackPosition(startPlaybackPos);
		}

		protected override BasePlayListValue CreateFakeFile(DateTime startTime,
		                                                    DateTime endTime)
		{
			// Gaps are filled with server-side placeholder files, not local ones.
			return new ServerFile(startTime, endTime);
		}

		public override bool MoveToNextElement()
		{
			Logger.Debug("MoveToNextElement is called");
			// There are no files to step through here, so moving to the next element means seeking
			// one second forward from the current playback position.
			SetPlaybackPosition(PlaybackPosition.AddMilliseconds(1000.0));
			return true;
		}
	}
}
