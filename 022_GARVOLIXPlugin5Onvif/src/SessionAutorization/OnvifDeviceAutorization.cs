/*
 * Gives ONVIF devices a session layer that never contacts the device. Start, get, stop and dispose
 * calls build their results locally from the device and stream info and report a zero execution
 * time. The async methods call the synchronous ones and wrap their results with InTask, and every
 * dispose call reports success. The class keeps no state, so calls in any order or repeated calls
 * produce the same kind of result.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using GARVOLIX.Plugin5.Onvif.Interfaces;
using GARVOLIX.PluginCore.Base.SessionAutorization;
using GARVOLIX.PluginCore.Base.SessionAutorization.Info;
using GARVOLIX.PluginCore.Base.SessionAutorization.Results;
using GARVOLIX.PluginCore.Helpers;
using GARVOLIX.PluginCore.Info;
using GARVOLIX.PluginCore.Info.Connect;
using GARVOLIX.PluginCore.Results;
using GARVOLIX.PluginCore.Enums;

namespace GARVOLIX.Plugin5.Onvif.SessionAutorization
{
    internal sealed class OnvifDeviceAutorization : IOnvifDeviceAutorization
    {
        public int VendorId
        {
            get { return (int)Vendor.Onvif; }
        }

        public Task<ISessionStartResult<string>> StartAsync(StartSessionInfo startInfo, CancellationToken token)
        {
            return Start(startInfo, token).InTask();
        }

        public ISessionStartResult<string> Start(StartSessionInfo startInfo, CancellationToken token)
        {
            // The session key pairs the device and stream info. The session id is the text
            // DeviceInfo.ToString returns, so that text alone decides the id a device gets.
            ISessionStartResult<string> result = new SessionStartResult<string>(VendorId,
                new SessionKey(startInfo.DeviceInfo, startInfo.StreamInfo), startInfo.DeviceInfo.ToString(), new TaskExecuteResult(TimeSpan.Zero));

            return result;
        }

        public Task<ISessionStopResult<string>> StopAsync(StopSessionInfo stopInfo, CancellationToken token)
        {
            return Stop(stopInfo, token).InTask();
        }

        public ISessionStopResult<string> Stop(StopSessionInfo stopInfo, CancellationToken token)
        {
            // Nothing is closed anywhere; the result only carries a key rebuilt from the stop
            // request's device and stream info.
            ISessionStopResult<string> result = new SessionStopResult<string>(string.Empty,
                new SessionKey(stopInfo.DeviceInfo, stopInfo.StreamInfo), new TaskExecuteResult(TimeSpan.Zero));

            return result;
        }

        public Task<ISessionStartResult<string>> GetSessionAsync(SessionInfo sessionInfo, CancellationToken token, bool isStopSession = false)
        {
            return GetSession(sessionInfo, token, isStopSession).InTask();
        }

        public ISessionStartResult<string> GetSession(SessionInfo sessionInfo, CancellationToken token, bool isStopSession = false)
        {
            // Unlike Start, this builds the result without the DeviceInfo text as its session id.
            // The isStopSession flag does not alter what is returned.
            ISessionStartResult<string> result = new SessionStartResult<string>(VendorId,
                new SessionKey(sessionInfo.DeviceInfo, sessionInfo.StreamInfo), new TaskExecuteResult(TimeSpan.Zero));

            return result;
        }

        public Task<bool> DisposeSessionAsync(DisposeDeviceInfo disposeInfo, CancellationToken token)
        {
            // Reports success without doing any work, the same as the other two dispose methods.
            return true.InTask();
        }

        public Task<bool> DisposeSessionAsync(DeviceInfo deviceInfo, StreamInfo streamInfo, CancellationToken token)
        {
            return true.InTask();
        }

        public bool DisposeSession(DeviceInfo deviceInfo, StreamInfo streamInfo, CancellationToken token)
        {
            return true;
        }

        public void AutoCloseSessionId(string sesionId)
        {
        }

        #region Implementation of IDisposable

        public void ClearResources(TimeSpan topLimit)
        {
        }

        public void Dispose()
        {
        }

        #endregion
    }
}
