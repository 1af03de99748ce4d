using System;

namespace GARVOLIX.TaskServer.BusinessLogic.Archive.ArchivePackBuilder.BuilderEventArgs
{
    /// <summary>
    /// Объект описывает стадию выполнения экспорта архива
    /// </summary>
    public class ArchivePackOnNextStage : EventArgs
    {
        /// <summary>
        /// Количество обработанных единиц. Например, количество файлов, обработанных FFMpeg.
        /// </summary>
        public int ProcessedCount { get; set; }

        /// <summary>
        /// Общее количество единиц обработки. Например, общее количество файлов, обработанных FFMpeg.
        /// </summary>
        public int TotalCount { get; set; }

        /// <summary>
        /// Стадия выполнения.
        /// </summary>
        public ArchivePackStage Stage { get; set; }

        /// <summary>
        /// Counts stay zero, meaning the stage has no progress figures.
        /// </summary>
        public ArchivePackOnNextStage(ArchivePackStage stage)
        {
            Stage = stage;
        }

        /// <summary>
        /// processedCount is the one-based step index and totalCount is children plus the final
        /// command, so 2 of 4 means the second command is running.
        /// </summary>
        public ArchivePackOnNextStage(ArchivePackStage stage, int processedCount, int totalCount) : this(stage)
        {
            ProcessedCount = processedCount;
            TotalCount = totalCount;

        }
    }
}
