/*
 * Holds the three dependencies that every recording parameter set shares: the record folder, the
 * archive cleaner manager and the recording event manager. The protected constructor passes each
 * one to ExceptionHelper.ThrowIfArgumentIsNull before storing it, and read-only properties expose
 * the stored values to derived classes and their consumers.
 */
using GARVOLIX.MarshalObjects.Marshal.ArchiveSystemSettings;
using GARVOLIX.TaskServer.ArchiveService.Cleaner.Interfaces;
using GARVOLIX.TaskServer.ArchiveService.Recording.RecordingQueues.Interfaces;
using GARVOLIX.Utils.Helpers;

namespace GARVOLIX.TaskServer.ArchiveService.Recording.RecordingParams
{
    /// <summary>
    /// Представляет базовый класс для параметров записи.
    /// </summary>
    internal abstract class RecordParamsBase
    {
        #region Private/protected fields

        /// <summary>
        /// This field is protected and not readonly, so a derived class may replace the folder
        /// after construction. Folder returns whatever value the field holds at the moment it is
        /// read.
        /// </summary>
        protected MarshalRecordFolder _folder;
        /// <summary>
        /// Readonly, so it is assigned only once, in the constructor.
        /// </summary>
        private readonly IArchiveCleanerManager _archiveCleanerManager;
        private readonly IRecordingEventManager _queueEventsManager;

        #endregion

        #region Public properties

        /// <summary>
        /// Каталог записи.
        /// </summary>
        public MarshalRecordFolder Folder
        {
            get { return _folder; }
        }

        /// <summary>
        /// Менеджер зачистки архива.
        /// </summary>
        public IArchiveCleanerManager ArchiveCleanerManager
        {
            get { return _archiveCleanerManager; }
        }

        /// <summary>
        /// Менеджер очереди событий.
        /// </summary>
        public IRecordingEventManager QueueEventsManager
        {
            get { return _queueEventsManager; }
        }

        #endregion
        #region Initialize

        /// <summary>
        /// Создает новый экземпляр класса <see cref="RecordParamsBase"/>.
        /// </summary>
        /// <param name="folder">Каталог записи.</param>
        /// <param name="archiveCleanerManager">Менеджер зачистки архива.</param>
        /// <param name="queueEventsManager">Менеджер очереди событий.</param>
        protected RecordParamsBase(MarshalRecordFolder folder, IArchiveCleanerManager archiveCleanerManager, IRecordingEventManager queueEventsManager)
        {
            // The checks run in parameter order, so if several arguments are null the folder is
            // reported first.
            ExceptionHelper.ThrowIfArgumentIsNull(folder, "folder is null");
            ExceptionHelper.ThrowIfArgumentIsNull(archiveCleanerManager, "сleanerQueueManager is null");
            ExceptionHelper.ThrowIfArgumentIsNull(queueEventsManager, "queueEventsManager is null");
            // Fields are assigned only after all three checks have been made.
            _folder = folder;
            _archiveCleanerManager = archiveCleanerManager;
            _queueEventsManager = queueEventsManager;
        }

        #endregion
    }
}
