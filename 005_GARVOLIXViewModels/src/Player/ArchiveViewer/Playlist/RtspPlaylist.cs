using System;
using System.IO;
using GARVOLIX.Client.Device;
using GARVOLIX.MediaSource.PlayList;
using GARVOLIX.TaskClient.Core;
using GARVOLIX.Utils.Logger;
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.ViewModels.Player.ArchiveViewer.Cell;
using GARVOLIX.ViewModels.Player.ArchiveViewer.Playlist.Internal;
using GARVOLIX.ViewModels.Player.ArchiveViewer.Playlist.Internal.Values;

namespace GARVOLIX.ViewModels.Player.ArchiveViewer.Playlist
{
	/// <summary>
	/// Playlist for RTSP sources. The internal playlist is built only when attached to a cell,
	/// because its temp directory depends on the cell's layout position.
	/// </summary>
	public class RtspPlaylist : BasePlaylist<InternalPlaylistArchiveWithWindow>
	{
		public RtspPlaylist(clChannel channel, ITimeInterval workingInterval)
			: base(channel, workingInterval)
		{
		}

		public override void OnAttachToCell(ICellController cell)
		{
			// Применяем преобразование нашего плейлиста в плейлист для Rtsp.
			InternalPlaylist = new InternalPlaylistArchiveWithWindow(GetTempPathForCell(cell), Channel, WorkingInterval, true);

			// Инициализация должна сработать только
			// для первой начальной позиции. Для того, чтобы сместить
			// плейлист на нужное время.
			// Все остальные обработки позиции прокрутки будет лежать на
			// InternalPlaylist
			var startPlaybackPos = InternalPlaylist.CurrentPlayPosition;
			// The first position is taken from the internal playlist once, here. After this the
			// internal playlist handles scrolling itself.
			FirstPlaybackPosition = startPlaybackPos;
			SetPlaybackPosition(startPlaybackPos);

			// Base attach runs last, after InternalPlaylist and the start position are set.
			base.OnAttachToCell(cell);
		}

		protected override BasePlayListValue CreateFakeFile(DateTime startTime,
		                                                    DateTime endTime)
		{
			return LocalFile.CreateFakeLocalFile(startTime, endTime);
		}

		public override bool MoveToNextElement()
		{
			Logger.Debug("MoveToNextElement is called");
			// The next element is the next file in the internal playlist. The playback position
			// then follows that file's current position. This always reports success.
			InternalPlaylist.MoveToNextFile();
			SetPlaybackPosition(InternalPlaylist.CurrentPlayPosition);
			return true;
		}

		/// <summary>
		/// Обязательно проверять, что temp/channelGuid/ существует, иначе оно не будет использоватся в клиенте.
		/// </summary>
		private string GetTempPathForChannel(clChannel channel)
		{
			return Path.Combine(ClientParameters.LocalArchive_TempDirectoryPath,
			                    channel.Guid.ToString());
		}

		/// <summary>
		/// В отличие от ChannelGuid - тут все многопоточно и проблем не возникает.
		/// </summary>
		private string GetTempPathForCell(ICellController cell)
		{
			return Path.Combine(ClientParameters.LocalArchive_TempDirectoryPath,
			                    cell.LayoutPosition.ToString());
		}
	}
}
