using System;

namespace GARVOLIX.MarshalObjects.Marshal.Alarm.Templates
{
    /// <summary>
    /// Values are implicit and start at 0 in declaration order. Inserting or reordering members
    /// renumbers every member after that point, which breaks any stored or serialized values.
    /// </summary>
    [Serializable]
    public enum TemplateTriggerType
    {
        /// <summary>
        /// Запись на канале
        /// </summary>
        RecordChannel,

        /// <summary>
        /// Запись события
        /// </summary>
        RecordEvent,

        /// <summary>
        /// Аларм на канале
        /// </summary>
        AlarmChannel,

        /// <summary>
        /// Аларм события
        /// </summary>
        AlarmEvent,
        /// <summary>
        /// Открытие окна
        /// </summary>
        OpenWindow,

        /// <summary>
        /// Воспроизведение звука
        /// </summary>
        PlaySound,

        /// <summary>
        /// Запуск чтения презетов
        /// </summary>
        PresetTransferChannel,

        /// <summary>
        /// Запуск чтения презетов по событию
        /// </summary>
        PresetTransferEvent
    }
}
