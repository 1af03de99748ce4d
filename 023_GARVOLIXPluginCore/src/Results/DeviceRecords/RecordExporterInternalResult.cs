using System.Collections.Generic;

namespace GARVOLIX.PluginCore.Results.DeviceRecords
{
    /// <summary>
    /// Результат перепаковки
    /// </summary>
    public class RecordExporterInternalResult
    {
        /// <summary>
        /// Файлы
        /// </summary>
        public IEnumerable<string> Files { get; private set; }

        /// <summary>
        /// Временные файлы
        /// </summary>
        public IEnumerable<string> TempFiles { get; private set; }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="files">Файлы</param>
        /// <param name="tempFiles">Временные файлы</param>
        public RecordExporterInternalResult(IEnumerable<string> files, IEnumerable<string> tempFiles = null)
        {
            // Both lists default to empty, so neither property is ever null.
            Files = files ?? new List<string>();
            TempFiles = tempFiles ?? new List<string>();
        }

        /// <summary>
        /// Один выходной файл и один временный файл
        /// </summary>
        /// <param name="file">Файл</param>
        /// <param name="tempFile">Временный файл</param>
        public RecordExporterInternalResult(string file, string tempFile)
            : this(new List<string> { file }, new List<string> { tempFile })
        {
        }
    }
}
