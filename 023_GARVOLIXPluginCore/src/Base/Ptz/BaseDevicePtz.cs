/*
 * Runs PTZ camera commands on an open device session and turns each outcome into a result object,
 * never letting an exception escape the try block. SetPtzPresetAsync, SetPtzTourAsync,
 * SetPtzLineScanAsync and SetMoveOperation follow one path: time the call, reject a session whose
 * start failed, hand the work to an abstract Internal method, then wrap the elapsed time (and any
 * error message) in a TaskExecuteResult. The work runs synchronously before a Task is returned, so
 * callers that await only receive the result after the device call has finished. Speed is handled
 * differently: SetPtzSpeedAsync only stores the value in a static map that subclasses read through
 * GetSpeed.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using GARVOLIX.PluginCore.Base.SessionAutorization.Results;
using GARVOLIX.PluginCore.Info;
using GARVOLIX.PluginCore.Info.Ptz;
using GARVOLIX.PluginCore.Results;
using GARVOLIX.PluginCore.Results.Ptz;
using GARVOLIX.PluginCore.Helpers;

namespace GARVOLIX.PluginCore.Base.Ptz
{
    /// <summary>
    /// Subclasses supply only the four device-specific Internal operations; validation, timing,
    /// logging and result building live here.
    /// </summary>
    public abstract class BaseDevicePtz<TSID>: IBaseDevicePtz<TSID>
    {
        /// <summary>
        /// Static, so a single logger serves every instance of the same closed generic type.
        /// </summary>
        protected static NLog.Logger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Being static in a generic class, there is one map per TSID type argument, shared by all
        /// its instances; SetPtzSpeedAsync writes it and GetSpeed reads it.
        /// </summary>
        protected static readonly ConcurrentDictionary<PtzSpeedInfo, int> _ptzSpeeds = new ConcurrentDictionary<PtzSpeedInfo, int>();


        /// <summary>
        /// Implementations run inside the wrappers' try block, so any exception they throw becomes
        /// a failed result carrying its message rather than propagating.
        /// </summary>
        protected abstract void SetPtzPresetInternal(ISessionStartResult<TSID> sessionStartResult, PtzPresetInfo ptzInfo, CancellationToken token);
        protected abstract void SetPtzTourInternal(ISessionStartResult<TSID> sessionStartResult, PtzTourInfo ptzInfo, CancellationToken token);
        protected abstract void SetPtzLineScanInternal(ISessionStartResult<TSID> sessionStartResult, PtzLineScanInfo ptzInfo, CancellationToken token);
        protected abstract void SetMoveOperationInternal(ISessionStartResult<TSID> sessionStartResult, PtzMoveOperationInfo ptzInfo, CancellationToken token);


        public Task<PtzPresetResult> SetPtzPresetAsync(ISessionStartResult<TSID> session, PtzPresetInfo ptzInfo,
            CancellationToken token)
        {
            
            // Started before the session check so that even a rejected session reports how long
            // the attempt took.
            var stopwatch = new Stopwatch();
            stopwatch.Start();

            try
            {
                // A session whose start failed is turned into an exception here so it follows the
                // same logged, failed-result path as a device error.
                if (!session.ExecuteResult.IsSuccess)
                {
                    DeviceInfo di = session.SessionKey.DeviceInfo;
                    string message = string.Format(PluginCoreResources.BaseDeviceSettings_SesionNotExist,di);
                    throw new Exception(message);
                }
                SetPtzPresetInternal(session, ptzInfo, token);

                // Elapsed is read here, before the finally block stops the stopwatch, so the time
                // covers the check and the device call.
                TaskExecuteResult ter = new TaskExecuteResult(stopwatch.Elapsed);

                PtzPresetResult presetResult = new PtzPresetResult(ptzInfo, ter);

                return presetResult.InTask();
            }
            catch (Exception ex)
            {
                // Only the message is logged, not the stack trace; the same text goes into the
                // returned result.
                _logger.Error("SetPtzPresetAsync {0}, {1}. Message:{2}", session.SessionKey.DeviceInfo, session.SessionKey.StreamInfo,ex.Message);
                TaskExecuteResult ter = new TaskExecuteResult(stopwatch.Elapsed,ex.Message);

                PtzPresetResult presetResult = new PtzPresetResult(ptzInfo, ter);

                return presetResult.InTask();
            }
            finally
            {
                // Stopping here does not change the result, whose elapsed time was already
                // captured.
                stopwatch.Stop();
            }
        }

        public Task<PtzTourResult> SetPtzTourAsync(ISessionStartResult<TSID> session, PtzTourInfo ptzInfo, CancellationToken token)
        {
            var stopwatch = new Stopwatch();
            stopwatch.Start();

            try
            {
                if (!session.ExecuteResult.IsSuccess)
                {
                    DeviceInfo di = session.SessionKey.DeviceInfo;
                    string message = string.Format(PluginCoreResources.BaseDeviceSettings_SesionNotExist, di);
                    throw new Exception(message);
                }

                SetPtzTourInternal(session, ptzInfo, token);
                var ter = new TaskExecuteResult(stopwatch.Elapsed);
                var result = new PtzTourResult(ptzInfo, ter);
                return result.InTask();
            }
            catch (Exception ex)
            {
                _logger.Error("SetPtzTourAsync {0}, {1}. Message:{2}", session.SessionKey.DeviceInfo, session.SessionKey.StreamInfo, ex.Message);

                var ter = new TaskExecuteResult(stopwatch.Elapsed, ex.Message);
                var result = new PtzTourResult(ptzInfo, ter);
                return result.InTask();
            }
            finally
            {
                stopwatch.Stop();
            }
        }

        public Task<PtzLineScanResult> SetPtzLineScanAsync(ISessionStartResult<TSID> session, PtzLineScanInfo ptzInfo, CancellationToken token)
        {
            var stopwatch = new Stopwatch();
            stopwatch.Start();

            try
            {

                if (!session.ExecuteResult.IsSuccess)
                {
                    DeviceInfo di = session.SessionKey.DeviceInfo;
                    string message = string.Format(PluginCoreResources.BaseDeviceSettings_SesionNotExist, di);
                    throw new Exception(message);
                }

                SetPtzLineScanInternal(session, ptzInfo, token);
                var ter = new TaskExecuteResult(stopwatch.Elapsed);
                var result = new PtzLineScanResult(ptzInfo, ter);
                return result.InTask();
            }
            catch (Exception ex)
            {
                _logger.Error("SetPtzLineScanAsync {0}, {1}. Message:{2}", session.SessionKey.DeviceInfo, session.SessionKey.StreamInfo, ex.Message);
                var ter = new TaskExecuteResult(stopwatch.Elapsed, ex.Message);
                var result = new PtzLineScanResult(ptzInfo, ter);
                return result.InTask();
            }
            finally
            {
                stopwatch.Stop();
            }
        }


        
        
        /// <summary>
        /// The move runs synchronously on the caller's thread; the Task only wraps the finished
        /// result.
        /// </summary>
        public Task<PtzMoveOperationResult> SetMoveOperationAsync(ISessionStartResult<TSID> session, PtzMoveOperationInfo ptzInfo, CancellationToken token)
        {
            PtzMoveOperationResult ptzMoveOperationResult = SetMoveOperation(session, ptzInfo, token);

            return ptzMoveOperationResult.InTask();
        }

        /// <summary>
        /// Same check, time and wrap pattern as the other commands, but returns the result directly
        /// for callers that do not need a Task.
        /// </summary>
        public PtzMoveOperationResult SetMoveOperation(ISessionStartResult<TSID> session, PtzMoveOperationInfo ptzInfo, CancellationToken token)
        {
            var stopwatch = new Stopwatch();
            stopwatch.Start();

            try
            {
                if (!session.ExecuteResult.IsSuccess)
                {
                    DeviceInfo di = session.SessionKey.DeviceInfo;
                    string message = string.Format(PluginCoreResources.BaseDeviceSettings_SesionNotExist, di);
                    throw new Exception(message);
                }

                SetMoveOperationInternal(session, ptzInfo, token);
                var ter = new TaskExecuteResult(stopwatch.Elapsed);
                return new PtzMoveOperationResult(ptzInfo, ter);
            }
            catch (Exception ex)
            {
                _logger.Error("SetMoveOperation {0}, {1}. Message:{2}", session.SessionKey.DeviceInfo, session.SessionKey.StreamInfo, ex.Message);
                var ter = new TaskExecuteResult(stopwatch.Elapsed, ex.Message);
                return new PtzMoveOperationResult(ptzInfo, ter);
            }
            finally
            {
                stopwatch.Stop();
            }
        }

        public Task<PtzSpeedResult> SetPtzSpeedAsync(ISessionStartResult<TSID> session, PtzSpeedInfo ptzInfo, CancellationToken token)
        {
            var stopwatch = new Stopwatch();
            stopwatch.Start();

            try
            {
                if (!session.ExecuteResult.IsSuccess)
                {
                    DeviceInfo di = session.SessionKey.DeviceInfo;
                    string message = string.Format(PluginCoreResources.BaseDeviceSettings_SesionNotExist, di);
                    throw new Exception(message);
                }

                // No device call is made: the speed is remembered keyed by ptzInfo, and a later
                // call with an equal key replaces the old value outright, e.g. 3 then 7 leaves 7.
                _ptzSpeeds.AddOrUpdate(ptzInfo, ptzInfo.Speed, (k, v) => ptzInfo.Speed);

                var ter = new TaskExecuteResult(stopwatch.Elapsed);
                var result = new PtzSpeedResult(ptzInfo, ter);
                return result.InTask();
            }
            catch (Exception ex)
            {
                _logger.Error("SetPtzSpeedAsync {0}, {1}. Message:{2}", session.SessionKey.DeviceInfo, session.SessionKey.StreamInfo, ex.Message);
                var ter = new TaskExecuteResult(stopwatch.Elapsed,ex.Message);
                var result = new PtzSpeedResult(ptzInfo, ter);
                return result.InTask();
            }
            finally
            {
                stopwatch.Stop();
            }
        }

        /// <summary>
        /// Returns the speed stored by SetPtzSpeedAsync for this device and channel, or 1 when none
        /// is found.
        /// </summary>
        protected virtual int GetSpeed(DeviceInfo deviceInfo,int channelNumber)
        {
            // The lookup depends on PtzSpeedInfo equality: a stored entry is found only when this
            // probe, built with speed 1, compares equal to its key.
            var probe = new PtzSpeedInfo(deviceInfo, channelNumber, 1);
            
            int val;
            // On a miss the method falls back to 1, the same speed the probe was built with.
            if (_ptzSpeeds.TryGetValue(probe, out val))
            {
                return val;
            }
            else
                return 1; 
        }
    }
}
