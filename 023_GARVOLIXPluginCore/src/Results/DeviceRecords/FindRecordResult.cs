using System;
using System.Collections.Generic;
using GARVOLIX.PluginCore.Info.DeviceRecords;

namespace GARVOLIX.PluginCore.Results.DeviceRecords
{
    /// <summary>
    /// Результат поиска записи
    /// </summary>
    [Serializable]
    public class FindRecordResult: BaseInformationResult
    {
        /// <summary>
        /// Информация о команде поиска записи
        /// </summary>
        public  FindRecordInfo FindInfo { get; private set; }

        /// <summary>
        /// Файлы записи
        /// </summary>
        public  IEnumerable<DeviceRecordFile> Files { get; private set; }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="findInfo">Информация о команде поиска записи</param>
        /// <param name="files">Файлы записи</param>
        /// <param name="executeResult">Результат выполнения</param>
        public FindRecordResult(FindRecordInfo findInfo, IEnumerable<DeviceRecordFile> files, TaskExecuteResult executeResult)
            :base(executeResult)
        {
            // The search request is returned with its results.
            FindInfo = findInfo;
            // A null file list becomes empty, so "nothing found" and "null" read the same.
            Files = files ?? new List<DeviceRecordFile>();
        }
    }
}
