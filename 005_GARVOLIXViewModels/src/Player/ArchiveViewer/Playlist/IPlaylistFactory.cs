using GARVOLIX.Client.Device;
using GARVOLIX.ViewModels.Helpers;

namespace GARVOLIX.ViewModels.Player.ArchiveViewer.Playlist
{
    /// <summary>
    /// Интерфейс фабрики плей листов.
    /// </summary>
    public interface IPlaylistFactory
    {
        /// <summary>
        /// Создает плей лист.
        /// </summary>
        /// <param name="channel">Канал воспроизведения.</param>
        /// <param name="workingInterval">Рабочий интервал архива.</param>
        /// <returns>Плей лист.</returns>
        IPlaylist CreatePlaylist(clChannel channel, ITimeInterval workingInterval);
    }
}
