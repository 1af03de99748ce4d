namespace GARVOLIX.MarshalObjects.Marshal.Archive
{
    /// <summary>
    /// Режим кодирования
    /// </summary>
    public enum MarshalAudioEncodeModes
    {
        /// <summary>
        /// Неопределенное значение
        /// </summary>
        Unknown = -1,
        /// <summary>
        /// Формат кодирования G711A
        /// </summary>
        G711A = 0,
        /// <summary>
        /// Формат кодирования PCM
        /// </summary>
        Pcm = 1,
        /// <summary>
        /// Формат кодирования G711U
        /// </summary>
        G711U = 2,
        /// <summary>
        /// Формат кодирования AMR
        /// </summary>
        Amr = 3,
        /// <summary>
        /// Формат кодирования AAC
        /// </summary>
        Aac = 4,
        /// <summary>
        /// Формат кодирования OGG/Vorbis
        /// </summary>
        OggVorbis = 5,
        /// <summary>
        /// Формат кодирования MP2
        /// </summary>
        Mp2 =6,
        /// <summary>
        /// Формат кодирования G276
        /// </summary>
        G276 = 7
    }
}
