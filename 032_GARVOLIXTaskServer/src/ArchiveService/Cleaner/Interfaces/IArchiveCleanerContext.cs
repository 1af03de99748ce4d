/*
 * Declares a factory for archive cleaner strategies built from archive settings and a cleaner
 * queue manager. One overload also takes a recording logger and a marshal channel.
 */
using GARVOLIX.TaskServer.BusinessLogic.ArchiveSystemSettings.Interfaces;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.TaskServer.ArchiveService.RecordingLogger.Interfaces;

namespace GARVOLIX.TaskServer.ArchiveService.Cleaner.Interfaces
{
    interface IArchiveCleanerContext
    {
        IArchiveCleanerStrategy GetArchiveCleanerStrategy(IArchiveSettingsImp archiveSettingsImp, IArchiveCleanerQueueManager queueManager, IRecordingLoggerImp loggerImp, MarshalChannel channel);
        IArchiveCleanerStrategy GetArchiveCleanerStrategy(IArchiveSettingsImp archiveSettingsImp, IArchiveCleanerQueueManager queueManager);
    }
}
