using System;
using System.Threading;
using System.Threading.Tasks;
namespace GARVOLIX.ViewModels.Player.ArchiveViewer.Player
{
    /// <summary>
    /// Asynchronous playback control. Every call takes a cancellation token and returns whether the
    /// request went through.
    /// </summary>
    public interface IPlayer
    {
        /// <summary>
        /// Асинхронно воспроизвести
        /// </summary>
        /// <returns>True - если у плеера удалось выполнить запрос воспроизведения</returns>
        Task<bool> PlayAsync( CancellationToken token);

        /// <summary>
        /// Суспендировать выполнение запросов воспроизведения
        /// </summary>
        /// <returns>True - если запрос успешно выполнен</returns>
        Task<bool> PauseAsync(CancellationToken token);

        /// <summary>
        /// Перейти к предыдущему кадру
        /// </summary>
        /// <param name="milliseconds">Количество миллисекунд назад</param>
        /// <returns>True - если запрос успешно выполнен</returns>
        Task<bool> MoveToPreviousFrameAsync(int milliseconds, CancellationToken token);

        /// <summary>
        /// Перейти к следующему кадру
        /// 
        /// </summary>
        /// <param name="milliseconds">Количество миллисекунд вперед</param>
        /// <returns>True - если запрос успешно выполнен</returns>
        Task<bool> MoveToNextFrameAsync(int milliseconds, CancellationToken token);

        /// <summary>
        /// Установить позицию воспроизведения
        /// </summary>
        /// <param name="position">The requested playback position</param>
        /// <returns>True - если запрос успешно выполнен</returns>
        Task<bool> SetPlaybackPositionAsync(DateTime position, CancellationToken token);
        /// <summary>
        /// Установить скорость воспроизведения
        /// </summary>
        /// <param name="speed">Байт на кадр</param>
        /// <returns>True - если запрос успешно выполнен</returns>
        Task<bool> SetPlaybackSpeedAsync(double speed, CancellationToken token);
    }
}
