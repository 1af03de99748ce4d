using System;
using System.Runtime.Serialization;

namespace GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Enums
{
    /// <summary>
    /// Типы алармовых событий
    /// </summary>
    [Serializable]
    public enum MarshalAlarmEventType
    {
        /// <summary>
        /// Входная аларма
        /// </summary>
        [EnumMember]
        Input = 1,

        /// <summary>
        /// Детектирование
        /// </summary>
        [EnumMember]
        Detection = 2,

        /// <summary>
        /// Внешняя аларма
        /// </summary>
        [EnumMember]
        External = 3,

        /// <summary>
        /// Security alarm event
        /// </summary>
        [EnumMember]
        Security = 4
    }
}
