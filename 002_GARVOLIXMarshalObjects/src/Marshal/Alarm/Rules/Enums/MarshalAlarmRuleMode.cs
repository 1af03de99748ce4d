using System;

namespace GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Enums
{
    /// <summary>
    /// Режим работы правила
    /// </summary>
    [Serializable]
    public enum MarshalAlarmRuleMode
    {
        /// <summary>
        /// Выключен
        /// </summary>
        Disable = 1,
        /// <summary>
        /// Согласно расписанию
        /// </summary>
        Schedule = 2,

        /// <summary>
        /// Включен всегда
        /// </summary>
        Active = 3
    }
}
