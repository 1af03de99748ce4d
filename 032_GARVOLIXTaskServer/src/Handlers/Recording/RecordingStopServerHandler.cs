/*
 * Handles a server task that stops recording. Execute forwards the task's channel to the archive
 * manager together with the record event type the task itself carries, not a fixed one.
 */
using GARVOLIX.MarshalObjects.Tasks.Recording;
using GARVOLIX.TaskServer.ArchiveService.Manager.Interfaces;
using GARVOLIX.TaskServer.Core.Tasks;

namespace GARVOLIX.TaskServer.Handlers.Recording
{
    /// <summary>
    /// Обработчик серверной задачи подтверждения остановки записи на сервере
    /// </summary>
    public class RecordingStopServerHandler : ServerTaskHandlerBase<RecordingStopServerTask>
    {
        private readonly IArchiveManager _archiveManagerImp = IoCServiceServer.Instance.Get<IArchiveManager>();

        public override void Execute(RecordingStopServerTask task)
        {
            _archiveManagerImp.StopAsync(task.Channel, task.RecordEventType);
        }
    }
}
