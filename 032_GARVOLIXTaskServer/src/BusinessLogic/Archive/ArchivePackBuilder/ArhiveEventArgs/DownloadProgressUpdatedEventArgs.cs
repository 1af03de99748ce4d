using System;
using GARVOLIX.TaskServer.BusinessLogic.Archive.ArchivePackBuilder;

namespace GARVOLIX.TaskServer.BusinessLogic.Archive.ArchivePackBuilder.ArhiveEventArgs
{
    /// <summary>
    /// EventArgs для изменения статуса экспорта архива
    /// </summary>
    public class DownloadProgressUpdatedEventArgs : global::System.EventArgs
    {
        /// <summary>
        /// Stored as received from the export. It is never checked against a 0–100 range.
        /// </summary>
        private readonly uint _progress;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="progress">Процент выполнения</param>
        public DownloadProgressUpdatedEventArgs(uint progress)
        {
            _progress = progress;
        }

        /// <summary>
        /// Процент выполнения
        /// </summary>
        public uint Progress
        {
            get { return _progress; }
        }
    }
}
