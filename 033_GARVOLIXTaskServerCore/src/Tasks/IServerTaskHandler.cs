using GARVOLIX.MarshalObjects.Tasks;

namespace GARVOLIX.TaskServer.Core.Tasks
{
    /// <summary>
    /// Handler of a task on the server: the stages of ITaskHandler plus the cleanup of a task that
    /// is removed from the server.
    /// </summary>
    public interface IServerTaskHandler : ITaskHandler
    {
        /// <summary>
        /// Frees what the handler keeps for the task once the task is removed.
        /// </summary>
        void CleanUp(BizTask task);
    }
}
