using System;

namespace GARVOLIX.MarshalObjects.Marshal.Device
{
    /// <summary>
    /// Типы потоков, поддерживаемых девайсом
    /// </summary>
    [Serializable]
    public enum MarshalStreamTypes : uint
    {
        /// <summary>
        /// Основной поток
        /// </summary>
        MainStream = 0x00000001,
        /// <summary>
        /// Дополнительный поток 1
        /// </summary>
        ExtraStream1 = 0x00000002,
        /// <summary>
        /// Дополнительный поток 2
        /// </summary>
        ExtraStream2 = 0x00000004,
        /// <summary>
        /// Дополнительный поток 3
        /// </summary>
        ExtraStream3 = 0x00000008,
        /// <summary>
        /// Поток jpg снимков
        /// </summary>
        JpgSnapshot = 0x00000010
    }
}
