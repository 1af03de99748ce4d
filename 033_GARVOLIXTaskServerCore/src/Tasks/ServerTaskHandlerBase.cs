using GARVOLIX.MarshalObjects.Tasks;

namespace GARVOLIX.TaskServer.Core.Tasks
{
    /// <summary>
    /// Base class of the server task handlers. Derived handlers override the stages they need, as
    /// with TaskHandlerBase, and CleanUp if they keep anything for a task.
    /// </summary>
    /// <typeparam name="BP">The task type the handler runs.</typeparam>
    public class ServerTaskHandlerBase<BP> : TaskHandlerBase<BP>, IServerTaskHandler where BP : BizTask
    {
        void IServerTaskHandler.CleanUp(BizTask task)
        {
            CleanUp((BP)task);
        }

        /// <summary>
        /// Обработчик удаления задачи с сервера.
        /// </summary>
        /// <param name="task">Задача.</param>
        public virtual void CleanUp(BP task)
        {
        }
    }
}
