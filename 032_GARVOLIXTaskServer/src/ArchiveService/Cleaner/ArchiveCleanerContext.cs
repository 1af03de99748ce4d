/*
 * Builds the cleaner strategy object for an archive. With no channel it always returns the plain
 * ArchiveCleanerStrategy. With a channel it compares a server-wide setting against the strategy
 * class names, and any value that matches none of them falls back to the folder strategy. Every
 * strategy gets a fresh directory helper, and only the full-file and folder strategies receive the
 * channel.
 */
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.TaskServer.ArchiveService.Cleaner.Interfaces;
using GARVOLIX.TaskServer.ArchiveService.RecordingLogger;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.BusinessLogic.ArchiveSystemSettings.Interfaces;
using GARVOLIX.TaskServer.ArchiveService.RecordingLogger.Interfaces;

namespace GARVOLIX.TaskServer.ArchiveService.Cleaner
{
    internal class ArchiveCleanerContext : IArchiveCleanerContext
    {
        public IArchiveCleanerStrategy GetArchiveCleanerStrategy(IArchiveSettingsImp archiveSettingsImp,
            IArchiveCleanerQueueManager queueManager, IRecordingLoggerImp loggerImp, MarshalChannel channel) {
            if (channel == null) {
                return new ArchiveCleanerStrategy(archiveSettingsImp, queueManager, new ArchiveCleanerDirectoryHelper(), loggerImp);
            }
            else {
                var currentStrategy = ServerNodeParameters.Instance.ServerParameters.RecordService_CurrentArchiveCleanerStrategy;
                // The setting is compared by exact, case-sensitive equality with the simple class
                // name without namespace, for example "ArchiveCleanerForFullFileStrategy".
                if (currentStrategy == typeof(ArchiveCleanerStrategy).Name) {
                    return new ArchiveCleanerStrategy(archiveSettingsImp, queueManager, new ArchiveCleanerDirectoryHelper(), loggerImp);
                }
                else if (currentStrategy == typeof(ArchiveCleanerForFullFileStrategy).Name) {
                    return new ArchiveCleanerForFullFileStrategy(archiveSettingsImp, queueManager, new ArchiveCleanerDirectoryHelper(), loggerImp, channel);
                }
                else if (currentStrategy == typeof(ArchiveCleanerForFolderStrategy).Name) {
                    return new ArchiveCleanerForFolderStrategy(archiveSettingsImp, queueManager, new ArchiveCleanerDirectoryHelper(), loggerImp, channel);

                }
                else
                    return new ArchiveCleanerForFolderStrategy(archiveSettingsImp, queueManager, new ArchiveCleanerDirectoryHelper(), loggerImp, channel);
            }
        }

        public IArchiveCleanerStrategy GetArchiveCleanerStrategy(IArchiveSettingsImp archiveSettingsImp,
            IArchiveCleanerQueueManager queueManager) {
            // Passes a null channel, so this overload always yields the plain
            // ArchiveCleanerStrategy, with a logger named after this context class.
            return GetArchiveCleanerStrategy(archiveSettingsImp, queueManager, RecordingLoggerProvider.Create(GetType().Name), null);
        }
    }
}
