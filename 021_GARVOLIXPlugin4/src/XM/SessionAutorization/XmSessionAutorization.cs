/*
 * Opens and closes one XM SDK login session, whose id is kept in _sessionId. StartInternal logs in
 * only when no session is open, storing the device info struct filled by Login in the settings
 * holder under the device Guid; later calls reuse the id. StopInternal logs out and always zeroes
 * the id, even on failure, so the next start logs in again. Both catch every exception and return
 * a result carrying elapsed time and a formatted error instead of throwing.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Threading;

using GARVOLIX.PluginCore;
using GARVOLIX.PluginCore.Base.Settings.Holders;
using GARVOLIX.PluginCore.Base.SessionAutorization;
using GARVOLIX.PluginCore.Base.SessionAutorization.Results;
using GARVOLIX.PluginCore.Enums;
using GARVOLIX.PluginCore.Info;
using GARVOLIX.PluginCore.Results;
using GARVOLIX.SdkWrapper.XM;

namespace GARVOLIX.Plugin4.XM.SessionAutorization
{
    internal sealed class XmSessionAutorization : BaseSessionAutorization<Int32>, IXmSessionAutorization
    {
        #region Overrides of BaseSessionAutorization<int>
        protected override ISessionStartResult<Int32> StartInternal(Int32 vendorId,  ISessionKey sessionKey, CancellationToken token)
        {
			var stopWatch = new Stopwatch();
            stopWatch.Start();
			try
		    {
		        var deviceInfo = sessionKey.DeviceInfo;
		        var autorizationInfo = sessionKey.DeviceInfo.AutorizationInfo;

		        // A non-zero id means a session is open, so the login and settings update are
		        // skipped.
		        if (_sessionId == 0)
		        {
                    var deviceInfoStruct = new H264DvrDeviceInfo();
		            var iError = 0;
		            _sessionId = XmClient.Login(new StringBuilder(deviceInfo.Ip), (UInt16) deviceInfo.Port, new StringBuilder(autorizationInfo.Login),  new StringBuilder(autorizationInfo.Password), ref deviceInfoStruct, out iError);

                    // The key combines the struct type and device Guid, giving each device its own
                    // entry that AddOrUpdate replaces on each fresh login.
                    var deviceInfoKey = new KeySettings(typeof(H264DvrDeviceInfo), deviceInfo.Guid);
		            IoCPluginCore.Instance.Get<Settings.IXmSettingsHolder>().AddOrUpdate(deviceInfoKey, deviceInfoStruct);
		        }

				var executeResult = new TaskExecuteResult(stopWatch.Elapsed);
				return new SessionStartResult<Int32>(vendorId, sessionKey, _sessionId, executeResult);
		    }
		    catch (Exception ex)
		    {
		        var error = String.Format(PluginResource.SessionAutorizationError,
		            sessionKey.DeviceInfo, ex.Message);

		        _logger.Error(error);

                var executeResult = new TaskExecuteResult(stopWatch.Elapsed, error);
                // The result still carries the current id, which stays 0 if Login threw.
                return new SessionStartResult<Int32>(vendorId, sessionKey, _sessionId, executeResult);
		    }
			finally
			{
				stopWatch.Stop();
			}
        }

        protected override ISessionStopResult<Int32> StopInternal(ISessionKey sessionKey)
        {
            var stopWatch = new Stopwatch();
            stopWatch.Start();

            // Captured before the try because the finally block zeroes the field.
            var result = _sessionId;
            try
            {
                // Stopping without an open session goes through the catch and yields an error
                // result.
                if (_sessionId == 0)
                {
                    var deviceInfo = sessionKey.DeviceInfo;
                    var innerError = String.Format(PluginResource.BaseSessionAutorization_SessionNotOpened, deviceInfo);
                    throw new Exception(innerError);
                }

                XmClient.Logout(_sessionId);

                var executeResult = new TaskExecuteResult(stopWatch.Elapsed);
                return new SessionStopResult<Int32>(result, sessionKey, executeResult);
            }
            catch (Exception ex)
            {
                var error = String.Format(PluginResource.SessionAutorizationCloseError,
                    sessionKey.DeviceInfo, ex.Message);

                _logger.Error(error);

                var executeResult = new TaskExecuteResult(stopWatch.Elapsed, error);
                return new SessionStopResult<Int32>(result, sessionKey, executeResult);
            }
            finally
            {
                stopWatch.Stop();

                // Reset in every case, so a failed logout still leaves the next StartInternal to
                // log in anew.
                _sessionId = 0;
            }
        }

        #endregion
    }
}
