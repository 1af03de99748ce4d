using System.Threading;
using GARVOLIX.MarshalObjects.Tasks.TaskMsg;

namespace GARVOLIX.MarshalObjects.Tasks
{
    /// <summary>
    /// Defines the methods necessary for a class to be a handler for execution of Tasks
    /// </summary>
    public interface ITaskHandler
    {
        /// <summary>
        /// Handler method that is called before a BizTask is started to execute (for example, before moving to the next stage of the task)
        /// </summary>
        void BeforeExecute(BizTask task);
        /// <summary>
        /// Handler method to do the main execution of the task.
        /// </summary>
        void Execute(BizTask task);
        /// <summary>
        /// Handler method that is called after the execution of the BizTask is done (for example, when it completes the current stage of the task).
        /// </summary>
        void AfterExecute(BizTask task);
        /// <summary>
        /// Handler method to be executed when something in the BizTask execution fails (for example, a stage fails to execute, or for a long term Task, no progress change is shown for a specified time period)
        /// </summary>
        void OnError(BizTask task);
        /// <summary>
        /// Handler method to do some completion work after the Task is finished (Completed, Failed or Cancelled)
        /// </summary>
        void OnFinish(BizTask task);
        /// <summary>
        /// Sets the CancellationTokenSource that could be used to surface any cancellation requests and hook it to some of the internal structures that the handler can use
        /// </summary>
        void SetCancellationTokenSource(CancellationTokenSource cts);
        /// <summary>
        /// Method tu provide the handler with the capability of handling messages asynchronously for some of the handlers that work with long running Tasks. This method could return even before
        /// the task is finished!
        /// </summary>
        bool HandleMessage(BizTask task, BpMsg msg);
    }
}
