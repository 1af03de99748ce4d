using System;

namespace GARVOLIX.MarshalObjects.Marshal.Export
{
    /// <summary>
    /// Режим экспорта архива
    /// </summary>
    [Serializable]
    public enum MarshalExportArchiveMode
    {
        /// <summary>
        /// Разделять файлы по заданным условиям
        /// </summary>
        Separate = 0,
        /// <summary>
        /// Сохранить все в один файл
        /// </summary>
        OneFile = 1,
    }
}
