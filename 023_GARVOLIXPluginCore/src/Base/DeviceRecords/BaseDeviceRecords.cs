/*
 * Entry point for a device's recordings: searching stored files, exporting a recording, repacking
 * exported packets and driving live recording streams. Every public method returns a task, and
 * failures come back inside result objects with the elapsed time and the message rather than being
 * thrown; the speed call is the one exception. Export and live starts resolve a stream object from
 * IoCPluginCore and block a pool thread on its task. Started live streams are kept in a static map
 * keyed by the Guid from their start result, so stop and speed requests carrying that Guid reach
 * the same object. Stopping removes the entry.
 */
using System;
using System.Collections.Generic;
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
    /// <summary>
    /// Реализация локальной записи видео на устройства
    /// </summary>
    public abstract class BaseDeviceRecords<TExportRecordStream, TOnlineRecordStream, TSID> : IBaseDeviceRecords<TSID>
        where TExportRecordStream : class , IBaseDeviceExportRecordStream<TSID>
        where TOnlineRecordStream : class , IBaseDeviceOnlineRecordStream<TSID>
    {
        protected static Logger _logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Хранение онлайн потоков данных
        /// </summary>
        private static readonly Dictionary<Guid, TOnlineRecordStream> _onlineStreams =
            new Dictionary<Guid, TOnlineRecordStream>();

        /// <summary>
        /// Runs on a pool thread inside FindDeviceRecordsAsync; an exception from it becomes an
        /// error result with an empty file list.
        /// </summary>
        protected abstract List<DeviceRecordFile> FindDeviceRecordsInternal(TSID sessionId, FindRecordInfo findRecordInfo, CancellationToken token);

        /// <summary>
        /// Реализация поиска записей в устройстве
        /// </summary>
        /// <param name="session">Сессия пользователя с устройством</param>
        /// <param name="findRecordInfo">Данные для поиска записи в устройстве</param>
        /// <param name="token">Токен отмены</param>
        public Task<FindRecordResult> FindDeviceRecordsAsync(ISessionStartResult<TSID> session, FindRecordInfo findRecordInfo, CancellationToken token)
        {
            // A failed session returns a completed result with an empty list and the session's
            // time, without starting a task.
            if (!session.ExecuteResult.IsSuccess)
            {
                var message = String.Format(PluginCoreResources.BaseDeviceStream_SessionIsNull, session.SessionKey.DeviceInfo, session.SessionKey.StreamInfo);
                var taskExecuteResult = new TaskExecuteResult(session.ExecuteResult.TimeExecute, message);
                return new FindRecordResult(findRecordInfo, new List<DeviceRecordFile>(), taskExecuteResult).InTask();
            }

            // StartNew receives the token, so if the token is already cancelled the returned task
            // is cancelled and the delegate never runs.
            return Task<FindRecordResult>.Factory
                .StartNew(() =>
                {
                    var taskTime = new Stopwatch();
                    taskTime.Start();
                    try
                    {
                        var files = FindDeviceRecordsInternal(session.SessionId, findRecordInfo, token);
                        // Elapsed time is read right after the search, so it covers only the
                        // FindDeviceRecordsInternal call.
                        var taskExecuteResult = new TaskExecuteResult(taskTime.Elapsed);
                        return new FindRecordResult(findRecordInfo, files, taskExecuteResult);
                    }
                    catch (Exception ex)
                    {
                        _logger.Error(ex.Message);
                        _logger.Error(ex.StackTrace);
                        var taskExecuteResult = new TaskExecuteResult(taskTime.Elapsed, ex.Message);
                        return new FindRecordResult(findRecordInfo, new List<DeviceRecordFile>(), taskExecuteResult);
                    }
                    finally
                    {
                        taskTime.Stop();
                    }

                }, token);
        }

        /// <summary>
        /// Реализация запуска процесса записи видео с устройства
        /// </summary>
        /// <param name="session">Сессия пользователя с устройством</param>
        /// <param name="downloadedInfo">Данные для запуска записи</param>
        /// <param name="streamObserver">Наблюдатель за потоком видеоданных</param>
        /// <param name="token">Токен отмены</param>
        public Task<StartDeviceExportRecordResult> DeviceExportRecordStartAsync
            (ISessionStartResult<TSID> session, StartDeviceExportRecordInfo downloadedInfo, IExportRecordStreamObserver streamObserver, CancellationToken token)
        {
            // The session is checked before any thread is used, and for a failed session no export
            // stream is resolved at all.
            if (!session.ExecuteResult.IsSuccess)
            {
                var sessionKey = session.SessionKey;
                var message = String.Format(PluginCoreResources.BaseDeviceStream_SessionIsNull, sessionKey.DeviceInfo, sessionKey.StreamInfo);
                var taskExecuteResult = new TaskExecuteResult(session.ExecuteResult.TimeExecute, message);
                return new StartDeviceExportRecordResult(downloadedInfo, taskExecuteResult).InTask();
            }

            return Task<StartDeviceExportRecordResult>.Factory
                .StartNew(() =>
                {
                    var taskTime = new Stopwatch();
                    taskTime.Start();
                    try
                    {
                        // A stream object is resolved for each export. Its StartAsync task does
                        // not finish until the download completes, fails or is cancelled, so this
                        // pool thread stays blocked for the whole download.
                        var record = IoCPluginCore.Instance.Get<TExportRecordStream>();
                        // Result rethrows a failure of the inner task wrapped in
                        // AggregateException, so the catch below reports the wrapper's message.
                        return record.StartAsync(session, downloadedInfo, streamObserver, token).Result;
                    }
                    catch (Exception ex)
                    {
                        _logger.Error(ex.Message);
                        _logger.Error(ex.StackTrace);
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
        /// Returns both the produced files and the temporary files, and both lists go into the
        /// success result.
        /// </summary>
        protected abstract RecordExporterInternalResult DeviceRecordRePackInternal(DeviceRecordExporterInfo exporterInfo, CancellationToken token);

        /// <summary>
        /// Реализация перепаковки видеофайла из записанных ранее пакетов
        /// </summary>
        /// <param name="exporterInfo">Информация перепаковки</param>
        /// <param name="token">Токен отмены</param>
        public Task<RecordRePackResult> RecordRePackRecordAsync(DeviceRecordExporterInfo exporterInfo, CancellationToken token)
        {
            // No session check here; repacking depends only on exporterInfo.
            return Task<RecordRePackResult>.Factory
                .StartNew(() =>
                {
                    var taskTime = new Stopwatch();
                    taskTime.Start();
                    try
                    {
                        // On success, files.Files and files.TempFiles are passed through. On
                        // failure, the result gets an empty file list and no temporary-file list.
                        var files = DeviceRecordRePackInternal(exporterInfo, token);
                        var taskExecuteResult = new TaskExecuteResult(taskTime.Elapsed);
                        return new RecordRePackResult(exporterInfo, files.Files, files.TempFiles, taskExecuteResult);
                    }
                    catch (Exception ex)
                    {
                        _logger.Error(ex.Message);
                        _logger.Error(ex.StackTrace);

                        var taskExecuteResult = new TaskExecuteResult(taskTime.Elapsed, ex.Message);
                        return new RecordRePackResult(exporterInfo, new List<string>(), taskExecuteResult);
                    }
                    finally
                    {
                        taskTime.Stop();
                    }
                }, token);
        }

        /// <summary>
        /// Реализация запуска процесса записи видео с устройства
        /// </summary>
        /// <param name="session">Сессия пользователя с устройством</param>
        /// <param name="onlineInfo">Данные для запуска записи</param>
        /// <param name="streamObserver">Наблюдатель за потоком видеоданных</param>
        /// <param name="token">Токен отмены</param>
        public Task<StartDeviceOnlineRecordResult> DeviceOnlineRecordStartAsync
            (ISessionStartResult<TSID> session, StartDeviceOnlineRecordInfo onlineInfo, IOnlineRecordStreamObserver streamObserver, CancellationToken token)
        {
            // Same failed-session short cut as the export start; nothing is registered in the map.
            if (!session.ExecuteResult.IsSuccess)
            {
                var sessionKey = session.SessionKey;
                var message = String.Format(PluginCoreResources.BaseDeviceStream_SessionIsNull, sessionKey.DeviceInfo, sessionKey.StreamInfo);
                var taskExecuteResult = new TaskExecuteResult(session.ExecuteResult.TimeExecute, message);
                return new StartDeviceOnlineRecordResult(onlineInfo, taskExecuteResult).InTask();
            }

            return Task<StartDeviceOnlineRecordResult>.Factory
                .StartNew(() =>
                {
                    var taskTime = new Stopwatch();
                    taskTime.Start();
                    try
                    {
                        var onlineStream = IoCPluginCore.Instance.Get<TOnlineRecordStream>();
                        // Waits for the stream's own start; its result, including GuidStream, is
                        // returned unchanged.
                        var startResult = onlineStream.StartAsync(session, onlineInfo, streamObserver, token).Result;
                        // Only a successful start is registered. A failed start's stream object is
                        // dropped, so stop and speed requests for it report that the stream does
                        // not exist. Because the map is static, it is shared by every instance
                        // with the same three type arguments.
                        if (startResult.ExecuteResult.IsSuccess)
                        {
                            // Add throws on a duplicate Guid; each stream creates its own Guid, so
                            // a clash is not expected. The map is a plain Dictionary, so every
                            // access to it is made under a lock on the map itself.
                            lock (_onlineStreams)
                            {
                                _onlineStreams.Add(startResult.GuidStream, onlineStream);
                            }
                        }
                        return startResult;
                    }
                    catch (Exception ex)
                    {
                        _logger.Error(ex.Message);
                        _logger.Error(ex.StackTrace);
                        var taskExecuteResult = new TaskExecuteResult(taskTime.Elapsed, ex.Message);
                        return new StartDeviceOnlineRecordResult(onlineInfo, taskExecuteResult);
                    }
                    finally
                    {
                        taskTime.Stop();
                    }

                }, token);
        }

        /// <summary>
        /// Реализация метода для остановки онлайн потока
        /// </summary>
        /// <param name="stopInfo">Информация для остановки онлайн потока</param>
        /// <param name="token">Токен отмены</param>
        public Task<StopDeviceOnlineRecordResult> DeviceOnlineRecordStopAsync(StopDeviceOnlineRecordInfo stopInfo, CancellationToken token)
        {
            // The lookup runs under the lock before any task starts, so an unknown Guid returns a
            // completed not-exist result at once, with zero time.
            TOnlineRecordStream stream;
            bool streamExists;
            lock (_onlineStreams)
            {
                streamExists = _onlineStreams.TryGetValue(stopInfo.GuidStream, out stream);
            }
            if (!streamExists)
            {
                var message = String.Format(PluginCoreResources.BaseDeviceOnlineRecordStream_NotExist, stopInfo.DeviceInfo, stopInfo.ChannelNumber, stopInfo.Start,
                    stopInfo.Stop);
                var taskExecuteResult = new TaskExecuteResult(TimeSpan.Zero, message);
                return new StopDeviceOnlineRecordResult(stopInfo, taskExecuteResult).InTask();
            }

            return Task<StopDeviceOnlineRecordResult>.Factory
                .StartNew(() =>
                {
                    var taskTime = new Stopwatch();
                    taskTime.Start();
                    try
                    {
                        // Any exception, wrapped by Result, becomes an error result instead of
                        // faulting the returned task.
                        return stream.StopAsync(stopInfo, token).Result;
                    }
                    catch (Exception ex)
                    {
                        _logger.Error(ex.Message);
                        _logger.Error(ex.StackTrace);
                        var taskExecuteResult = new TaskExecuteResult(taskTime.Elapsed, ex.Message);
                        return new StopDeviceOnlineRecordResult(stopInfo, taskExecuteResult);
                    }
                    finally
                    {
                        // The entry is removed whatever StopAsync returned or threw. For example,
                        // if a stop whose StopInternal throws is followed by a second stop with
                        // the same Guid, the second one gets the not-exist result.
                        lock (_onlineStreams)
                        {
                            _onlineStreams.Remove(stopInfo.GuidStream);
                        }
                        taskTime.Stop();
                    }
                }, token);
        }

        /// <summary>
        /// Реализация метода для управления скорстью онлайн потока
        /// </summary>
        /// <param name="speedInfo">Информация для управления скоростью онлайн потока</param>
        /// <param name="token">Токен отмены</param>
        public Task<SpeedDeviceOnlineRecordResult> DeviceOnlineRecordSpeedAsync(SpeedDeviceOnlineRecordInfo speedInfo, CancellationToken token)
        {
            // Same locked lookup as for stop; the stream stays registered after a speed change.
            TOnlineRecordStream stream;
            bool streamExists;
            lock (_onlineStreams)
            {
                streamExists = _onlineStreams.TryGetValue(speedInfo.GuidStream, out stream);
            }
            if (!streamExists)
            {
                var message = String.Format(PluginCoreResources.BaseDeviceOnlineRecordStream_NotExist, speedInfo.DeviceInfo, speedInfo.ChannelNumber, speedInfo.Start,
                    speedInfo.Stop);
                var taskExecuteResult = new TaskExecuteResult(TimeSpan.Zero, message);
                return new SpeedDeviceOnlineRecordResult(speedInfo, taskExecuteResult).InTask();
            }

            return Task<SpeedDeviceOnlineRecordResult>.Factory
                .StartNew(() =>
                {
                    // There is no catch here, so an exception from the stream's SpeedAsync faults
                    // the returned task with an AggregateException.
                    return stream.SpeedAsync(speedInfo, token).Result;
                }, token);
        }
    }
}
