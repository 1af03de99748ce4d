using System;

namespace GARVOLIX.MediaSource.MediaSources
{
    /// <summary>
    /// Common contract for live and archive video sources that draw into a native window.
    /// </summary>
    public interface IMediaSource : IDisposable, IEquatable<IMediaSource>
    {
        /// <summary>
        /// Rendering goes into the native window whose handle is passed here.
        /// </summary>
        void Open(IntPtr windowHandle);

        void Play();

        void Pause();

        void Close();

        void SaveSnapshot(string directoryPath, string fileName);

        /// <summary>
        /// Установить область вывода видео
        /// </summary>
        bool Zoom(int x, int y, int width, int height);

        /// <summary>
        /// Задает выводимому изображению оригинальное соотношение сторон.
        /// </summary>
        /// <param name="isOriginal">false - растягивает картинку до размеров окна, </param>
        void SetAspectRatio(bool isOriginal);

        string GetCodec();

        /// <summary>
        /// Высота картинки из потока
        /// </summary>
        uint OriginalFrameSizeHeight { get; }

        /// <summary>
        /// Ширина картинки из потока
        /// </summary>
        uint OriginalFrameSizeWidth { get; }

        /// <summary>
        /// Битрейт потока
        /// </summary>
        uint Bitrate { get; }

        int Fps { get; }

        double Volume { get; set; }

        bool IsSoundEnabled { get; set; }
    }
}
