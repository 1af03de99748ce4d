using System;

namespace GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Windows
{
    /// <summary>
    /// Поведение окна при завершении всех событий, Alarm закончены
    /// </summary>
    [Serializable]
    public enum AlarmWindowStatusFinishEvents
    {
        /// <summary>
        /// Показывать всегда
        /// </summary>
        ShowAlways = 1,

        /// <summary>
        /// Свернуть
        /// </summary>
        Minimized =2,

        /// <summary>
        /// Закрыть
        /// </summary>
        Closed =3
    }
}
