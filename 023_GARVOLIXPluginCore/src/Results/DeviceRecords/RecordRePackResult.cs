using System;
using System.Collections.Generic;

using GARVOLIX.PluginCore.Info.DeviceRecords;

namespace GARVOLIX.PluginCore.Results.DeviceRecords
{
    /// <summary>
    /// Результат задачи перепаковки записи
    /// </summary>
    [Serializable]
    public class RecordRePackResult : BaseInformationResult
    {
        /// <summary>
        /// Информация о записи
        /// </summary>
        public DeviceRecordExporterInfo Info { get; private set; }

        /// <summary>
        /// Перепакованные файлы
        /// </summary>
        public IEnumerable<string> Files { get; private set; }

        /// <summary>
        /// Файлы временные, по ним не сообщается в репоузитарий
        /// </summary>
        public IEnumerable<string> TempFiles { get; private set; }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="info">Информация о записи</param>
        /// <param name="files">Файлы</param>
        /// <param name="executeResult">Информация о выполнении задачи</param>
        public RecordRePackResult(DeviceRecordExporterInfo info, IEnumerable<string> files, TaskExecuteResult executeResult)
            : base(executeResult)
        {
            // Info may be null; it is not checked.
            Info = info;
            // Null files become an empty list so enumeration is always possible.
            Files = files ?? new List<string>();
            TempFiles = new List<string>();
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="info">Информация о записи</param>
        /// <param name="executeResult">Информация о выполнении задачи</param>
        public RecordRePackResult(DeviceRecordExporterInfo info, TaskExecuteResult executeResult)
            : this(info, null, executeResult)
        {

        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="info">Информация о записи</param>
        /// <param name="files">Файлы</param>
        /// <param name="tempFiles">Временные файлы</param>
        /// <param name="executeResult">Информация о выполнении задачи</param>
        public RecordRePackResult(DeviceRecordExporterInfo info, IEnumerable<string> files, IEnumerable<string> tempFiles, TaskExecuteResult executeResult)
            : this(info, files, executeResult)
        {
            // TempFiles is only filled by this constructor; the other two leave it empty, like Files
            // which is never null.
            TempFiles = tempFiles ?? new List<string>();
        }
        
    }

    /// <summary>
    /// Файл записи
    /// </summary>
    [Serializable]
    public class DeviceRecordFile
    {
        /// <summary>
        /// Имя файла
        /// </summary>
        public string FileName { get; private set; }

        /// <summary>
        /// Начало записи
        /// </summary>
        public DateTime Start { get; private set; }

        /// <summary>
        /// Конец записи
        /// </summary>
        public DateTime End { get; private set; }

        /// <summary>
        /// Событие
        /// </summary>
        public RecordEventType RecordEventType { get; private set; }

        /// <summary>
        /// Размер файла
        /// </summary>
        public uint Size { get; private set; }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="fileName">Имя файла</param>
        /// <param name="start">Начало записи</param>
        /// <param name="end">Конец записи</param>
        /// <param name="recordEventType">Событие</param>
        /// <param name="size">Размер файла</param>
        public DeviceRecordFile(string fileName, DateTime start, DateTime end, RecordEventType recordEventType, uint size)
        {
            // Values are stored unchecked; End is not required to be after Start.
            FileName = fileName;
            Start = start;
            End = end;
            RecordEventType = recordEventType;
            // Size is unsigned 32-bit, so files of 4 GiB or more cannot be represented.
            Size = size;
        }
    }
}
