using GARVOLIX.PluginCore.Results.Streams.Enums;

namespace GARVOLIX.PluginCore.Base.Streams.Results
{
    /// <summary>
    /// Результат - запроса текущей сессии устройства.
    /// </summary>
    public interface ICurrentStreamInfoResult : IBaseTaskResult
    {
        /// <summary>
        /// Свойство - видео кодек.
        /// </summary>
        VideoEncodeModes VideoEncodeMode { get; }

        /// <summary>
        /// Свойство - аудио кодек.
        /// </summary>
        AudioEncodeModes AudioEncodeMode { get; }

        /// <summary>
        /// Свойство - FPS.
        /// </summary>
        byte FrameRate { get; }
    }
}
