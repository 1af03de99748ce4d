using System;

using GARVOLIX.PluginCore.Results.Streams.Enums;

namespace GARVOLIX.PluginCore.Results.Streams
{
    /// <summary>
    /// Параметры видеопотока
    /// </summary>
    [Serializable]
    public class CurrentStreamParameters
    {
        /// <summary>
        /// Defaults used by the parameterless constructor: H.264 video, unknown audio and 25 frames
        /// per second.
        /// </summary>
        private readonly VideoEncodeModes _encodeMode = VideoEncodeModes.H264;
        /// <summary>
        /// Тип компрессии видеопотока
        /// </summary>
        public VideoEncodeModes EncodeMode { get { return _encodeMode; } }

        private readonly AudioEncodeModes _audioEncodeMode = AudioEncodeModes.Unknown;
        /// <summary>
        /// Тип компрессии аудиопотока
        /// </summary>
        public AudioEncodeModes AudioEncodeMode { get { return _audioEncodeMode; } }

        private readonly byte _frameRate = 25;
        /// <summary>
        /// Кадров/сек
        /// </summary>
        public byte FrameRate { get { return _frameRate; } }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="encodeMode">Тип компрессии видеопотока</param>
        /// <param name="audioEncodeMode">Тип компрессии аудиопотока</param>
        /// <param name="frameRate">Кадров/сек</param>
        public CurrentStreamParameters(
            VideoEncodeModes encodeMode,
            AudioEncodeModes audioEncodeMode,
            byte frameRate)
        {
            _encodeMode = encodeMode;
            _audioEncodeMode = audioEncodeMode;
            // The frame rate is a byte, so 0–255 fps; 0 is not rejected.
            _frameRate = frameRate;
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        public CurrentStreamParameters()
        {
        }
    }
}
