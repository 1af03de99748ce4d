/*
 * Runs PTZ commands (preset, tour, line scan, move and speed) against a device inside an
 * authorization session that is opened for each call. Every public method builds a
 * StartSessionInfo from the request's DeviceInfo and starts a session through the authorization
 * component. It then hands the session task to a matching private method. That method formats a
 * log line and passes ReadTemplateResult two callbacks: one runs PtzTemplate, the other builds an
 * error result. PtzTemplate asks the settings component whether PTZ is enabled on the channel,
 * runs the command or builds an error result, and always closes the session in its finally block.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using GARVOLIX.PluginCore.Base.SessionAutorization;
using GARVOLIX.PluginCore.Base.SessionAutorization.Results;
using GARVOLIX.PluginCore.Helpers;
using GARVOLIX.PluginCore.Info;
using GARVOLIX.PluginCore.Info.Ptz;
using GARVOLIX.PluginCore.Base.SessionAutorization.Info;
using GARVOLIX.PluginCore.Results;
using GARVOLIX.PluginCore.Results.Ptz;
using GARVOLIX.PluginCore.Base.Ptz;
using GARVOLIX.PluginCore.Base.Settings;

namespace GARVOLIX.PluginCore.Base.VendorPartImp
{
    /// <summary>
    /// Базовый класс имплементации PTZ устройства
    /// </summary>
    public abstract class BaseVendorPtzImp<TA, TDS, TPTZ, TSID> : BaseVendorPartImp, IBaseVendorPtzImp
        where TA : class, IBaseDeviceAutorization<TSID>
        where TDS : class, IBaseDeviceSettings<TSID>
        where TPTZ : class, IBaseDevicePtz<TSID>
    {
        #region Поля

        /// <summary>
        /// Компонент авторизациии устройства
        /// </summary>
        protected readonly TA _deviceAutorization;
        /// <summary>
        /// Компонент настроек устройства
        /// </summary>
        protected readonly TDS _deviceSettings;
        /// <summary>
        /// Компонент PTZ устройства
        /// </summary>
        protected readonly TPTZ _devicePtz;

        #endregion

        #region Конструктор

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="deviceAutorization">Компонент авторизациии устройства</param>
        /// <param name="deviceSettings">Компонент настроек устройства</param>
        /// <param name="devicePtz">Компонент PTZ устройства</param>
        protected BaseVendorPtzImp(TA deviceAutorization, TDS deviceSettings, TPTZ devicePtz)
        {
            // The three components are stored in readonly fields, so they are fixed for the
            // lifetime of the instance. The constructor accepts null without a check; a null
            // component would only surface later, at the first call that uses it.
            _deviceAutorization = deviceAutorization;
            _deviceSettings = deviceSettings;
            _devicePtz = devicePtz;
        }

        #endregion

        #region Публичные методы

        /// <summary>
        /// Установить PTZ Preset асинхронно
        /// </summary>
        /// <param name="ptzInfo">Информация Preset</param>
        /// <param name="token">Токен отмена</param>
        /// <returns>Результат установки Preset</returns>
        public Task<PtzPresetResult> SetPtzPresetAsync(PtzPresetInfo ptzInfo, CancellationToken token)
        {
            // A session is opened for each request, and PtzTemplate closes it again, so no session
            // outlives a single call.
            var startInfo = new StartSessionInfo(ptzInfo.DeviceInfo);
            // ContinueWith runs whether the start task succeeded, faulted or was cancelled. If the
            // token is cancelled before the continuation is scheduled, the returned task ends
            // cancelled and SetPtzPresetInternal never runs.
            return _deviceAutorization.StartAsync(startInfo, token).ContinueWith(task => SetPtzPresetInternal(task, ptzInfo, token), token);
        }

        /// <summary>
        /// Установить PTZ Tour асинхронно
        /// </summary>
        /// <param name="ptzInfo">Информация Tour</param>
        /// <param name="token">Токен отмена</param>
        /// <returns>Результат установки Tour</returns>
        public Task<PtzTourResult> SetPtzTourAsync(PtzTourInfo ptzInfo, CancellationToken token)
        {
            var startInfo = new StartSessionInfo(ptzInfo.DeviceInfo);
            // Same pattern as the preset call: the continuation gets the raw start task, and
            // SetPtzTourInternal reads its Result.
            return _deviceAutorization.StartAsync(startInfo, token).ContinueWith(task => SetPtzTourInternal(task, ptzInfo, token), token);
        }

        /// <summary>
        /// Установить PTZ LineScan асинхронно
        /// </summary>
        /// <param name="ptzInfo">Информация LineScan</param>
        /// <param name="token">Токен отмена</param>
        /// <returns>Результат установки LineScan</returns>
        public Task<PtzLineScanResult> SetPtzLineScanAsync(PtzLineScanInfo ptzInfo, CancellationToken token)
        {
            var startInfo = new StartSessionInfo(ptzInfo.DeviceInfo);
            // Same pattern as the preset call, with SetPtzLineScanInternal as the continuation.
            return _deviceAutorization.StartAsync(startInfo, token).ContinueWith(task => SetPtzLineScanInternal(task, ptzInfo, token), token);
        }

        /// <summary>
        /// Установить оперцию движения асинхронно
        /// </summary>
        /// <param name="ptzInfo">Информация операции</param>
        /// <param name="token">Токен отмена</param>
        /// <returns>Результат операции</returns>
        public Task<PtzMoveOperationResult> SetMoveOperationAsync(PtzMoveOperationInfo ptzInfo, CancellationToken token)
        {
            var startInfo = new StartSessionInfo(ptzInfo.DeviceInfo);
            // This is the asynchronous form of SetMoveOperation below. Both reach the same
            // SetMoveOperationInternal, so logging and error handling match.
            return _deviceAutorization.StartAsync(startInfo, token).ContinueWith(task => SetMoveOperationInternal(task, ptzInfo, token), token);
        }

        /// <summary>
        /// Установить оперцию движения
        /// </summary>
        /// <param name="ptzInfo">Информация операции</param>
        /// <param name="token">Токен отмена</param>
        /// <returns>Результат операции</returns>
        public PtzMoveOperationResult SetMoveOperation(PtzMoveOperationInfo ptzInfo, CancellationToken token)
        {
            var startInfo = new StartSessionInfo(ptzInfo.DeviceInfo);
            // Start is the blocking counterpart of StartAsync. Its result is turned into the task
            // type that SetMoveOperationInternal expects, so the async and sync paths share one
            // implementation.
            var sessionTask = _deviceAutorization.Start(startInfo, token).InTask();
            // Runs on the caller's thread and blocks until the device command and the session-stop
            // call have been issued.
            return SetMoveOperationInternal(sessionTask, ptzInfo, token);
        }

        /// <summary>
        /// Установить PTZ Speed асинхронно
        /// </summary>
        /// <param name="ptzInfo">Информация Speed</param>
        /// <param name="token">Токен отмена</param>
        /// <returns>Результат установки Speed</returns>
        public Task<PtzSpeedResult> SetPtzSpeedAsync(PtzSpeedInfo ptzInfo, CancellationToken token)
        {
            var startInfo = new StartSessionInfo(ptzInfo.DeviceInfo);
            // Same pattern as the preset call, with SetPtzSpeedInternal as the continuation.
            return _deviceAutorization.StartAsync(startInfo, token).ContinueWith(task => SetPtzSpeedInternal(task, ptzInfo, token), token);
        }

        #endregion

        #region Частные методы

        /// <summary>
        /// Установить PTZ Preset
        /// </summary>
        /// <param name="sessionTask">Сессия</param>
        /// <param name="ptzInfo">Информация Preset</param>
        /// <param name="token">Токен отмена</param>
        /// <returns>Результат установки Preset</returns>
        private PtzPresetResult SetPtzPresetInternal(Task<ISessionStartResult<TSID>> sessionTask, 
            PtzPresetInfo ptzInfo, CancellationToken token)
        {
            // Reading Result here happens before ReadTemplateResult sees the task. A faulted or
            // cancelled session start therefore throws an AggregateException out of this method,
            // and the task returned by SetPtzPresetAsync faults instead of carrying a
            // PtzPresetResult.
            var task = sessionTask.Result;
            // The device used in the log line comes from the session key, not from ptzInfo. The
            // two are expected to describe the same device because the session was started from
            // ptzInfo.DeviceInfo.
            var deviceInfo = task.SessionKey.DeviceInfo;
            var logInfo = String.Format(PluginCoreResources.BaseVendorPtzImp_SetPtzPresetInternal, deviceInfo);
            // ReadTemplateResult receives the log text, the session task, a success callback and
            // an error callback. The success callback is called with the session start result. The
            // command itself is issued by blocking on SetPtzPresetAsync(...).Result inside
            // PtzTemplate, so any exception it throws is caught there and becomes an error result.
            var result = ReadTemplateResult(logInfo, sessionTask,
                                            sessTask => PtzTemplate(sessTask,
                                                                    () => _devicePtz.SetPtzPresetAsync(sessTask, ptzInfo,
                                                                                                       token).Result,
                                                                    executeResult =>
                                                                    new PtzPresetResult(ptzInfo, executeResult),
                                                                    sessTask.SessionKey.DeviceInfo, ptzInfo.ChannelNumber, token),
                                            (sessTask, errorResult) => new PtzPresetResult(ptzInfo, errorResult), token);
            return result;
        }

        /// <summary>
        /// Установить PTZ Tour
        /// </summary>
        /// <param name="sessionTask">Сессия</param>
        /// <param name="ptzInfo">Информация Tour</param>
        /// <param name="token">Токен отмена</param>
        /// <returns>Результат установки Tour</returns>
        private PtzTourResult SetPtzTourInternal(Task<ISessionStartResult<TSID>> sessionTask, 
            PtzTourInfo ptzInfo, CancellationToken token)
        {
            var task = sessionTask.Result;
            var deviceInfo = task.SessionKey.DeviceInfo;
            // The tour log line includes only the device, not the tour parameters.
            var logInfo = String.Format(PluginCoreResources.BaseVendorPtzImp_SetPtzTour, deviceInfo);
            // Same structure as the preset path. Only the device call and the result type differ,
            // so a change to the template affects all five commands alike.
            var result = ReadTemplateResult(logInfo, sessionTask,
                                            sessTask => PtzTemplate(sessTask,
                                                                    () => _devicePtz.SetPtzTourAsync(sessTask, ptzInfo, 
                                                                                                     token).Result,
                                                                    executeResult => new PtzTourResult(ptzInfo, executeResult),
                                                                    sessTask.SessionKey.DeviceInfo, ptzInfo.ChannelNumber, token),
                                            (sessTask, errorResult) => new PtzTourResult(ptzInfo, errorResult), token);
            return result;
        }

        /// <summary>
        /// Установить PTZ LineScan
        /// </summary>
        /// <param name="sessionTask">Сессия</param>
        /// <param name="ptzInfo">Информация LineScan</param>
        /// <param name="token">Токен отмена</param>
        /// <returns>Результат установки LineScan</returns>
        private PtzLineScanResult SetPtzLineScanInternal(Task<ISessionStartResult<TSID>> sessionTask,
            PtzLineScanInfo ptzInfo, CancellationToken token)
        {
            var task = sessionTask.Result;
            var deviceInfo = task.SessionKey.DeviceInfo;
            var logInfo = String.Format(PluginCoreResources.BaseVendorPtzImp_SetPtzLineScan, deviceInfo);
            // Same structure as the preset path, calling SetPtzLineScanAsync on the PTZ component
            // and blocking on its Result.
            var result = ReadTemplateResult(logInfo, sessionTask,
                                            sessTask => PtzTemplate(sessTask,
                                                                    () => _devicePtz.SetPtzLineScanAsync(sessTask, ptzInfo, 
                                                                                                         token).Result,
                                                                    executeResult => new PtzLineScanResult(ptzInfo, executeResult),
                                                                    sessTask.SessionKey.DeviceInfo, ptzInfo.ChannelNumber, token),
                                            (sessTask, errorResult) => new PtzLineScanResult(ptzInfo, errorResult), token);
            return result;
        }

        /// <summary>
        /// Установить операцию движения
        /// </summary>
        /// <param name="sessionTask">Сессия</param>
        /// <param name="ptzInfo">Информация операции</param>
        /// <param name="token">Токен отмена</param>
        /// <returns>Результат операции</returns>
        private PtzMoveOperationResult SetMoveOperationInternal(Task<ISessionStartResult<TSID>> sessionTask,
            PtzMoveOperationInfo ptzInfo, CancellationToken token)
        {
            var task = sessionTask.Result;
            var deviceInfo = task.SessionKey.DeviceInfo;
            // Unlike the other paths, the move log line also records ptzInfo.Command, so the log
            // shows which movement was requested.
            var logInfo = String.Format(PluginCoreResources.BaseVendorPtzImp_SetMoveOperation, deviceInfo, ptzInfo.Command);
            var result = ReadTemplateResult(logInfo, sessionTask,
                                            sessTask => PtzTemplate(sessTask,
                                                                    () => _devicePtz.SetMoveOperation(sessTask, ptzInfo, 
                                                                                                      token),
                                                                    executeResult => new PtzMoveOperationResult(ptzInfo, executeResult),
                                                                    sessTask.SessionKey.DeviceInfo, ptzInfo.ChannelNumber, token),
                                            (sessTask, errorResult) => new PtzMoveOperationResult(ptzInfo, errorResult), token);
            return result;
        }

        /// <summary>
        /// Установить PTZ Speed
        /// </summary>
        /// <param name="sessionTask">Сессия</param>
        /// <param name="ptzInfo">Информация Speed</param>
        /// <param name="token">Токен отмена</param>
        /// <returns>Результат установки Speed</returns>
        private PtzSpeedResult SetPtzSpeedInternal(Task<ISessionStartResult<TSID>> sessionTask,
            PtzSpeedInfo ptzInfo, CancellationToken token)
        {
            var task = sessionTask.Result;
            var deviceInfo = task.SessionKey.DeviceInfo;
            // The speed log line records the requested ptzInfo.Speed alongside the device.
            var logInfo = String.Format(PluginCoreResources.BaseVendorPtzImp_SetPtzSpeed, deviceInfo, ptzInfo.Speed);
            var result = ReadTemplateResult(logInfo, sessionTask,
                                            sessTask => PtzTemplate(sessTask,
                                                                    () => _devicePtz.SetPtzSpeedAsync(sessTask, ptzInfo, 
                                                                                                      token).Result,
                                                                    executeResult => new PtzSpeedResult(ptzInfo, executeResult),
                                                                    sessTask.SessionKey.DeviceInfo, ptzInfo.ChannelNumber, token),
                                            (sessTask, errorResult) => new PtzSpeedResult(ptzInfo, errorResult), token);
            return result;
        }

        /// <summary>
        /// Шаблон Ptz
        /// </summary>
        /// <typeparam name="T">Тип результата</typeparam>
        /// <param name="sessionTaskResult">Результат открытия сессии</param>
        /// <param name="executeFunc">Внутренний метод</param>
        /// <param name="resultFunc">Метод в случае провала</param>
        /// <param name="deviceInfo">Информация об устройстве</param>
        /// <param name="channelNumber">Номер канала</param>
        /// <param name="token">Токен отмены задачи</param>
        private T PtzTemplate<T>(ISessionStartResult<TSID> sessionTaskResult, Func<T> executeFunc, 
            Func<TaskExecuteResult, T> resultFunc, DeviceInfo deviceInfo, int channelNumber, CancellationToken token)
        {
            // The stopwatch measures time from entering the template. Its Elapsed value is stamped
            // into every error result, whether the failure is PTZ being disabled or an exception.
            var sw = new Stopwatch();
            sw.Start();
            T result;
            try
            {
                var infoInfo = new PtzInformationInfo(deviceInfo, channelNumber);
                // The capability check uses the same session as the command, and it runs before
                // the command on every call. This adds one round trip to the settings component
                // per request.
                var ptzResult = _deviceSettings.GetPtzInformationAsync(sessionTaskResult, infoInfo, token).Result;
                // A failed capability query is turned into an exception so that it reaches the
                // same catch block as command failures. There its Error text becomes the result
                // message.
                if (!ptzResult.ExecuteResult.IsSuccess)
                {
                    throw new Exception(ptzResult.ExecuteResult.Error);
                }
                // When the device reports PTZ as disabled, the command is skipped entirely. The
                // caller receives a result built by resultFunc with a fixed message saying PTZ is
                // unavailable.
                if (!ptzResult.PtzResult.IsEnable)
                {
                    var unknowExc = new TaskExecuteResult(sw.Elapsed, "Ptz не доступно");
                    result = resultFunc(unknowExc);
                }
                else
                {
                    // executeFunc blocks until the device command completes. On success, its
                    // result is returned as is, without the elapsed time being added.
                    result = executeFunc();
                }
            }
            catch (Exception exc)
            {
                // Any exception from the capability query or the command ends here. Only
                // exc.Message is kept, so the stack trace and any inner exceptions are not
                // included in the result.
                var unknowExc = new TaskExecuteResult(sw.Elapsed, exc.Message);
                result = resultFunc(unknowExc);
            }
            finally
            {
                // The session is closed in finally, so it happens after success, after the
                // disabled-PTZ branch and after an exception alike. The stop is requested before
                // the result reaches the caller.
                StopSession(deviceInfo, token);
                // The stopwatch is stopped only after the session stop has been requested. The
                // elapsed values already captured in results do not include that call.
                sw.Stop();
            }
            return result;
        }

        /// <summary>
        /// Завершить сессию
        /// </summary>
        /// <param name="deviceInfo">Информация об устройстве</param>
        /// <param name="token">Токен отмены задачи</param>
        private void StopSession(DeviceInfo deviceInfo, CancellationToken token)
        {
            // The stop request is keyed only by DeviceInfo, matching the StartSessionInfo built
            // from the same device info in the public methods.
            var stopInfo = new StopSessionInfo(deviceInfo);
            // The authorization component is resolved from IoCPluginCore here instead of reusing
            // the _deviceAutorization field.
            var deviceAutorization = IoCPluginCore.Instance.Get<TA>();
            // The task returned by StopAsync is not awaited or observed. PtzTemplate returns
            // without waiting for the session to close, and any failure in the stop call is not
            // seen by this class.
            deviceAutorization.StopAsync(stopInfo, token);
        }

        #endregion

        #region Реализация IDisposable

        /// <summary>
        /// No cleanup is done here. The three components are not disposed by this class.
        /// </summary>
        public override void Dispose()
        {
        }

        #endregion
    }
}
