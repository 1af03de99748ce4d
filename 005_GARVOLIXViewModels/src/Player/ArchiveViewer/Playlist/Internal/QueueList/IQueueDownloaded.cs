using System;

namespace GARVOLIX.ViewModels.Player.ArchiveViewer.Playlist.Internal.QueueList
{
    /// <summary>
    /// Интерфейс списка скачанных файлов.
    /// </summary>
    public interface IQueueDownloaded : IDisposable
    {
        /// <summary>
        /// Добавить в список.
        /// </summary>
        /// <param name="downloadedFile">Скачанный файл.</param>
        void Add(QueueDownloadedFile downloadedFile);

        /// <summary>
        /// Удалить из  списка.
        /// </summary>
        /// <param name="pathOnServer">Путь на сервере.</param>
        /// <param name="serverId">Идентификатор сервера.</param>
        void Remove(string pathOnServer, string serverId);

        /// <summary>
        /// Событие скачивания файла.
        /// </summary>
        event EventHandler<QueueDownloadedEventArgs> OnDownloaded;

        /// <summary>
        /// Событие ошибка скачивания файла.
        /// </summary>
        event EventHandler<QueueDownloadedEventArgs> OnDownloadFailed;
    }
}
