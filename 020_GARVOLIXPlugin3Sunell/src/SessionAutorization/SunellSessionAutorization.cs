/*
 * Opens and closes the SDK session for one Sunell device, keeping its id in _sessionId, where 0
 * means no session is open. Start reuses an open id or else initialises and opens a new one. Stop
 * closes and releases the session, then resets the id to 0 even on failure. Both return failure
 * results with the error text instead of throwing.
 */
using System;
using System.Diagnostics;
using System.Threading;
using GARVOLIX.PluginCore.Base.SessionAutorization;
using GARVOLIX.PluginCore.Base.SessionAutorization.Results;
using GARVOLIX.PluginCore.Info;
using GARVOLIX.PluginCore.Results;
using GARVOLIX.SdkWrapper.Sunell;
using DeviceInfo = GARVOLIX.PluginCore.Info.DeviceInfo;

namespace GARVOLIX.Plugin3.Sunell.SessionAutorization {
  internal sealed class SunellSessionAutorization : BaseSessionAutorization<int>, ISunellSessionAutorization {
    #region Overrides of BaseSessionAutorization<int>

    protected override ISessionStartResult<int> StartInternal(int vendorId, ISessionKey sessionKey, CancellationToken token) {
      Stopwatch stopwatch = new Stopwatch();
      stopwatch.Start();

      try {
        DeviceInfo deviceInfo = sessionKey.DeviceInfo;
        AutorizationInfo autorizationInfo = sessionKey.DeviceInfo.AutorizationInfo;

        // A non-zero id means a session is already open, so a second start returns the same id
        // without contacting the device again.
        if (_sessionId == 0) {
          var sessionId = SunellClient.RemoteNvdInit(deviceInfo.Ip, deviceInfo.Port, autorizationInfo.Login, autorizationInfo.Password);
          try {
            SunellClient.RemoteSystemOpen(sessionId);
          } catch {
            SunellClient.RemoteNvdUnInit(sessionId);
            throw;
          }
          _sessionId = sessionId;
        }

        var taskExecuteResult = new TaskExecuteResult(stopwatch.Elapsed);
        return new SessionStartResult<int>(vendorId, sessionKey, _sessionId, taskExecuteResult);
      } catch (Exception ex) {
        var error = string.Format(PluginResource.SessionAutorizationError, sessionKey.DeviceInfo, ex.Message);
        _logger.Error(error);
        var taskExecuteResult = new TaskExecuteResult(stopwatch.Elapsed, error);
        return new SessionStartResult<int>(vendorId, sessionKey, 0, taskExecuteResult);
      } finally {
        stopwatch.Stop();
      }
    }

    protected override ISessionStopResult<int> StopInternal(ISessionKey sessionKey) {
      Stopwatch stopwatch = new Stopwatch();
      stopwatch.Start();

      // The id is copied first because the finally block zeroes _sessionId, and the result must
      // still report which session was closed.
      var sessionId = _sessionId;
      try {
        if (_sessionId == 0) {
          var deviceInfo = sessionKey.DeviceInfo;
          var error = string.Format(PluginResource.BaseSessionAutorization_SessionNotOpened, deviceInfo);
          throw new Exception(error);
        }

        SunellClient.RemoteSystemClose(_sessionId);
        SunellClient.RemoteNvdUnInit(_sessionId);
        var taskExecuteResult = new TaskExecuteResult(stopwatch.Elapsed);
        return new SessionStopResult<int>(sessionId, sessionKey, taskExecuteResult);
      } catch (Exception ex) {
        var error = string.Format(PluginResource.SessionAutorizationCloseError, sessionKey.DeviceInfo, ex.Message);
        _logger.Error(error);
        var taskExecuteResult = new TaskExecuteResult(stopwatch.Elapsed, error);
        return new SessionStopResult<int>(sessionId, sessionKey, taskExecuteResult);
      } finally {
        stopwatch.Stop();
        // This reset also runs when closing fails, so the next start always initialises a new
        // session.
        _sessionId = 0;
      }
    }

    #endregion
  }
}
