using System;
using GARVOLIX.MediaSource.MediaSources;

namespace GARVOLIX.ViewModels.Player.ArchiveViewer.Player
{
    /// <summary>
    /// Native player for a media source. It is disposable, so the owner must dispose it.
    /// </summary>
    public interface INativePlayer : IPlayer, IDisposable
    {
        /// <summary>
        /// Плеер совместим с источником данных
        /// </summary>
        /// <param name="source">Источник данных</param>
        /// <returns></returns>
        bool CompatibleWithSource(IMediaSource source);
        /// <summary>
        /// Открытие источника данных
        /// </summary>
        /// <param name="mediaSource">Источник данных</param>
        System.Threading.Tasks.Task<bool> OpenAsync(IMediaSource mediaSource, System.Threading.CancellationToken token, bool forceReopen = false);
        /// <summary>
        /// Сохранить  в оригинальном формате
        /// </summary>
        /// <param name="isOriginal"></param>
        void SetAspectRatio(bool isOriginal);

        /// <summary>
        /// Turns sound on or off. The bool result reports whether it worked.
        /// </summary>
        System.Threading.Tasks.Task<bool> SwitchSoundAsync( bool isSoundEnabled, System.Threading.CancellationToken token );

        /// <summary>
        /// Saves a frame to the given folder and file name.
        /// </summary>
        System.Threading.Tasks.Task<bool> SaveSnapshotAsync( string directoryPath, string fileName, System.Threading.CancellationToken token);
        /// <summary>
        /// Raised when the media reaches its end; PositionChanged reports playback moves.
        /// </summary>
        event EventHandler MediaEnded;

        event EventHandler<ViewModels.Player.ArchiveViewer.EventArgs.PositionChangedEventArgs> PositionChanged;

        /// <summary>
        /// Текущая скорость плеера
        /// </summary>
        double Speed { get; }
    }
}
