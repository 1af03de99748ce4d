using System;

namespace GARVOLIX.MarshalObjects.Tasks
{
    /// <summary>
    /// Перечень флагов, описывающий режим логирования и трекинга выполнения Бизнес процесса
    /// </summary>
    // три бита всего
    [Flags]
    [Serializable]
    public enum BpTrackMode:byte
    {
        /// <summary>
        /// Нет параметров трекинга и логировния
        /// </summary>
        None = 0,

        /// <summary>
        /// Трекинг выполнения
        /// </summary>
        Track = 1,
        /// <summary>
        /// Логирование классическое
        /// </summary>
        Log = 1 << 1,
        /// <summary>
        /// Трекинг и логирование
        /// </summary>
        TrackAndLog = 3,
        /// <summary>
        /// Скрытая задача
        /// </summary>
        Hidden = 4,
        /// <summary>
        /// TrackHidden is Track | Hidden (1 | 4 = 5), just as TrackAndLog is Track | Log (1 | 2 =
        /// 3). HasFlag(Track) is true for both.
        /// </summary>
        TrackHidden =5,
    }
}
