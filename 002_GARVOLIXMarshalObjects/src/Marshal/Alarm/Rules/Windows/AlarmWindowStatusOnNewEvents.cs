using System;

namespace GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Windows
{
    /// <summary>
    /// Что делать с окном, когда прилетает следующее сообщение
    /// </summary>
    [Serializable]
    public enum AlarmWindowStatusOnNewEvents
    {
        /// <summary>
        /// Выводить всегда, если окно не открыто
        /// </summary>
        Show = 1,

        /// <summary>
        /// Не выводить, там поставить задачу в список на отображение когда юзер закроет текущее окно
        /// </summary>
        NotShow =2,

        /// <summary>
        /// В этом случае учитывать интервал времени от открытия окна, если не закрыт. 
        /// При этом если интервал времени до следующего лежит за пределами интервала, то уже будет выводиться окно.
        /// </summary>
        NotShowByTime = 3
    }
}
