namespace GARVOLIX.MarshalObjects.Marshal.Archive
{
    /// <summary>
    /// Режим кодирования видео
    /// </summary>
    public enum MarshalEncodeModes
    {
        /// <summary>
        /// Формат кодирования DivX MPEG4
        /// </summary>
        DivxMpeg4 = 0,
        /// <summary>
        /// Формат кодирования MS MPEG4
        /// </summary>
        MsMpeg4 = 1,
        /// <summary>
        /// Формат кодирования MPEG2
        /// </summary>
        Mpeg2 = 2,
        /// <summary>
        /// Формат кодирования MPEG1
        /// </summary>
        Mpeg1 = 3,
        /// <summary>
        /// Формат кодирования H263
        /// </summary>
        H263 = 4,
        /// <summary>
        /// Формат кодирования MJPG
        /// </summary>
        Mjpg = 5,
        /// <summary>
        /// Формат кодирования FCC MPEG4
        /// </summary>
        FccMpeg4 = 6,
        /// <summary>
        /// Формат кодирования H264
        /// </summary>
        H264 = 7,
        /// <summary>
        /// Формат кодирования H265
        /// </summary>
        H265 = 8,
        /// <summary>
        /// Неопределенное значение
        /// </summary>
        Unknown = 255
    }
}
