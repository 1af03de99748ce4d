using System;

namespace GARVOLIX.MarshalObjects.Marshal.Archive
{
    /// <summary>
    /// Интерфейс, необходимый для операций экспорта
    /// </summary>
    public interface IExportable
    {
        /// <summary>
        /// Начало записи видео
        /// </summary>
        DateTime StartRecord { get; }

        /// <summary>
        /// Завершение записи видео
        /// </summary>
        DateTime? StopRecord { get; }
    }
}
