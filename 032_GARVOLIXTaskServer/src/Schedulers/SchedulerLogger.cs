/*
 * Holds one shared recording logger named "SchedulerLogger", created when the class is first used,
 * for the scheduler code to write to.
 */
using GARVOLIX.TaskServer.ArchiveService.RecordingLogger;
using GARVOLIX.TaskServer.ArchiveService.RecordingLogger.Interfaces;

namespace GARVOLIX.TaskServer.Schedulers
{
    public static class SchedulerLogger
    {
        internal static IRecordingLoggerImp Logger = RecordingLoggerProvider.Create("SchedulerLogger", false);
    }
}
