using System;
using System.Runtime.Serialization;

namespace GARVOLIX.MarshalObjects.Marshal.Archive
{
    /// <summary>
    /// Тип события, которое привело к записи. 
    /// </summary>
    [Serializable]
    [DataContract(Name = "MarshalRecordEventType")]
    public enum MarshalRecordEventType
    {
        /// <summary>
        /// Алярм
        /// </summary>
        [EnumMember(Value = "1")]
        Alarm = 1,

        /// <summary>
        /// Детектирование движения
        /// </summary>
        [EnumMember(Value = "2")]
        MoveDetection = 2,

        /// <summary>
        /// Обыкновенная запись
        /// </summary>
        [EnumMember(Value = "3")]
        Ordinary = 3,

        /// <summary>
        /// Ручная запись
        /// </summary>
        [EnumMember(Value = "4")]
        ManualRecord = 4,

        /// <summary>
        /// Внешний клиент
        /// </summary>
        [EnumMember(Value = "5")]
        ExternalClient = 5,

        /// <summary>
        /// The data contract carries the EnumMember Value text, here "100", rather than the member
        /// name. Changing a Value breaks peers that still expect the old text.
        /// </summary>
        [EnumMember(Value = "100")]
        Another = 100

    }
}
