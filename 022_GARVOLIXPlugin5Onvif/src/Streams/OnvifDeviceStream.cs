using System;
using System.Threading;
using System.Threading.Tasks;

using GARVOLIX.Plugin5.Onvif.Interfaces;
using GARVOLIX.PluginCore;
using GARVOLIX.PluginCore.Base.SessionAutorization.Results;
using GARVOLIX.PluginCore.Base.Streams.Results;
using GARVOLIX.PluginCore.Helpers;
using GARVOLIX.PluginCore.Info;
using GARVOLIX.PluginCore.Info.Connect;
using GARVOLIX.PluginCore.Info.Streams.Observers;
using GARVOLIX.PluginCore.Results;
using GARVOLIX.PluginCore.Results.Streams;

namespace GARVOLIX.Plugin5.Onvif.Streams
{
    /// <summary>
    /// An ONVIF device hands out its video as RTSP links (see OnvifDeviceSettings and MediaService),
    /// which the server opens itself. The plug-in therefore opens no stream of its own: a start is
    /// refused with a failed result, and stop, dispose and reconnect find nothing to act on.
    /// </summary>
    internal sealed class OnvifDeviceStream : IOnvifDeviceStream
    {
        public Task<IStreamStartResult<string>> StartAsync(ISessionStartResult<string> session, IStreamObserver streamObserver, CancellationToken token)
        {
            return Start(session, streamObserver, token).InTask();
        }

        public IStreamStartResult<string> Start(ISessionStartResult<string> session, IStreamObserver streamObserver, CancellationToken token)
        {
            var deviceInfo = session.SessionKey.DeviceInfo;
            var streamInfo = session.SessionKey.StreamInfo;
            var message = string.Format(PluginResource.StreamOverRtspOnly, deviceInfo, streamInfo);
            return new StreamStartResult<string>(session.SessionId, streamInfo, new TaskExecuteResult(TimeSpan.Zero, message));
        }

        public Task<IStreamStopResult<string>> StopAsync(ISessionStartResult<string> session, IStreamObserver streamObserver, CancellationToken token)
        {
            return Stop(session, streamObserver, token).InTask();
        }

        /// <summary>
        /// No stream was opened, so the stop counts as done.
        /// </summary>
        public IStreamStopResult<string> Stop(ISessionStartResult<string> session, IStreamObserver streamObserver, CancellationToken token)
        {
            return new StreamStopResult<string>(session.SessionId, session.SessionKey.StreamInfo, new TaskExecuteResult(TimeSpan.Zero));
        }

        public Task<ICurrentStreamInfoResult> GetCurrentStreamInformationAsync(ISessionStartResult<string> session, CancellationToken token)
        {
            return GetCurrentStreamInformation(session, token).InTask();
        }

        public ICurrentStreamInfoResult GetCurrentStreamInformation(ISessionStartResult<string> session, CancellationToken token)
        {
            var message = string.Format(PluginCoreResources.BaseDeviceStream_CurrentStreamInformation_StreamIsNull,
                session.SessionKey.DeviceInfo, session.SessionKey.StreamInfo);
            return new CurrentStreamInfoResult(new TaskExecuteResult(TimeSpan.Zero, message));
        }

        /// <summary>
        /// Nothing to reconnect counts as success.
        /// </summary>
        public bool ReconnectStream(ISessionStartResult<string> session, CancellationToken token)
        {
            return true;
        }

        public Task<bool> DisposeStreamAsync(DisposeDeviceInfo disposeInfo, CancellationToken token)
        {
            return true.InTask();
        }

        public Task<DisposeStreamResult> DisposeStreamAsync(DeviceInfo deviceInfo, StreamInfo streamInfo, CancellationToken token)
        {
            return DisposeStream(deviceInfo, streamInfo, token).InTask();
        }

        public DisposeStreamResult DisposeStream(DeviceInfo deviceInfo, StreamInfo streamInfo, CancellationToken token)
        {
            return new DisposeStreamResult(deviceInfo, streamInfo, new TaskExecuteResult(TimeSpan.Zero));
        }

        public void AutoCloseSessionId(string sesionId)
        {
            // No stream is held for any session.
        }

        public void ClearResources(TimeSpan topLimit)
        {
            // No parked streams to stop.
        }

        public void Dispose()
        {
            // Nothing is held.
        }
    }
}
