/*
 * Runs one download of a device recording as a background task that stays open until the concrete
 * subclass reports that it is finished. StartAsync checks the session, stores the observer, and
 * calls StartInternal on a pool thread. If that call succeeds, the task blocks on a private
 * completion source until DownloadCompleted sets it or the token is cancelled. Subclasses push
 * percentages through ProgressReceive and must finish with DownloadCompleted, which both releases
 * the waiting task and notifies the observer. The completion source can be set only once, so each
 * instance serves a single download.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using GARVOLIX.PluginCore.Base.SessionAutorization.Results;
using GARVOLIX.PluginCore.Helpers;
using GARVOLIX.PluginCore.Info.DeviceRecords;
using GARVOLIX.PluginCore.Results;
using GARVOLIX.PluginCore.Results.DeviceRecords;
using GARVOLIX.PluginCore.Results.DeviceRecords.Observers;

namespace GARVOLIX.PluginCore.Base.DeviceRecords
{
    public abstract class BaseDeviceExportRecordStream<TSID> : IBaseDeviceExportRecordStream<TSID>
    {
        protected static Logger _logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Gate between the waiting start task and DownloadCompleted. It becomes false on a failed
        /// start, on an exception or on DownloadCompleted(false), and true otherwise. Once it is
        /// set, later TrySetResult calls change nothing.
        /// </summary>
        private readonly TaskCompletionSource<bool> _taskCompletionSource = new TaskCompletionSource<bool>();
        protected CancellationToken _token;
        private IExportRecordStreamObserver _streamObserver;

        /// <summary>
        /// Реализация старта записи видеопотока
        /// </summary>
        /// <param name="session">Сессия пользователя с устройством</param>
        /// <param name="downloadedInfo">Данные для запуска записи</param>
        /// <param name="streamObserver">Наблюдатель за потоком видеоданных</param>
        /// <param name="token">Токен отмены</param>
        public Task<StartDeviceExportRecordResult> StartAsync
            (ISessionStartResult<TSID> session, StartDeviceExportRecordInfo downloadedInfo, IExportRecordStreamObserver streamObserver, CancellationToken token)
        {
            _token = token;
            // A failed session returns an already completed error result, carrying the session's
            // own time, without storing the observer or starting a thread.
            if (!session.ExecuteResult.IsSuccess)
            {
                var message = String.Format(PluginCoreResources.BaseDeviceStream_SessionIsNull, session.SessionKey.DeviceInfo, session.SessionKey.StreamInfo);
                var taskExecuteResult = new TaskExecuteResult(session.ExecuteResult.TimeExecute, message);
                return new StartDeviceExportRecordResult(downloadedInfo, taskExecuteResult).InTask();
            }
            _streamObserver = streamObserver;
            return Task<StartDeviceExportRecordResult>.Factory.StartNew(() =>
            {
                var taskTime = new Stopwatch();
                taskTime.Start();
                try
                {
                    // StartInternal only begins the transfer; the outcome of the whole download
                    // arrives later through the completion source.
                    var startResult = StartInternal(session.SessionId, downloadedInfo, token);
                    if (!startResult.ExecuteResult.IsSuccess)
                    {
                        _taskCompletionSource.TrySetResult(false);
                        return startResult;
                    }

                    // Blocks the pool thread until DownloadCompleted runs. Cancelling the token
                    // throws OperationCanceledException here, and the catch below turns it into an
                    // error result carrying the exception message.
                    _taskCompletionSource.Task.Wait(token);
                    if (!_taskCompletionSource.Task.Result)
                    {
                        return new StartDeviceExportRecordResult(downloadedInfo, new TaskExecuteResult(taskTime.Elapsed, "Download completed with an error"));
                    }
                    var taskExecuteResult = new TaskExecuteResult(taskTime.Elapsed);
                    // The result counts as successful only when DownloadCompleted was called with
                    // true.
                    return new StartDeviceExportRecordResult(downloadedInfo, taskExecuteResult);
                }
                catch (Exception ex)
                {
                    _logger.Error(ex.Message);
                    // Sets false so that a later DownloadCompleted on this instance cannot turn
                    // the outcome into success.
                    _taskCompletionSource.TrySetResult(false);
                    var taskExecuteResult = new TaskExecuteResult(taskTime.Elapsed, ex.Message);
                    return new StartDeviceExportRecordResult(downloadedInfo, taskExecuteResult);
                }
                finally
                {
                    taskTime.Stop();
                }
            }, token);
        }

        /// <summary>
        /// Уведомление о прогрессе скачивании записи с устройства
        /// </summary>
        /// <param name="progress">Проценты скачивания</param>
        protected void ProgressReceive(uint progress)
        {
            if (_streamObserver != null)
            {
                _streamObserver.ProgressReceive(progress);
            }
        }

        /// <summary>
        /// Завершение скачивание записи
        /// </summary>
        /// <param name="isSuccess">Результат скачивания</param>
        protected void DownloadCompleted(bool isSuccess = true)
        {
            // If the source was already set, for example to false after an exception, it keeps
            // that value. The observer is notified either way.
            if (_taskCompletionSource.Task.Status != TaskStatus.RanToCompletion)
            {
                _taskCompletionSource.TrySetResult(isSuccess);
            }
            if (_streamObserver != null)
            {
                _streamObserver.DownloadCompleted();
            }
        }

        protected abstract StartDeviceExportRecordResult StartInternal(TSID sessionId, StartDeviceExportRecordInfo downloadedInfo, CancellationToken token);
    }
}
