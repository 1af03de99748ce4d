/*
 * Cleans the database for one server, or for everything when IsDeleteAll is set, and reports stage
 * progress at the start, before the clean and after it; OnError reports the error stage instead.
 */
using GARVOLIX.MarshalObjects.Tasks.Configs;
using GARVOLIX.TaskServer.BusinessLogic.CleanConfigurationService.Interfaces;
using GARVOLIX.TaskServer.Core.Tasks;

namespace GARVOLIX.TaskServer.Handlers.Config
{
    /// <summary>
    /// Clears the database of the objects linked to a server (or of everything) on the platform.
    /// </summary>
    public class ClearDatabaseTaskServerHandler : ServerTaskHandlerBase<ClearDatabaseTask>
    {
        public override void Execute(ClearDatabaseTask task)
        {
            task.SetProgressForLongTerm(ClearDatabaseTask.StageStart);

            var cleanConfigurationService = IoCServiceServer.Instance.Get<ICleanConfigurationServiceImp>();
            task.SetProgressForLongTerm(ClearDatabaseTask.StageExecute);
            // The clean runs synchronously, so StageEnd is reported only after it finishes; if it
            // throws, StageEnd is never reached.
            cleanConfigurationService.CleanDbSync(task.ServerId, task.IsDeleteAll);

            task.SetProgressForLongTerm(ClearDatabaseTask.StageEnd);
        }

        public override void OnError(ClearDatabaseTask task)
        {
            task.SetProgressForLongTerm(ClearDatabaseTask.StageError);
        }
    }
}
