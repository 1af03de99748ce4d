/*
 * Opens and closes one SDK login per instance, using the inherited _sessionId, where 0 means no
 * session. Start logs in only when no session exists, and it stores the device info returned by
 * the SDK in the Dahua settings holder under the device's Guid. Start and stop both report elapsed
 * time and errors through result objects instead of throwing. Stop always resets the id.
 */
using System;
using System.Diagnostics;
using System.Threading;
using GARVOLIX.Plugin1.Dahua.Interfaces;
using GARVOLIX.Plugin1.Dahua.Settings;
using GARVOLIX.PluginCore;
using GARVOLIX.PluginCore.Base.Settings.Holders;
using GARVOLIX.PluginCore.Base.SessionAutorization;
using GARVOLIX.PluginCore.Base.SessionAutorization.Results;
using GARVOLIX.PluginCore.Enums;
using GARVOLIX.PluginCore.Results;
using GARVOLIX.SdkWrapper.Dahua;

namespace GARVOLIX.Plugin1.Dahua.SessionAutorization
{
    internal sealed class DahuaSessionAutorization : BaseSessionAutorization<int>,IDahuaSessionAutorization
    {
        protected override ISessionStartResult<int> StartInternal(int vendorId, ISessionKey sessionKey, CancellationToken token)
        {
            Stopwatch stopWatch = new Stopwatch();
            stopWatch.Start();
            try
            {
                var deviceInfo = sessionKey.DeviceInfo;
                var loginInfo = sessionKey.DeviceInfo.AutorizationInfo;

                // A nonzero id is reused without logging in again. Repeated starts return the same
                // session until StopInternal clears it.
                if (_sessionId == 0)
                {
                    _sessionId = DhClient.Login(deviceInfo.Ip,
                        (ushort)deviceInfo.Port,
                        loginInfo.Login,
                        loginInfo.Password,
                        out var netDeviceInfo);

                    // The key combines the NetDeviceInfo type with the device Guid, so each login
                    // overwrites that device's earlier entry.
                    var keySetting = new KeySettings(typeof(NetDeviceInfo), deviceInfo.Guid, null, null);
                    var settingsHolder = IoCPluginCore.Instance.Get<IDahuaSettingsHolder>();
                        settingsHolder.AddOrUpdate(keySetting, netDeviceInfo);
                }

                var resultInfo = new TaskExecuteResult(stopWatch.Elapsed);
                return new SessionStartResult<int>(vendorId, sessionKey, _sessionId, resultInfo);
            }
            catch (Exception e)
            {
                var errorMessage = string.Format(PluginResource.SessionAutorizationError, sessionKey.DeviceInfo,e.Message);
                _logger.Error(errorMessage);
                
                var resultInfo = new TaskExecuteResult(stopWatch.Elapsed, errorMessage);
                // On failure the result carries session id 0 and the formatted error. The elapsed
                // time is taken here, before the finally block stops the stopwatch.
                return new SessionStartResult<int>(vendorId, sessionKey, 0, resultInfo);
            }
            finally
            {
                stopWatch.Stop();
            }
        }

        protected override ISessionStopResult<int> StopInternal(ISessionKey sessionKey)
        {
            var stopWatch = new Stopwatch();
            stopWatch.Start();
            // The id is copied first because the finally block sets _sessionId to 0 before the
            // caller reads the result.
            var sessionId = _sessionId;
            try
            {
                // Stopping without an open session throws on purpose. This sends it through the
                // catch block so it comes back as an error result.
                if (_sessionId == 0)
                {
                    var deviceInfo = sessionKey.DeviceInfo;
                    var message = string.Format(PluginResource.BaseSessionAutorization_SessionNotOpened, deviceInfo);
                    throw new Exception(message);
                }
                DhClient.Logout(_sessionId);

                var resultInfo = new TaskExecuteResult(stopWatch.Elapsed);
                return new SessionStopResult<int>(sessionId, sessionKey, resultInfo);
            }
            catch (Exception e)
            {
                var errorMessage = string.Format(PluginResource.SessionAutorizationCloseError, sessionKey.DeviceInfo, e.Message);
                _logger.Error(errorMessage);

                var resultInfo = new TaskExecuteResult(stopWatch.Elapsed, errorMessage);
                return new SessionStopResult<int>(sessionId, sessionKey, resultInfo);
            }
            finally
            {
                stopWatch.Stop();
                // The id is cleared even when logout fails, so the next start always logs in
                // again.
                _sessionId = 0;
            }
        }
    }
}
