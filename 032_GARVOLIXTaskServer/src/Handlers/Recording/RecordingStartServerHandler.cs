/*
 * Handles a server task that starts manual recording. Execute passes the task's channel to the
 * archive manager with the fixed ManualRecord event type. Each handler instance resolves that
 * manager from the server container once.
 */
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Tasks.Recording;
using GARVOLIX.TaskServer.ArchiveService.Manager.Interfaces;
using GARVOLIX.TaskServer.Core.Tasks;

namespace GARVOLIX.TaskServer.Handlers.Recording
{
    /// <summary>
    /// Обработчик серверной задачи подтверждения старта записи на сервере
    /// </summary>
    public class RecordingStartServerHandler :ServerTaskHandlerBase<RecordingStartServerTask>
    {
        private readonly IArchiveManager _archiveManagerImp = IoCServiceServer.Instance.Get<IArchiveManager>();

        public override void Execute(RecordingStartServerTask task)
        {
            _archiveManagerImp.StartSync(task.Channel, MarshalRecordEventType.ManualRecord);
        }
    }
}
