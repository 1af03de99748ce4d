using System;

namespace GARVOLIX.MarshalObjects.Marshal.Schedule
{
    /// <summary>
    /// Тип дня недели
    /// </summary>
    [Serializable]
    public enum MarshalDayType
    {
        /// <summary>
        /// Воскресенье
        /// </summary>
        Sunday = 0,
        /// <summary>
        /// Понедельник
        /// </summary>
        Monday = 1,
        /// <summary>
        /// Вторник
        /// </summary>
        Tuesday = 2,
        /// <summary>
        /// Среда
        /// </summary>
        Wednesday = 3,
        /// <summary>
        /// Четверг
        /// </summary>
        Thursday = 4,
        /// <summary>
        /// Пятница
        /// </summary>
        Friday = 5,
        /// <summary>
        /// Субота
        /// </summary>
        Saturday = 6,
        /// <summary>
        /// Праздники
        /// </summary>
        Holiday = 7
    }
}
