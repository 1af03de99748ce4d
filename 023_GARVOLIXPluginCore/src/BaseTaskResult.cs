using GARVOLIX.PluginCore.Results;

namespace GARVOLIX.PluginCore
{
    /// <summary>
    /// Base result of the task
    /// </summary>
    public abstract class BaseTaskResult : IBaseTaskResult
    {
        /// <summary>
        /// Result execution command
        /// </summary>
        /// <value>
        /// The execute result.
        /// </value>
        public TaskExecuteResult ExecuteResult { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseTaskResult"/> class.
        /// </summary>
        /// <param name="executeResult">The execute result.</param>
        protected BaseTaskResult(TaskExecuteResult executeResult)
        {
            // Set only here; the result of execution does not change after construction.
            ExecuteResult = executeResult;
        }
    }
}
