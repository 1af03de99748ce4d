/*
 * Runs an export on the server and then holds the worker thread until the client has copied the
 * produced files, stopped, failed or been silent for more than 30 seconds. Execute builds an
 * exporter through the IoC factory, subscribes to its events, blocks on the export result,
 * publishes the output paths to the task and then waits on a ManualResetEventSlim. Several paths
 * can set that gate: client messages in HandleMessage, the once-a-second liveness check, the
 * exporter's Finished event on error, and StopInternal from OnError and OnFinish. Each of these
 * paths except a client finish also cancels the shared token source, so the run is not reported as
 * finished. The finally block unsubscribes, stops the timer and stopwatch, and passes every output
 * path to DeleteFileOrDirectory, whatever the outcome.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GARVOLIX.Exceptions;
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.MarshalObjects.Tasks.Export;
using GARVOLIX.MarshalObjects.Tasks.Export.Messages;
using GARVOLIX.MarshalObjects.Utils;
using GARVOLIX.PluginCore.Helpers;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Events;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Interfaces;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Core.Tasks;
using GARVOLIX.Utils.Helpers;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.TaskServer.Handlers.Export
{
    public class ExportServerTaskHandler : ServerTaskHandlerBase<ExportServerTask>
    {
        /// <summary>
        /// Gate that Execute waits on after publishing the files. It is reset at the start of each
        /// run and set by whichever path ends it.
        /// </summary>
        private readonly ManualResetEventSlim _resetEventSlim = new ManualResetEventSlim();
        /// <summary>
        /// Replaced at the start of each Execute and disposed in its finally. This is why
        /// CancelToken swallows ObjectDisposedException: a message or timer tick can arrive after
        /// disposal.
        /// </summary>
        private CancellationTokenSource _tokenSource = new CancellationTokenSource();
        /// <summary>
        /// Gives the elapsed time sent with every progress update. It is started in Execute and
        /// stopped in its finally.
        /// </summary>
        private Stopwatch _stopwatch;
        private ExportServerTask _task;
        /// <summary>
        /// Output paths returned by the exporter. They are sent to the client with the progress
        /// update and deleted in Execute's finally.
        /// </summary>
        private List<string> _listFiles = new List<string>();
        /// <summary>
        /// Runs CheckClientAwait once a second. It is started by Execute and stopped in Execute's
        /// finally and in StopInternal.
        /// </summary>
        private readonly RecurrentTask _recurrentTask;

        /// <summary>
        /// Time of the client's last sign of life. Execute seeds it, and ClientExportActiveMsg and
        /// ClientExportStartCopyMsg refresh it; CheckClientAwait compares it against the current
        /// time.
        /// </summary>
        private DateTime _lastDateClientExportActive;
        /// <summary>
        /// Set by ClientExportErrorMsg so that Execute, after the wait, does not also report a
        /// finish.
        /// </summary>
        private bool _gotClientError = false;

        public ExportServerTaskHandler()
        {
            _recurrentTask = new RecurrentTask(TimeSpan.FromSeconds(1), CheckClientAwait, "export check client await", true);
            _stopwatch = new Stopwatch();
        }

        /// <summary>
        /// For example, if the last activity was at second 0, the tick at second 31 sees 31 &gt;
        /// 30. It marks the task as failed with the timeout message, clears the client's wait-data
        /// queue, cancels the token and releases the gate, so Execute skips the finish report. The
        /// comparison is strict, so exactly 30 seconds is not a timeout.
        /// </summary>
        private void CheckClientAwait()
        {
            if ((DateTime.Now - _lastDateClientExportActive).TotalSeconds > 30)
            {

                var message = Resource.ExportServerTaskHandler_ExportTaskEndedTimeout;
                Logger.Debug(message);

                // Started without waiting, so the gate below is set no matter how long ClearQueue
                // takes.
                System.Threading.Tasks.Task.Factory.StartNew(() => TaskDispatcher.Instance.ClearQueue(_task.BpClientWaitData));

                _task.SetProgressErrorProcess(_stopwatch.Elapsed, message);

                CancelToken();

                _resetEventSlim.Set();
            }
        }

        public override void Execute(ExportServerTask task)
        {
            IExporter exporter = null;

            try
            {
                // A new source is needed for each run because the previous one was disposed in
                // finally.
                _tokenSource = new CancellationTokenSource();
                // Reset before anything in this run can set the gate, so a Set left over from an
                // earlier run cannot let Wait pass at once.
                _resetEventSlim.Reset();
                if (Cts != null)
                {
                    // Forwards a cancellation of the base handler's Cts to this run's token.
                    Cts.Token.Register(CancelToken);
                }

                _task = task;
                // Seeded here so the 30-second limit counts from the start of this run, not from a
                // value left by an earlier run.
                _lastDateClientExportActive = DateTime.Now;
                _stopwatch.Start();
                // The timer starts before the export, so the 30-second client-silence limit also
                // applies while the exporter is still producing files.
                _recurrentTask.Start();

                exporter = IoCServiceServer.Instance.Get<IExporterFactory>().CreateExporter(task.PackInfo);

                exporter.Started += exporter_Started;
                exporter.StepProgress += exporter_StepProgress;
                exporter.Finished += exporter_Finished;

                // The run's token lets a timeout, a client stop or error, or the base cancellation
                // interrupt the exporter.
                Task<IExportResult> result = exporter.Export(_tokenSource.Token);

                // Result blocks until the export ends. A faulted task surfaces here as
                // AggregateException, handled by its own catch.
                _listFiles = result.Result.OutputFiles.ToList();

                // Stops here if cancellation was requested during the export, rather than
                // publishing files.
                PluginCore.Helpers.ExceptionHelper.ThrowIfCancellationRequested(_tokenSource);
      
                if (_listFiles.Count == 0)
                {
                    // An empty output is a failure. The general catch marks the task as failed
                    // with this message.
                    throw new BusinessLogicException(TaskServerResources.Export_NotFiles);
                }

                task.SetExportProgress(_stopwatch.Elapsed, _listFiles, null, false, null);

                // This wait has no timeout of its own. While the timer runs, the 30-second check
                // is what releases it if the client goes silent.
                _resetEventSlim.Wait();

                // A client error, stop or timeout ends the run without success, so it must not
                // be reported as a finish.
                if (!_gotClientError && !_tokenSource.IsCancellationRequested)
                    task.SetProgressFinishProcess(_stopwatch.Elapsed);
            }
            catch (OperationCanceledException)
            {
                // Cancellation is only logged. The path that cancelled has already set any error
                // state.
                Logger.Error(Resource.ExportServerTaskHandler_TaskCanceled, task.GetTaskDescription());
            }
            catch (AggregateException e)
            {
                // Only the first inner exception's message goes to the task's progress; all of
                // them are logged.
                if (e.InnerExceptions != null)
                {
                    var exception = e.InnerExceptions.FirstOrDefault();

                    if (exception != null)
                    {
                        task.SetProgressErrorProcess(_stopwatch.Elapsed, exception.Message);
                    }

                    foreach (Exception error in e.InnerExceptions)
                    {
                        Logger.Error(task.GetTaskDescription());
                        Logger.Error(error.Message);
                        Logger.Error(error.StackTrace);
                    }
                }
            }
            catch (Exception e)
            {
                task.SetProgressErrorProcess(_stopwatch.Elapsed, e.Message);
                Logger.Error(task.GetTaskDescription());
                Logger.Error(e.Message);
                Logger.Error(e.StackTrace);
            }
            finally
            {
                // The exporter is null if the factory or its resolution threw, and then there is
                // nothing to unsubscribe.
                if (exporter != null)
                {
                    exporter.Started -= exporter_Started;
                    exporter.StepProgress -= exporter_StepProgress;
                    exporter.Finished -= exporter_Finished;
                }

                _recurrentTask.Stop();
                _stopwatch.Stop();

                _tokenSource.Dispose();

                // Files are removed after every run, so they exist only while the client copies
                // them during the wait.
                if (_listFiles != null)
                {
                    foreach (string s in _listFiles)
                    {
                        FileSystemHelper.DeleteFileOrDirectory(s);
                    }
                }
            }
        }

        /// <summary>
        /// Reports an error with no file list, then releases Execute's wait through StopInternal
        /// before the base handling runs.
        /// </summary>
        public override void OnError(ExportServerTask task)
        {
            task.SetExportProgress(_stopwatch.Elapsed, null, null, true, null);
            StopInternal();
            base.OnError(task);
        }

        /// <summary>
        /// Consumes the five client export messages and returns true; any other message goes to the
        /// base handler.
        /// </summary>
        public override bool HandleMessage(ExportServerTask task, MarshalObjects.Tasks.TaskMsg.BpMsg msg)
        {
            if (msg is ClientExportActiveMsg)
            {
                _lastDateClientExportActive = DateTime.Now;
            }
            else if (msg is ClientExportStartCopyMsg)
            {
                _lastDateClientExportActive = DateTime.Now;

                task.SetExportProgress(_stopwatch.Elapsed, null, "CopyFileFromServer", false, null);
            }
            else if (msg is ClientExportFinishMsg)
            {
                // Releases the gate without cancelling. Because neither the error flag nor
                // cancellation is set, Execute also reports a finish after its wait.
                _resetEventSlim.Set();
                task.SetProgressFinishProcess(_stopwatch.Elapsed);
            }
            else if (msg is ClientExportStopMsg)
            {
                // Cancels before releasing the gate, because Execute reads IsCancellationRequested
                // right after the wait to skip the finish report.
                CancelToken();

                _resetEventSlim.Set();
            }
            else if (msg is ClientExportErrorMsg)
            {
                try
                {
                    // The flag is set first so Execute skips the finish report. The finally still
                    // cancels and releases the gate if saving the task throws.
                    _gotClientError = true;
                    task.SetProgressErrorProcess(_stopwatch.Elapsed, ((ClientExportErrorMsg) msg).Message);
                    TaskDispatcher.Instance.SaveTaskInDatabase(task);
                }
                finally
                {
                    CancelToken();
               
                    _resetEventSlim.Set();
                }
            }
            else
            {
                return base.HandleMessage(task, msg);
            }

            return true;
        }

        public override void OnFinish(ExportServerTask task)
        {
            StopInternal();
            base.OnFinish(task);
        }

        /// <summary>
        /// Can be called more than once: it does nothing when the source is null or already
        /// cancelled, and it ignores a source that is already disposed.
        /// </summary>
        private void CancelToken()
        {
            try
            {
                if (_tokenSource != null && !_tokenSource.IsCancellationRequested)
                {
                    _tokenSource.Cancel();
                }
            }
            catch (ObjectDisposedException)
            {
            }
        }

        /// <summary>
        /// The finally sets the gate even if cancelling or stopping the timer throws, so Execute
        /// cannot stay blocked.
        /// </summary>
        private void StopInternal()
        {
            try
            {
                CancelToken();
                _recurrentTask.Stop();
            }
            finally
            {
                _resetEventSlim.Set();
            }
        }

        #region Export events

        /// <summary>
        /// Exporter events only push stage names or a refreshed elapsed time into the task's
        /// progress.
        /// </summary>
        private void exporter_Started(object sender, ExportStartedEventArgs e)
        {
            _task.SetExportProgress(_stopwatch.Elapsed, null, "StageStart", false, null);
        }

        private void exporter_StepProgress(object sender, ExportStepProgressEventArgs e)
        {
            _task.SetExportProgress(_stopwatch.Elapsed, null, null, false, null);
        }

        private void exporter_Finished(object sender, ExportFinishedEventArgs e)
        {
            // A successful Finished needs no action, because Execute continues from the export
            // result itself.
            if (e.HasError)
            {
                // Reports the stage error, then cancels and releases the gate, in the same order
                // used for a client error.
                _task.SetExportProgress(_stopwatch.Elapsed, null, "StageError", true, null);

                try
                {
                    CancelToken();
                }
                finally
                {
                    _resetEventSlim.Set();
                }
            }
        }

        #endregion
    }
}
