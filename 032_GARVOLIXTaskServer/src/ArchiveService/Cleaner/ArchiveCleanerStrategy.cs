/*
 * Gives the abstract archive cleaner strategy a concrete, instantiable form without adding any
 * behaviour; whatever it does comes from ArchiveCleanerAbstractStrategy.
 */
using GARVOLIX.TaskServer.ArchiveService.Cleaner.Interfaces;
using GARVOLIX.TaskServer.ArchiveService.RecordingLogger.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.ArchiveSystemSettings.Interfaces;

namespace GARVOLIX.TaskServer.ArchiveService.Cleaner
{
    /// <summary>
    /// Internal and overrides nothing, so it can only be created within this assembly.
    /// </summary>
    internal class ArchiveCleanerStrategy
        : ArchiveCleanerAbstractStrategy
    {
        #region Constructors

        #region Public

        /// <summary>
        /// All four dependencies pass unchanged, in the same order, to the base constructor.
        /// </summary>
        public ArchiveCleanerStrategy(IArchiveSettingsImp archiveSettingsImp,
                                         IArchiveCleanerQueueManager archiveQueueManager,
                                         IArchiveCleanerDirectoryHelper archiveDirectoryHelper,
                                         IRecordingLoggerImp loggerImp)
            : base(archiveSettingsImp, archiveQueueManager, archiveDirectoryHelper, loggerImp)
        {
        }

        #endregion

        #endregion
    }
}
