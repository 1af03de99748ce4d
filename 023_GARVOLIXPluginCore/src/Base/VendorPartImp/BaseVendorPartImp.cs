/*
 * Base for vendor part implementations, giving them a shared logger and ReadTemplateResult, which
 * turns a finished task into the next step's result. ReadTemplateResult waits for the task and
 * treats cancellation, faults and an unsuccessful execute result as errors; otherwise it runs the
 * caller's next-step delegate. Each error path goes through ReturnError, which builds an error
 * result timed by the stopwatch and hands it to the caller's errorAction.
 */
using NLog;
using GARVOLIX.PluginCore.Base.Alarm;
using GARVOLIX.PluginCore.Base.SessionAutorization;
using GARVOLIX.PluginCore.Base.SessionAutorization.Results;
using GARVOLIX.PluginCore.Info;
using GARVOLIX.PluginCore.Info.Alarm;
using GARVOLIX.PluginCore.Results;
using GARVOLIX.PluginCore.Results.Alarm;
using GARVOLIX.PluginCore.Results.Alarm.Actions;
using GARVOLIX.PluginCore.Base.Alarm.Results;
using GARVOLIX.PluginCore.Info.Connect;
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace GARVOLIX.PluginCore.Base.VendorPartImp
{
    public abstract class BaseVendorPartImp : IBaseVendorPartImp
    {
        public abstract void Dispose();

        /// <summary>
        /// Static, so every subclass instance shares one logger, named after BaseVendorPartImp
        /// because GetCurrentClassLogger is called in this class.
        /// </summary>
        protected static Logger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The name is used only in the cancellation message. TExecutedTask must expose
        /// ExecuteResult, which decides between the next step and the error path.
        /// </summary>
        protected TNextResult ReadTemplateResult<TExecutedTask,TNextResult>(string name,
            Task<TExecutedTask> taskExecuted, Func<TExecutedTask, TNextResult> nextTaskExecuted,
            Func<TExecutedTask, TaskExecuteResult,TNextResult> errorAction, CancellationToken token)
            where TNextResult : BaseInformationResult
            where TExecutedTask : IBaseTaskResult
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();
            // The result is read inside the try once the task has completed, so a fault or
            // cancellation goes through errorAction.
            TExecutedTask taskResult = default(TExecutedTask);
            TaskExecuteResult taskResultExecute = null;
            string error = string.Empty;
            try
            {
                // Waits for completion without rethrowing, so the checks below see the final state.
                taskExecuted.ContinueWith(t => { }, TaskContinuationOptions.ExecuteSynchronously).Wait();
                if (taskExecuted.Status == TaskStatus.RanToCompletion)
                {
                    taskResult = taskExecuted.Result;
                    taskResultExecute = taskResult.ExecuteResult;
                }
                // Cancellation is checked before faults and success. A task that ran to completion
                // still becomes an error if the token was canceled meanwhile; its own execute
                // result is then added to the error by ReturnError.
                if (taskExecuted.IsCanceled || token.IsCancellationRequested)
                {
                    var msg = string.Format(PluginCoreResources.OperationCancel, name);
                    throw new Exception(msg);
                }
                if (taskExecuted.Exception != null)
                {
                    // This rethrows the task's AggregateException, so the error text in the catch
                    // is the aggregate's message.
                    throw taskExecuted.Exception;
                }
                if (!taskResultExecute.IsSuccess)
                {
                    error = taskResultExecute.Error;
                    return ReturnError(errorAction, sw, taskResult, taskResultExecute, error);
                }
                // Exceptions thrown inside the next step are caught below and also routed to
                // errorAction.
                var nextTask = nextTaskExecuted.Invoke(taskResult);
                // A failed next-step result is returned as it is, not passed to errorAction.
                if (nextTask != null && !nextTask.ExecuteResult.IsSuccess)
                {
                    error = nextTask.ExecuteResult.Error;
                }
                return nextTask;
                
            }
            catch (Exception exp)
            {
                error = exp.Message;
                return ReturnError(errorAction, sw, taskResult, taskResultExecute, error);
            }
            finally
            {
                sw.Stop();
            }
        }
        private TNextResult ReturnError<TExecutedTask, TNextResult>(Func<TExecutedTask, TaskExecuteResult, TNextResult> errorAction, Stopwatch sw, TExecutedTask sessionResult, TaskExecuteResult sessionExecute, string error)
            where TNextResult : BaseInformationResult
            where TExecutedTask : IBaseTaskResult
        {
            // Elapsed covers the time from the start of ReadTemplateResult up to this point. When
            // the task had completed, its execute result is appended, so the original failure
            // details travel with the error; otherwise sessionResult is the default value.
            var errorResult = new TaskExecuteResult(sw.Elapsed, error);
            if (sessionExecute != null)
                errorResult.AddResult(sessionExecute);
            return errorAction.Invoke(sessionResult, errorResult);
        }
    }
}
