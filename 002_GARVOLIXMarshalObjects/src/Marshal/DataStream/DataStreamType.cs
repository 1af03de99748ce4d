using System;

namespace GARVOLIX.MarshalObjects.Marshal.DataStream
{
    /// <summary>
    /// Потоки данных. 
    /// </summary>
    [Serializable]
    public enum DataStreamType:byte
    {
        /// <summary>
        /// Экспорт данных из архива 
        /// </summary>
        ArchiveExport = 0,
        /// <summary>
        /// Проигрывание записи
        /// </summary>
        FileStreaming = 1,

        /// <summary>
        /// Проигрывание видео в реальном времени
        /// </summary>
        DeviceRecordStreaming = 2,

        /// <summary>
        /// Снимок (кадр) канала; файл снимка удаляется, когда поток отдан
        /// </summary>
        Snapshot = 3,
    }
}
