using System;
using System.Collections.Generic;
using System.Threading;
using GARVOLIX.Client.Archive;
using GARVOLIX.Client.Device;
using GARVOLIX.MediaSource.MediaSources;
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.ViewModels.Player.ArchiveViewer.Cell;
using GARVOLIX.ViewModels.Player.ArchiveViewer.EventArgs;

namespace GARVOLIX.ViewModels.Player.ArchiveViewer.Playlist
{
    /// <summary>
    /// Интерфейс контроллера плей листа на таймлайне.
    /// </summary>
    public interface IPlaylist : IEquatable<IPlaylist>, IDisposable
    {
        /// <summary>
        /// Канал воспроизведения.
        /// </summary>
        clChannel Channel { get; }

        /// <summary>
        /// Текущая позиция плей листа.
        /// </summary>
        DateTime PlaybackPosition { get; }

        /// <summary>
        /// Задает текущее позицию плей листа.
        /// </summary>
        /// <param name="playbackPosition">Новая позиция плей листа.</param>
        /// <param name="externalSource">Флах внешний источник.</param>
        /// <param name="silent">Флаг "без воспроизведения".</param>
        /// <param name="forceOpenSource">Флаг "Переоткрыть источник".</param>
        void SetPlaybackPosition(DateTime playbackPosition, bool externalSource = false, bool silent = false, bool forceOpenSource = false);

        /// <summary>
        /// Имя.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Событие изменение позиции в плей листе.
        /// </summary>
        event EventHandler<PositionChangedEventArgs> PositionChanged;

        /// <summary>
        /// Получает новый источник данных для текущей позиции плейлиста.
        /// </summary>
        /// <param name="token">Токен для отмены задачи.</param>
        /// <param name="beforeSwitchingSource">Действие перед переключением на источник.</param>
        /// <param name="forceReopen">Открыть источник заново.</param>
        /// <returns>Задача с результатом исполнения задачи.</returns>
        System.Threading.Tasks.Task<IFileMediaSource> GetSourceAsync(CancellationToken token, Action beforeSwitchingSource = null, bool forceReopen = false);

        /// <summary>
        /// Получает новый источник данных для следующей позиции плейлиста.
        /// </summary>
        /// <param name="token">Токен для отмены задачи.</param>
        System.Threading.Tasks.Task<IFileMediaSource> GetNextSourceAsync(CancellationToken token);

        /// <summary>
        /// Перейти на следующую директорию в отсортированной очереди.
        /// </summary>
        bool MoveToNextElement();

        /// <summary>
        /// Событие на подсоединение к ячейке.
        /// </summary>
        event EventHandler<PlaylistAttachmentEventArgs> AttachedToCell;

        /// <summary>
        /// Обработчик присоединения к ячейке.
        /// </summary>
        /// <param name="cell">Контроллер ячейки.</param>
        void OnAttachToCell(ICellController cell);

        /// <summary>
        /// Событие отсоединение к ячейке.
        /// </summary>
        event EventHandler<PlaylistAttachmentEventArgs> DetachedFromCell;

        /// <summary>
        /// Обработчик отсоединения к ячейке.
        /// </summary>
        /// <param name="cell">Контроллер ячейки.</param>
        void OnDetachFromCell(ICellController cell);

        /// <summary>
        /// Перейти на первый элемент.
        /// </summary>
        void GoToFirstPlaylistItem();

        /// <summary>
        /// Список событий.
        /// </summary>
        List<clArchiveEvent> EventsList { get; }

        /// <summary>
        /// Рабочий интервал.
        /// </summary>
        ITimeInterval WorkingInterval { get; }
    }
}
