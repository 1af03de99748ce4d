/*
 * Holds one live recording stream from a device, together with the flag that allows it to be
 * controlled. StartAsync checks the session, stores the observer and runs StartInternal on a pool
 * thread; only a successful start sets _isSuccess to true and stamps _startReceive. StopAsync and
 * SpeedAsync refuse with a zero-time error result until that flag is true. StopAsync clears the
 * flag and the observer after StopInternal, so frames and progress pushed through SendNewFrame and
 * ProgressReceive are dropped once the stream is stopped or the start token is cancelled. The
 * expected order is start, any speed changes, then stop.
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
    /// <summary>
    /// Реализация базового потока онлайн записи
    /// </summary>
    public abstract class BaseDeviceOnlineRecordStream<TSID> : IBaseDeviceOnlineRecordStream<TSID>
    {
        protected Guid _guidStream = Guid.NewGuid();
        /// <summary>
        /// Статус успешного подключения
        /// </summary>
        protected bool? _isSuccess;

        /// <summary>
        /// Объект логирования
        /// </summary>
        protected static Logger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Наблюдатель за событиями видеопотока
        /// </summary>
        private IOnlineRecordStreamObserver _streamObserver;
        /// <summary>
        /// Время использующиеся для расчета статистики
        /// </summary>
        protected DateTime _startReceive;

        /// <summary>
        /// Token passed to StartAsync. SendNewFrame and ProgressReceive check it, so callbacks stop
        /// as soon as the start is cancelled, even before StopAsync runs.
        /// </summary>
        protected CancellationToken _token;

        /// <summary>
        /// Called on a pool thread by StartAsync and returned as is; only a successful result
        /// enables stop and speed control.
        /// </summary>
        protected abstract StartDeviceOnlineRecordResult StartInternal(TSID sessionId, StartDeviceOnlineRecordInfo downloadedInfo, CancellationToken token);
        /// <summary>
        /// Run by StopAsync only while the stream counts as started; whatever it returns or throws,
        /// the stream is reset afterwards.
        /// </summary>
        protected abstract StopDeviceOnlineRecordResult StopInternal(StopDeviceOnlineRecordInfo stopInfo, CancellationToken token);

        /// <summary>
        /// Реализация старта видеопотока
        /// </summary>
        /// <param name="session">Сессия пользователя с устройством</param>
        /// <param name="onlineInfo">Данные для начала записи потока</param>
        /// <param name="streamObserver">Наблюдатель за потоком видеоданных</param>
        /// <param name="token">Токен отмены</param>
        public Task<StartDeviceOnlineRecordResult> StartAsync
            (ISessionStartResult<TSID> session, StartDeviceOnlineRecordInfo onlineInfo, IOnlineRecordStreamObserver streamObserver, CancellationToken token)
        {
            _token = token;
            // A failed session yields a completed error result and leaves the observer and the
            // started flag unchanged.
            if (!session.ExecuteResult.IsSuccess)
            {
                var message = String.Format(PluginCoreResources.BaseDeviceStream_SessionIsNull, session.SessionKey.DeviceInfo, session.SessionKey.StreamInfo);
                var taskExecuteResult = new TaskExecuteResult(session.ExecuteResult.TimeExecute, message);
                return new StartDeviceOnlineRecordResult(onlineInfo, taskExecuteResult).InTask();
            }
            _streamObserver = streamObserver;
            return Task<StartDeviceOnlineRecordResult>.Factory.StartNew(() =>
            {
                var taskTime = new Stopwatch();
                taskTime.Start();
                try
                {
                    var startResult = StartInternal(session.SessionId, onlineInfo, token);
                    // A failed or throwing StartInternal leaves _isSuccess as it was, which is
                    // null for a fresh instance, so stop and speed calls are then refused.
                    if (startResult.ExecuteResult.IsSuccess)
                    {
                        _isSuccess = true;
                        // Local wall-clock time of the successful start, kept as the base for
                        // receive statistics.
                        _startReceive = DateTime.Now;
                    }
                    return startResult;
                }
                catch (Exception ex)
                {
                    _logger.Error(ex.Message);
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
        /// Реализация остановки видеопотока
        /// </summary>
        /// <param name="stopInfo">Информация для остановки видеопотока</param>
        /// <param name="token">Токен отмены</param>
        public Task<StopDeviceOnlineRecordResult> StopAsync(StopDeviceOnlineRecordInfo stopInfo, CancellationToken token)
        {
            // Null (never started or already stopped) and false are both treated as no stream. The
            // message is formatted from the request's device, channel and time range.
            if (!_isSuccess.HasValue || !_isSuccess.Value)
            {
                var message = String.Format(PluginCoreResources.BaseDeviceOnlineRecordStream_NotExist, stopInfo.DeviceInfo, stopInfo.ChannelNumber, stopInfo.Start,
                    stopInfo.Stop);
                var taskExecuteResult = new TaskExecuteResult(TimeSpan.Zero, message);
                return new StopDeviceOnlineRecordResult(stopInfo, taskExecuteResult).InTask();
            }

            return Task<StopDeviceOnlineRecordResult>.Factory.StartNew(() =>
            {
                try
                {
                    // An exception from StopInternal is not caught here; it faults the returned
                    // task.
                    return StopInternal(stopInfo, token);
                }
                finally
                {
                    // Runs even when StopInternal throws, so a second StopAsync is refused and the
                    // subclass can no longer reach the observer.
                    _isSuccess = null;
                    _streamObserver = null;
                }
            }, token);
        }

        /// <summary>
        /// Реализация метода для управления скоростью видеопотока
        /// </summary>
        /// <param name="speedInfo">Информация для управления скоростью онлайн потока</param>
        /// <param name="token">Токен отмены</param>
        public Task<SpeedDeviceOnlineRecordResult> SpeedAsync(SpeedDeviceOnlineRecordInfo speedInfo, CancellationToken token)
        {
            // Same started check as StopAsync; a speed change does not alter the flag.
            if (!_isSuccess.HasValue || !_isSuccess.Value)
            {
                var message = String.Format(PluginCoreResources.BaseDeviceOnlineRecordStream_NotExist, speedInfo.DeviceInfo, speedInfo.ChannelNumber, speedInfo.Start,
                    speedInfo.Stop);
                var taskExecuteResult = new TaskExecuteResult(TimeSpan.Zero, message);
                return new SpeedDeviceOnlineRecordResult(speedInfo, taskExecuteResult).InTask();
            }

            return Task.Factory.StartNew(() =>
            {
                return SetSpeedInternal(speedInfo, token);
            }, token);
        }

        protected abstract SpeedDeviceOnlineRecordResult SetSpeedInternal(SpeedDeviceOnlineRecordInfo speedInfo, CancellationToken token);

        /// <summary>
        /// Обработка нового кадра с камера
        /// </summary>
        /// <param name="buffer">Буфер камеры</param>
        protected void SendNewFrame(Byte[] buffer)
        {
            // Frames that arrive after cancellation are discarded instead of being forwarded.
            if (_token.IsCancellationRequested)
            {
                return;
            }

            // The observer is null before a successful StartAsync sets it and again after
            // StopAsync clears it.
            if (_streamObserver != null)
            {
                _streamObserver.ReceiveNewFrame(buffer);
            }
        }

        /// <summary>
        /// Обработка сведений об объеме полученных данных
        /// </summary>
        protected void ProgressReceive(UInt32 progress)
        {
            if (_token.IsCancellationRequested)
            {
                return;
            }

            if (_streamObserver != null)
            {
                _streamObserver.ProgressReceive(progress);
            }
        }
    }
}
