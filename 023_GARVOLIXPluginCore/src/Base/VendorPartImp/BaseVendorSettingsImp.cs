/*
 * Serves device information, PTZ data, RTSP links and encoding settings for a vendor plugin by
 * combining an authorization part, a settings part and an alarm part passed to the constructor.
 * Information, PTZ and RTSP requests first ask the settings part without a session. Only when that
 * call yields null does the class open a session through the authorization part, run the
 * session-based call, and then request that session's stop. Reading and writing settings always go
 * through a session. Each session path blocks on task results inside continuations, and hands the
 * inherited ReadTemplateResult a success read and a factory for an error result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ninject;
using GARVOLIX.PluginCore.Base.Alarm;
using GARVOLIX.PluginCore.Base.SessionAutorization;
using GARVOLIX.PluginCore.Base.SessionAutorization.Info;
using GARVOLIX.PluginCore.Base.SessionAutorization.Results;
using GARVOLIX.PluginCore.Base.Settings;
using GARVOLIX.PluginCore.Helpers;
using GARVOLIX.PluginCore.Info;
using GARVOLIX.PluginCore.Info.Connect;
using GARVOLIX.PluginCore.Info.Ptz;
using GARVOLIX.PluginCore.Info.Settings;
using GARVOLIX.PluginCore.Results;
using GARVOLIX.PluginCore.Results.DeviceInformation;
using GARVOLIX.PluginCore.Results.Ptz;
using GARVOLIX.PluginCore.Results.Settings;

namespace GARVOLIX.PluginCore.Base.VendorPartImp
{
    /// <summary>
    /// Базовая реализация вендорного сеттинга
    /// </summary>
    /// <typeparam name="TA"></typeparam>
    /// <typeparam name="TDS"></typeparam>
    /// <typeparam name="TSID"></typeparam>
    /// <typeparam name="TSA"></typeparam>
    public abstract class BaseVendorSettingsImp<TA, TDS, TSA, TSID> : BaseVendorPartImp, IBaseVendorSettingsImp<TSID> 
        where TA : class, IBaseDeviceAutorization<TSID>
        where TDS : class, IBaseDeviceSettings<TSID>
        where TSA:class, IBaseDeviceAlarm<TSID>
    {
        /// <summary>
        /// Opens the sessions used by every session-based path. Stop requests go through an
        /// instance resolved from the container instead (see StopSession).
        /// </summary>
        protected readonly TA _deviceAutorization;
        protected readonly TDS _deviceSettings;
        protected readonly TSA _deviceAlarm;
        #region Constructors
        protected BaseVendorSettingsImp(TA deviceAutorization, TDS deviceSettings, TSA deviceAlarm)
        {
            _deviceAutorization = deviceAutorization;
            _deviceSettings = deviceSettings;
            _deviceAlarm = deviceAlarm;
        }

        #endregion
        #region IDeviceGetInformation
        public Task<DeviceInformationResult> GetDeviceInformationAsync(DeviceInformationInfo informationInfo, CancellationToken token)
        {  
            // The continuation receives the token, so a cancellation before the first read
            // finishes cancels the returned task without running the fallback. If the first read
            // faults, task.Result rethrows inside the continuation, and the returned task faults
            // too.
            return _deviceSettings.GetDeviceInformationAsync(informationInfo,token)
                .ContinueWith(task => ReadDeviceInformationInternal(task, informationInfo, token), token);
        }
        #endregion

        #region IDevicePtz

        public Task<PtzInformationResult> GetPtzInformation(PtzInformationInfo ptzInfo, CancellationToken token)
        {
            return _deviceSettings.GetPtzInformationAsync(ptzInfo, token)
                .ContinueWith(task => ReadPtzInformationInternal(task, ptzInfo, token), token);
        }
        #endregion
        #region IDeviceRtspLink

        public Task<RtspInformationResult> GetStreamRtspLinkAsync(RtspInformationInfo rtspInformationInfo, CancellationToken token)
        {
            return _deviceSettings.GetStreamRtspLinkAsync(rtspInformationInfo, token)
                .ContinueWith(task => GetStreamRtspLinkInternal(task, rtspInformationInfo, token), token);
                
        }


        /// <summary>
        /// Fallback for RTSP links, shaped like the PTZ and device-information fallbacks: any
        /// non-null link from the sessionless call is returned as is.
        /// </summary>
        RtspInformationResult GetStreamRtspLinkInternal(Task<RtspInformationResult> task, RtspInformationInfo rtspInformationInfo, CancellationToken token)
        {
            var taskLinks = task.Result;
            if (taskLinks != null) return taskLinks;
            var info = new StartSessionInfo(rtspInformationInfo.DeviceInfo, null);
            // The first lambda performs the session-based read; the second builds an
            // RtspInformationResult with no links, carrying the error result it is given.
            var taskResult = _deviceAutorization.StartAsync(info, token)
                .ContinueWith(sessionTask =>
                              ReadTemplateResult(
                                  string.Format(PluginCoreResources.BaseVendorSettingsImp_GetPtzInformation, rtspInformationInfo.DeviceInfo, rtspInformationInfo.ChannelNumber), sessionTask,
                                  sessTask => ReadInSession(() => _deviceSettings.GetStreamRtspLinkAsync(sessTask, rtspInformationInfo, token).Result, rtspInformationInfo.DeviceInfo, token),
                                  (sessTask, errorResult) => new RtspInformationResult(rtspInformationInfo, null, errorResult), token), token);
            // Blocks the continuation's pool thread until the session start, the read and the
            // result selection have all finished.
            return taskResult.Result;
        }

        #endregion
        #region IDeviceController

        public Task<SettingsInformationResult> GetSettingsIformationAsync(SettingsInformationInfo settingsInfo, CancellationToken token)
        {
            // ReadSettingsInformationAsync runs synchronously despite its name and blocks until
            // the session work is done. Its finished result is then passed to InTask to produce
            // the returned task.
            return ReadSettingsInformationAsync(settingsInfo, token).InTask();
        }

        public Task<SetSettingsInformationResult> SetSettingsIformationAsync(SetSettingsInformationInfo setSettingsInfo, CancellationToken token)
        {
            return SetSettingsInformationAsyncInternal(setSettingsInfo, token).InTask();
        }

        public Task<bool> DisposeDeviceAsync(DisposeDeviceInfo disposeInfo, CancellationToken token)
        {
            // Forwarded directly to the settings part, with no session opened or stopped here.
            return _deviceSettings.DisposeDeviceAsync(disposeInfo, token);
        }
        /// <summary>
        /// Forwarded to the settings part unchanged.
        /// </summary>
        public void AutoCloseSessionId(TSID sesionId)
        {
                _deviceSettings.AutoCloseSessionId(sesionId);
        }
        #endregion

        #region Internal method

        #region DeviceInformation

        private DeviceInformationResult ReadDeviceInformationInternal(
           Task<DeviceInformationResult> taskInformation, DeviceInformationInfo informationInfo, CancellationToken token)
        {
            var informationTaskResult = taskInformation.Result;
            // A null result from the sessionless call is the only case that opens a session; any
            // other value, including one describing a failure, is returned as is.
            if (informationTaskResult != null) return informationTaskResult;
            var info = new StartSessionInfo(informationInfo.DeviceInfo, null);

            var taskResult = _deviceAutorization.StartAsync(info, token)
                .ContinueWith(sessionTask =>
                              ReadTemplateResult(
                                  string.Format(PluginCoreResources.BaseVendorSettingsImp_GetDeviceInformationAsync, informationInfo.DeviceInfo), sessionTask,
                                   sessTask => ReadInSession(() => _deviceSettings.GetDeviceInformationAsync(sessTask, token).Result, informationInfo.DeviceInfo, token),
                                  (sessTask, errorResult) => new DeviceInformationResult(informationInfo, null, errorResult), token), token);

            return taskResult.Result;
        }
        #endregion
        #region Ptz
        private PtzInformationResult ReadPtzInformationInternal(
            Task<PtzInformationResult> taskPtz, PtzInformationInfo ptzInfo, CancellationToken token)
        {
            var ptzTaskResult = taskPtz.Result;
            // Same rule as for device information: only null triggers the session fallback.
            if (ptzTaskResult != null) return ptzTaskResult;
            var info = new StartSessionInfo(ptzInfo.DeviceInfo, null);

            var taskResult = _deviceAutorization.StartAsync(info, token)
                .ContinueWith(sessionTask =>
                              ReadTemplateResult(
                                  string.Format(PluginCoreResources.BaseVendorSettingsImp_GetPtzInformation, ptzInfo.DeviceInfo, ptzInfo.ChannelNumber), sessionTask,
                                    sessTask => ReadInSession(() => _deviceSettings.GetPtzInformationAsync(sessTask, ptzInfo, token).Result, ptzInfo.DeviceInfo, token),
                                  (sessTask, errorResult) => new PtzInformationResult(ptzInfo, null, errorResult), token), token);
            return taskResult.Result;
        }

        #endregion
        #region EncodingChannels
        /// <summary>
        /// Unlike the information paths, there is no sessionless attempt here: a session is always
        /// started.
        /// </summary>
        private SettingsInformationResult ReadSettingsInformationAsync(
             SettingsInformationInfo settingsInfo, CancellationToken token)
        {
            var info = new StartSessionInfo(settingsInfo.DeviceInfo, null);

            // The error result carries an empty settings dictionary rather than null.
            var taskResult = _deviceAutorization.StartAsync(info, token)
                .ContinueWith(sessionTask =>
                              ReadTemplateResult(
                                  string.Format(PluginCoreResources.BaseVendorSettingsImp_GetEncodingInformation, settingsInfo.DeviceInfo, settingsInfo.ChannelNumber), sessionTask,
                                  sessTask => ReadInSession(() => _deviceSettings.GetSettingsInformationAsync(sessTask, settingsInfo, token).Result, settingsInfo.DeviceInfo, token),
                                  (sessTask, errorResult) => new SettingsInformationResult(settingsInfo, new SettingsInitializationResult(new Dictionary<string, string>()), errorResult), token), token);
            return taskResult.Result;
        }
        /// <summary>
        /// Writes settings inside a session that is always started, then blocks until the outcome
        /// is known.
        /// </summary>
        private SetSettingsInformationResult SetSettingsInformationAsyncInternal(
           SetSettingsInformationInfo setSettingsInfo, CancellationToken token)
        {
            var info = new StartSessionInfo(setSettingsInfo.DeviceInfo, null);

            // On failure, one SetSettingsResult is produced for each requested channel, each with
            // the device Guid, false, 0 and the authorization error text. For example,
            // ChannelsNumbers {1, 2} gives two failed entries, for channels 1 and 2.
            var taskResult = _deviceAutorization.StartAsync(info, token)
                .ContinueWith(sessionTask =>
                              ReadTemplateResult(
                                  string.Format(PluginCoreResources.BaseVendorSettingsImp_SetEncodingInformation, setSettingsInfo.DeviceInfo), sessionTask,
                                   sessTask => ReadInSession(() => _deviceSettings.SetSettingsInformationAsync(sessTask, setSettingsInfo, token).Result, setSettingsInfo.DeviceInfo, token),
                                  (sessTask, errorResult) =>
                                  new SetSettingsInformationResult(setSettingsInfo,
                                                                   new SetSettingsInitializationResult(setSettingsInfo.ChannelsNumbers.Select(channelNumber => new SetSettingsResult(setSettingsInfo.DeviceInfo.Guid, channelNumber, false, 0, PluginCoreResources.Autorization_Error)).ToList()),
                                                                   errorResult),
                                   token),
                                   token);
            return taskResult.Result;
        }

        #endregion

        /// <summary>
        /// Runs the read on the session just opened and then asks for that session to be closed,
        /// whether the read succeeded or threw.
        /// </summary>
        private TResult ReadInSession<TResult>(Func<TResult> read, DeviceInfo deviceInfo, CancellationToken token)
        {
            // The finally block requests the stop even when the read throws. The exception still
            // propagates to ReadTemplateResult's caller chain after the stop request is made.
            try
            {
                return read();
            }
            finally
            {
                // Runs after the read's value has already been computed, so the session is used
                // only for that single read.
                StopSession(deviceInfo, token);
            }
        }

        private void StopSession(DeviceInfo deviceInfo, CancellationToken token)
        {
            var info = new StopSessionInfo(deviceInfo, null);
            // Resolves a fresh TA from the plugin container rather than using _deviceAutorization.
            // Whether that is the same object depends on the container's binding.
            var deviceAutorization = IoCPluginCore.Instance.Get<TA>();
            // The returned task is not awaited, so ReadInSession returns its value without waiting
            // for the stop to complete.
            deviceAutorization.StopAsync(info, token);
        }
        #endregion


        #region IDisposable
        /// <summary>
        /// Реализация IDisposable
        /// </summary>
        public override void Dispose()
        {
        }

        #endregion
    }
}
