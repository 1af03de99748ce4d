/*
 * Serves the plugin's device-information, PTZ, RTSP-link and settings requests for ONVIF devices.
 * It calls three service objects created with each instance and wraps every answer in a result
 * that carries the elapsed time. Each operation starts a stopwatch and asks the device. When a
 * device call throws, the operation formats PluginResource.SessionSettingError with the device and
 * the exception message, logs it through the inherited logger and returns a result without a
 * payload. Settings reads and writes share two helpers: ReadSettings turns a call that returns a
 * string dictionary into a result, and WriteSettings runs a write action and then reports one
 * outcome per channel.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;

using GARVOLIX.Plugin5.MediaManagment;
using GARVOLIX.Plugin5.Onvif.Core;
using GARVOLIX.Plugin5.Onvif.Interfaces;
using GARVOLIX.PluginCore;
using GARVOLIX.PluginCore.Base.Settings;
using GARVOLIX.PluginCore.Base.SessionAutorization.Results;
using GARVOLIX.PluginCore.Base.VendorPartImp;
using GARVOLIX.PluginCore.Enums;
using GARVOLIX.PluginCore.Info.Ptz;
using GARVOLIX.PluginCore.Info.Settings;
using GARVOLIX.PluginCore.Results;
using GARVOLIX.PluginCore.Results.DeviceInformation;
using GARVOLIX.PluginCore.Results.Ptz;
using GARVOLIX.PluginCore.Results.Settings;

namespace GARVOLIX.Plugin5.Onvif.Settings
{
    /// <summary>
    /// Settings of ONVIF devices, read and written through the device, media and PTZ services.
    /// Every result carries the elapsed time; a failure is logged and returned in the result.
    /// </summary>
    internal sealed class OnvifDeviceSettings : BaseDeviceSettings<IOnvifSettingsHolder, string>, IOnvifDeviceSettings
    {
        /// <summary>
        /// The three services are created with each settings instance and shared by all its
        /// methods; every call hands them the device and its authorization info explicitly.
        /// </summary>
        private readonly DeviceService _deviceService = new DeviceService();
        private readonly MediaService _mediaService = new MediaService();
        private readonly PtzService _ptzService = new PtzService();

        public OnvifDeviceSettings(IOnvifSettingsHolder settingsHolder)
            : base(settingsHolder)
        {
        }

        /// <summary>
        /// Reports the Onvif entry of the Vendor enumeration to the base class as an int.
        /// </summary>
        protected override int VendorId
        {
            get { return (int)Vendor.Onvif; }
        }

        #region Device information

        /// <summary>
        /// Model, firmware and serial come from the device service, the ports from its network
        /// protocols (HTTP defaults to the port the device was reached on, RTSP to 554), and the
        /// channels and their main/sub RTSP links from the media profiles.
        /// </summary>
        protected override DeviceInformationResult GetDeviceInformationInternal(ISessionStartResult<string> session, CancellationToken token)
        {
            // The stopwatch starts before anything is read so the reported time covers all device
            // calls; each result reads Elapsed when it is built, so the Stop in finally does not
            // change a returned value.
            var stopwatch = new Stopwatch();
            stopwatch.Start();
            // The device and its DeviceInformationInfo are taken before the try because the catch
            // block needs both to build the failure result.
            var deviceInfo = session.SessionKey.DeviceInfo;
            var deviceInformationInfo = new DeviceInformationInfo(deviceInfo);
            try
            {
                var autorizationInfo = deviceInfo.AutorizationInfo;

                string model, firmware, serial, hardwareId;
                _deviceService.GetDeviceInformation(deviceInfo, autorizationInfo, out model, out firmware, out serial, out hardwareId);

                // Whatever GetNetworkProtocols leaves unchanged keeps these starting values
                // through the ref parameters, e.g. a device reached on port 8080 keeps 8080 as its
                // HTTP port.
                var httpPort = deviceInfo.Port;
                var rtspPort = DefaultRtspPort;
                _deviceService.GetNetworkProtocols(deviceInfo, autorizationInfo, ref httpPort, ref rtspPort);

                var mac = _deviceService.GetMacAddress(deviceInfo, autorizationInfo);

                Profile[] profiles;
                // The profiles read while counting channels come back through the out parameter
                // and are handed on to GetRtspLinks below.
                var channelCount = _mediaService.GetCountChannels(deviceInfo, autorizationInfo, out profiles);

                // Cancellation is checked only here, after the device, protocol, MAC and profile
                // calls have run; a cancelled request gets the base class's cancel result instead
                // of a partial one, and the token is also passed to GetRtspLinks.
                if (token.IsCancellationRequested)
                {
                    return GetDeviceInformationCancelOperationMessage(deviceInfo, stopwatch.Elapsed);
                }

                // Main and sub streams are announced together as flags combined with |.
                var streamTypes = GetStreamList(StreamTypes.Main | StreamTypes.Sub);
                var rtspLinks = _mediaService.GetRtspLinks(profiles, channelCount, deviceInfo, autorizationInfo, token);
                // Every ONVIF device is reported as an IP camera; the same value is passed again
                // below as an int.
                var deviceType = DeviceTypes.IpCamera;

                // Arguments are positional: after the two zeros come the channel count, the type,
                // the serial, the stream flags, the links, the type as an int, the MAC, the model,
                // both ports and the firmware.
                var deviceInitializationResult = new DeviceInitializationResult(
                    0,
                    0,
                    channelCount,
                    deviceType,
                    serial,
                    streamTypes,
                    rtspLinks,
                    (int)deviceType,
                    mac,
                    model,
                    httpPort,
                    rtspPort,
                    firmware);
                return new DeviceInformationResult(deviceInformationInfo, deviceInitializationResult, new TaskExecuteResult(stopwatch.Elapsed));
            }
            catch (Exception e)
            {
                // The failure result carries null instead of an initialization result, plus the
                // time spent up to the exception.
                var failedMessage = string.Format(PluginResource.SessionSettingError, deviceInfo, e.Message);
                _logger.Error(failedMessage);
                return new DeviceInformationResult(deviceInformationInfo, null, new TaskExecuteResult(stopwatch.Elapsed, failedMessage));
            }
            finally
            {
                stopwatch.Stop();
            }
        }

        /// <summary>
        /// PTZ is enabled when the channel's main profile carries a PTZ configuration. Presets and
        /// tours are addressed by zero-based index, as OnvifDevicePtz uses them (a device without
        /// any reports a maximum below the minimum: none), and the speed scale ends at
        /// PtzService.MaxSpeed.
        /// </summary>
        public override PtzInformationResult GetPtzInformationInternal(ISessionStartResult<string> session, PtzInformationInfo ptzInfo, CancellationToken token)
        {
            var stopwatch = new Stopwatch();
            stopwatch.Start();
            try
            {
                var deviceInfo = ptzInfo.DeviceInfo;
                var autorizationInfo = deviceInfo.AutorizationInfo;
                // Passing true asks for the main stream profile, the same flag
                // GetStreamRtspLinkInternal sets for StreamTypes.Main; a channel without such a
                // profile yields null and is treated as PTZ-disabled rather than as a failure.
                var profile = _mediaService.GetStreamProfile(deviceInfo, autorizationInfo, ptzInfo.ChannelNumber, true);

                PtzInitializationResult ptzInitializationResult;
                if (profile != null && _ptzService.GetIsEnabled(deviceInfo, autorizationInfo, profile))
                {
                    // Presets and tours are only requested when PTZ is enabled, so a camera
                    // without PTZ never receives these calls.
                    var presets = _ptzService.GetPresets(deviceInfo, autorizationInfo, profile);
                    var tours = _ptzService.GetPresetTours(deviceInfo, autorizationInfo, profile);
                    // Ranges come from the counts: 5 presets and 2 tours give presets 0..4 and
                    // tours 0..1, while 0 presets gives 0..-1.
                    ptzInitializationResult = new PtzInitializationResult(true, 1, PtzService.MaxSpeed,
                        0, presets.Length - 1, 0, tours.Length - 1, 1);
                }
                else
                {
                    // A disabled PTZ reports every range as zero; only the last argument stays 1,
                    // as in the enabled case.
                    ptzInitializationResult = new PtzInitializationResult(false, 0, 0, 0, 0, 0, 0, 1);
                }
                return new PtzInformationResult(ptzInfo, ptzInitializationResult, new TaskExecuteResult(stopwatch.Elapsed));
            }
            catch (Exception e)
            {
                var failedMessage = string.Format(PluginResource.SessionSettingError, ptzInfo.DeviceInfo, e.Message);
                _logger.Error(failedMessage);
                return new PtzInformationResult(ptzInfo, null, new TaskExecuteResult(stopwatch.Elapsed, failedMessage));
            }
            finally
            {
                stopwatch.Stop();
            }
        }

        /// <summary>
        /// The link is the device's own stream URI for the channel's main or sub profile, with the
        /// credentials put in; every stream type other than Main asks for the sub profile.
        /// </summary>
        public override RtspInformationResult GetStreamRtspLinkInternal(ISessionStartResult<string> session, RtspInformationInfo rtspInformationInfo, CancellationToken token)
        {
            var stopwatch = new Stopwatch();
            stopwatch.Start();
            try
            {
                var deviceInfo = rtspInformationInfo.DeviceInfo;
                // Sub, or any other stream flag, maps to false, e.g. a request for Sub on channel
                // 2 fetches the URI of channel 2's sub profile.
                var isMainStream = rtspInformationInfo.StreamType == StreamTypes.Main;
                var rtspLink = _mediaService.GetRtspLink(deviceInfo, deviceInfo.AutorizationInfo, rtspInformationInfo.ChannelNumber, isMainStream);
                return new RtspInformationResult(rtspInformationInfo, rtspLink, new TaskExecuteResult(stopwatch.Elapsed));
            }
            catch (Exception e)
            {
                var failedMessage = string.Format(PluginResource.SessionSettingError, rtspInformationInfo.DeviceInfo, e.Message);
                _logger.Error(failedMessage);
                // On failure the result carries a null link.
                return new RtspInformationResult(rtspInformationInfo, null, new TaskExecuteResult(stopwatch.Elapsed, failedMessage));
            }
            finally
            {
                stopwatch.Stop();
            }
        }

        #endregion

        #region Settings

        protected override SettingsInformationResult GetEncodingInformationInternal(ISessionStartResult<string> session, SettingsInformationInfo settingsInfo, CancellationToken token)
        {
            // The lambda runs inside ReadSettings, so any exception from GetStreamSettings is
            // caught and logged there.
            return ReadSettings(settingsInfo, () =>
                _mediaService.GetStreamSettings(settingsInfo.DeviceInfo, settingsInfo.DeviceInfo.AutorizationInfo, settingsInfo.ChannelNumber));
        }

        /// <summary>
        /// The encoder settings are written channel by channel; a failure stops at that channel and
        /// every requested channel is reported as failed.
        /// </summary>
        protected override SetSettingsInformationResult SetEncodingInformationInternal(ISessionStartResult<string> session, SetSettingsInformationInfo setSettingsInfo, CancellationToken token)
        {
            // The full requested list goes to WriteSettings so that each channel gets a result.
            // With channels 1, 2 and 3 and a failure on 2, channel 1 has already been written to
            // the device, yet all three are reported failed.
            return WriteSettings(setSettingsInfo, setSettingsInfo.ChannelsNumbers, () =>
            {
                foreach (var channelNumber in setSettingsInfo.ChannelsNumbers)
                {
                    // The token goes to each per-channel call; the loop itself does not check it
                    // between channels.
                    _mediaService.SendVideoSettingsOnDevice(setSettingsInfo.DeviceInfo, setSettingsInfo.DeviceInfo.AutorizationInfo,
                        channelNumber, setSettingsInfo.SettingsCollection, token);
                }
            });
        }

        /// <summary>
        /// The device's accounts are read as the list of their logins.
        /// </summary>
        protected override SettingsInformationResult GetAccountInformationInternal(ISessionStartResult<string> session, SettingsInformationInfo settingsInfo, CancellationToken token)
        {
            return ReadSettings(settingsInfo, () => _deviceService.GetUsers(settingsInfo.DeviceInfo, settingsInfo.DeviceInfo.AutorizationInfo));
        }

        protected override SetSettingsInformationResult CreateUserInternal(ISessionStartResult<string> session, SetSettingsInformationInfo setSettingsInfo, CancellationToken token)
        {
            // Account changes are not tied to a channel, so the single placeholder channel 0
            // carries the outcome.
            return WriteSettings(setSettingsInfo, new[] { 0 }, () =>
                _deviceService.CreateOrUpdateUsers(setSettingsInfo.DeviceInfo, setSettingsInfo.DeviceInfo.AutorizationInfo, setSettingsInfo.SettingsCollection, token));
        }

        protected override SetSettingsInformationResult UpdateUserPasswordInternal(ISessionStartResult<string> session, SetSettingsInformationInfo setSettingsInfo, CancellationToken token)
        {
            // Uses the same device call as CreateUserInternal; what is created or changed depends
            // only on SettingsCollection.
            return WriteSettings(setSettingsInfo, new[] { 0 }, () =>
                _deviceService.CreateOrUpdateUsers(setSettingsInfo.DeviceInfo, setSettingsInfo.DeviceInfo.AutorizationInfo, setSettingsInfo.SettingsCollection, token));
        }

        protected override SettingsInformationResult GetTimeInformationInternal(ISessionStartResult<string> session, SettingsInformationInfo settingsInfo, CancellationToken token)
        {
            return ReadSettings(settingsInfo, () => _deviceService.GetTime(settingsInfo.DeviceInfo, settingsInfo.DeviceInfo.AutorizationInfo));
        }

        /// <summary>
        /// The entered time is moved on by the time spent between editing and applying before it is
        /// sent.
        /// </summary>
        protected override SetSettingsInformationResult SetTimeInternal(ISessionStartResult<string> session, SetSettingsInformationInfo setSettingsInfo, CancellationToken token)
        {
            return WriteSettings(setSettingsInfo, new[] { 0 }, () =>
            {
                // The adjustment must come first because the device call below sends the same
                // SettingsCollection; running inside the write action also puts any exception it
                // throws through WriteSettings' failure path.
                UpdateTime(setSettingsInfo);
                _deviceService.UpdateTime(setSettingsInfo.DeviceInfo, setSettingsInfo.DeviceInfo.AutorizationInfo, setSettingsInfo.SettingsCollection, token);
            });
        }

        protected override SetSettingsInformationResult SetNtpInternal(ISessionStartResult<string> session, SetSettingsInformationInfo setSettingsInfo, CancellationToken token)
        {
            // NTP settings go through the same device call as SetTimeInternal, but the entered
            // time is not moved on first.
            return WriteSettings(setSettingsInfo, new[] { 0 }, () =>
                _deviceService.UpdateTime(setSettingsInfo.DeviceInfo, setSettingsInfo.DeviceInfo.AutorizationInfo, setSettingsInfo.SettingsCollection, token));
        }

        /// <summary>
        /// ONVIF offers no maintenance (scheduled reboot) settings.
        /// </summary>
        protected override SettingsInformationResult GetMaintenanceInternal(ISessionStartResult<string> session, SettingsInformationInfo settingsInfo, CancellationToken token)
        {
            return NotSupportedSettings(settingsInfo);
        }

        protected override SetSettingsInformationResult SetMaintenanceInternal(ISessionStartResult<string> session, SetSettingsInformationInfo setSettingsInfo, CancellationToken token)
        {
            // Answered without a device call: channel 0 is reported failed with the not-supported
            // text, and the elapsed time is zero.
            var results = new List<SetSettingsResult> { new SetSettingsResult(setSettingsInfo.DeviceInfo.Guid, 0, false, 0, PluginCoreResources.NotSupportedFunction) };
            return new SetSettingsInformationResult(setSettingsInfo, new SetSettingsInitializationResult(results),
                new TaskExecuteResult(TimeSpan.Zero, PluginCoreResources.NotSupportedFunction));
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Runs the read delegate inside the timed try. On any exception it logs and returns an
        /// empty dictionary rather than null, so the caller always gets a settings collection, with
        /// the failure text in TaskExecuteResult.
        /// </summary>
        private SettingsInformationResult ReadSettings(SettingsInformationInfo settingsInfo, Func<Dictionary<string, string>> read)
        {
            var stopwatch = new Stopwatch();
            stopwatch.Start();
            try
            {
                var settings = read();
                return new SettingsInformationResult(settingsInfo, new SettingsInitializationResult(settings), new TaskExecuteResult(stopwatch.Elapsed));
            }
            catch (Exception e)
            {
                var failedMessage = string.Format(PluginResource.SessionSettingError, settingsInfo.DeviceInfo, e.Message);
                _logger.Error(failedMessage);
                return new SettingsInformationResult(settingsInfo, new SettingsInitializationResult(new Dictionary<string, string>()),
                    new TaskExecuteResult(stopwatch.Elapsed, failedMessage));
            }
            finally
            {
                stopwatch.Stop();
            }
        }

        /// <summary>
        /// Runs the write action once, then builds one result per channel number, so the outcome is
        /// all-or-nothing across the list; channelNumbers is only enumerated after write has
        /// returned or thrown.
        /// </summary>
        private SetSettingsInformationResult WriteSettings(SetSettingsInformationInfo setSettingsInfo, IEnumerable<int> channelNumbers, Action write)
        {
            var stopwatch = new Stopwatch();
            stopwatch.Start();
            var deviceGuid = setSettingsInfo.DeviceInfo.Guid;
            try
            {
                write();
                // ToList enumerates the channels here, e.g. channels 4 and 7 give two success
                // entries under this device's Guid.
                var results = channelNumbers.Select(channelNumber => new SetSettingsResult(deviceGuid, channelNumber, true)).ToList();
                return new SetSettingsInformationResult(setSettingsInfo, new SetSettingsInitializationResult(results), new TaskExecuteResult(stopwatch.Elapsed));
            }
            catch (Exception e)
            {
                var failedMessage = string.Format(PluginResource.SessionSettingError, setSettingsInfo.DeviceInfo, e.Message);
                _logger.Error(failedMessage);
                // Every channel gets the same text from ExceptionMessage(e), while the log and the
                // TaskExecuteResult get the formatted SessionSettingError message.
                var results = channelNumbers.Select(channelNumber => new SetSettingsResult(deviceGuid, channelNumber, false, 0, ExceptionMessage(e))).ToList();
                return new SetSettingsInformationResult(setSettingsInfo, new SetSettingsInitializationResult(results),
                    new TaskExecuteResult(stopwatch.Elapsed, failedMessage));
            }
            finally
            {
                stopwatch.Stop();
            }
        }

        /// <summary>
        /// Static because it uses no instance state; the zero time shows that no device call was
        /// made.
        /// </summary>
        private static SettingsInformationResult NotSupportedSettings(SettingsInformationInfo settingsInfo)
        {
            return new SettingsInformationResult(settingsInfo, new SettingsInitializationResult(new Dictionary<string, string>()),
                new TaskExecuteResult(TimeSpan.Zero, PluginCoreResources.NotSupportedFunction));
        }

        #endregion
    }
}
