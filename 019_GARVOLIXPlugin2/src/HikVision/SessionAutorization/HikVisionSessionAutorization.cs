/*
 * Opens and closes one HikVision SDK login per instance and keeps the SDK user id in the inherited
 * _sessionId field. StartInternal logs in only when no session is held, stores the device details
 * returned by the login in the settings holder, and reports the elapsed time. StopInternal logs
 * out and always clears the field. Errors in either method are logged and returned inside the
 * result rather than thrown, so callers must check the result's error message.
 */
using System;
using System.Diagnostics;
using System.Threading;

using GARVOLIX.Plugin2.HikVision.Settings;
using GARVOLIX.PluginCore;
using GARVOLIX.PluginCore.Base;
using GARVOLIX.PluginCore.Base.Settings.Holders;
using GARVOLIX.PluginCore.Base.SessionAutorization;
using GARVOLIX.PluginCore.Base.SessionAutorization.Results;
using GARVOLIX.PluginCore.Enums;
using GARVOLIX.PluginCore.Results;

using GARVOLIX.SdkWrapper.Hik;

namespace GARVOLIX.Plugin2.HikVision.SessionAutorization
{
    internal sealed class HikVisionSessionAutorization : BaseSessionAutorization<HikSessionId>, IHikVisionSessionAutorization
    {
        #region Constructors and destructor

        public HikVisionSessionAutorization()
        {
            _sessionId = null;
        }

        #endregion

        #region IBaseSessionAutorization Members

        protected override ISessionStartResult<HikSessionId> StartInternal(int vendorId, ISessionKey sessionKey, CancellationToken token)
        {
            var timer = new Stopwatch();
            timer.Start();

            try
            {
                var deviceInfo = sessionKey.DeviceInfo;
                var auth = sessionKey.DeviceInfo.AutorizationInfo;

                // An existing session is reused, so repeated starts return the same id without
                // contacting the device again.
                if (_sessionId == null)
                {
                    // create session
                    var deviceInfoV30 = new DeviceInfoV30();
                    var lUserId = HikClient.Login(deviceInfo.Ip, deviceInfo.Port, auth.Login, auth.Password, deviceInfoV30);

                    // A negative user id from Login means the login failed. _sessionId then stays
                    // null, and the result carries no error message.
                    if (lUserId >= 0)
                    {
                        _sessionId = new HikSessionId(lUserId);
                    }
                    else
                    {
                        _sessionId = null;
                    }

                    // The DeviceInfoV30 filled in by Login is stored under its type and the device
                    // Guid, even when the login failed.
                    var keySettings = new KeySettings(typeof(DeviceInfoV30), deviceInfo.Guid);
                    IoCPluginCore.Instance
                        .Get<IHikVisionSettingsHolder>()
                        .AddOrUpdate(keySettings, deviceInfoV30);
                }

                // Elapsed is read before the finally block stops the timer, so it covers the login
                // and the settings update.
                var result = new TaskExecuteResult(timer.Elapsed);
                return new SessionStartResult<HikSessionId>(vendorId, sessionKey, _sessionId, result);
            }
            catch (Exception ex)
            {
                string errorMessage = String.Format(PluginResource.SessionAutorizationError, sessionKey.DeviceInfo, ex.Message);
                _logger.Error(errorMessage);

                var result = new TaskExecuteResult(timer.Elapsed, errorMessage);
                return new SessionStartResult<HikSessionId>(vendorId, sessionKey, _sessionId, result);
            }
            finally
            {
                timer.Stop();
            }
        }

        protected override ISessionStopResult<HikSessionId> StopInternal(ISessionKey sessionKey)
        {
            var timer = new Stopwatch();
            timer.Start();

            // Captured before the finally block clears the field, so the returned result still
            // names the session being closed.
            var closingSessionId = _sessionId;

            try
            {
                if (_sessionId == null)
                {
                    var deviceInfo = sessionKey.DeviceInfo;
                    var errorMessage = String.Format(PluginResource.BaseSessionAutorization_SessionNotOpened, deviceInfo);
                    // Stopping without an open session becomes an error result in the catch below
                    // rather than an exception for the caller.
                    throw new Exception(errorMessage);
                }

                // close session
                HikClient.Logout((int)_sessionId);

                var result = new TaskExecuteResult(timer.Elapsed);
                return new SessionStopResult<HikSessionId>(closingSessionId, sessionKey, result);
            }
            catch (Exception ex)
            {
                string errorMessage = String.Format(PluginResource.SessionAutorizationCloseError, sessionKey.DeviceInfo, ex.Message);
                _logger.Error(errorMessage);

                var result = new TaskExecuteResult(timer.Elapsed, errorMessage);
                return new SessionStopResult<HikSessionId>(closingSessionId, sessionKey, result);
            }
            finally
            {
                timer.Stop();
                // Cleared even when Logout throws, so the next StartInternal always attempts a
                // fresh login.
                _sessionId = null;
            }
        }

        #endregion
    }
}
