using System;
using GARVOLIX.Client.Archive;

namespace GARVOLIX.MediaSource.MediaSources
{
    /// <summary>
    /// Archive file source with frame stepping, playback speed and a position on the timeline.
    /// </summary>
    public interface IFileMediaSource : IMediaSource
    {
        /// <summary>
        /// Закрыт ли файл
        /// </summary>
        bool IsDisposed { get; }

        /// <summary>
        /// Путь к файлу
        /// </summary>
        string PathToFile { get; }

        /// <summary>
        /// Показать следующий фрейм. 
        /// </summary>
        bool ShowNextFrame(int milliseconds = 0);

        /// <summary>
        /// Показать предидущий фрейм.
        /// </summary>
        bool ShowPrevFrame(int milliseconds = 0);

        /// <summary>
        /// Задает скорость реального проигрывания
        /// </summary>
        bool SetPlaybackSpeed(double speed);

        /// <summary>
        /// Флаг, показывает есть ли в данном архиве события
        /// </summary>
        bool CanOpen { get; }

        #region Timeline

        /// <summary>
        /// Время начала архива(обычный таймлайн)
        /// </summary>
        DateTime Start { get; }

        /// <summary>
        /// Время конца архива(обычный таймлайн)
        /// </summary>
        DateTime End { get; }

        /// <summary>
        /// Текущая позиция(обычный таймлайн)
        /// </summary>
        DateTime Position { get; }

        /// <summary>
        /// Position is given as a raw long, while the getter returns a DateTime.
        /// </summary>
        bool SetPosition(long position);

        #endregion

        #region events

        /// <summary>
        /// Raised when playback reaches the end of the file.
        /// </summary>
        event EventHandler MediaEnded;

        event EventHandler PositionChanged;
        #endregion

        /// <summary>
        /// Текущий множитель скорости
        /// </summary>
        double SpeedRatio { get; }
    }
}
