using System;
using GARVOLIX.Client.Device;
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.ViewModels.Player.ArchiveViewer.EventArgs;

namespace GARVOLIX.ViewModels.Player.ArchiveViewer.Playlist
{
    /// <summary>
    /// Интерфейс хранителя плей листов.
    /// </summary>
    public interface IPlaylistHolder
    {
        /// <summary>
        /// Возвращает существующий плей лист.
        /// </summary>
        /// <param name="channel">Канал воспроизведения.</param>
        /// <param name="workingInterval">Рабочий интервал архива.</param>
        /// <returns>Плей лист.</returns>
        IPlaylist GetExistedPlaylist(clChannel channel, ITimeInterval workingInterval);

        /// <summary>
        /// Создает плей лист.
        /// </summary>
        /// <param name="channel">Канал воспроизведения.</param>
        /// <param name="workingInterval">Рабочий интервал архива.</param>
        /// <returns>Плей лист.</returns>
        IPlaylist CreatePlaylist(clChannel channel, ITimeInterval workingInterval);

        /// <summary>
        /// Удаляет плей лист.
        /// </summary>
        /// <param name="playlist">Плей лист.</param>
        void RemovePlaylist(IPlaylist playlist);

        /// <summary>
        /// Событие присоединения плей листа к ячейке.
        /// </summary>
        event EventHandler<PlaylistAttachmentEventArgs> OnPlaylistAttachedToCell;
    }
}
