/*
 * Declares a disposable manager with Sync and Async start calls, each overloaded to take either a
 * MarshalRecordFile or a plain string.
 */
using GARVOLIX.MarshalObjects.Marshal.Archive;

namespace GARVOLIX.TaskServer.ArchiveService.Cleaner.Interfaces
{
    internal interface IArchiveCleanerQueueManager : System.IDisposable
    {
        void StartSync(MarshalRecordFile file);
        void StartAsync(MarshalRecordFile file);

        void StartSync(string file);
        void StartAsync(string file);
    }
}
