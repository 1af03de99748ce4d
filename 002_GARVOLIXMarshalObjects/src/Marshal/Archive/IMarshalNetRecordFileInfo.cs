using System;

namespace GARVOLIX.MarshalObjects.Marshal.Archive
{
    /// <summary>
    /// Интерфейс, необходимый для обеспечения минимума информации о записи, сгенерированной устройством
    /// </summary>
    public interface IMarshalNetRecordFileInfo
    {
        /// <summary>
        /// Название записи
        /// </summary>
        string RecordFileName { get; }

        /// <summary>
        /// Время начала записи
        /// </summary>
        DateTime StartTime { get; }

        /// <summary>
        /// Время окончания записи
        /// </summary>
        DateTime EndTime { get; }

        /// <summary>
        /// Размер файла
        /// </summary>
        uint Size { get; }

        /// <summary>
        /// Описание
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Тип записи (ручная, по расписанию, по событию)
        /// </summary>
        MarshalRecordEventType RecordEventType { get; }
    }
}
