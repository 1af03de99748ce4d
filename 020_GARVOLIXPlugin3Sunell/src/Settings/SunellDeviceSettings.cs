/*
 * Reads and writes Sunell device settings for the plugin core, using SunellClient SDK calls and
 * the device's HTTP CGI interface. It reads device identity, stream encoding, time, time zone and
 * NTP settings, turns them into the string-keyed maps the core uses, and writes edited maps back.
 * Each entry point times itself with a Stopwatch and turns any exception into a failed, logged
 * result instead of letting it escape. Private Get* helpers store each SDK struct in
 * _settingsHolder under the device Guid. The matching Set* helpers load that cached struct,
 * overwrite only the requested fields and send it back, so a write must follow a read for the same
 * device. Account and maintenance operations are refused as unsupported.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using GARVOLIX.PluginCore;
using GARVOLIX.PluginCore.Base.Settings;
using GARVOLIX.PluginCore.Base.Settings.Holders;
using GARVOLIX.PluginCore.Base.SessionAutorization.Results;
using GARVOLIX.PluginCore.Base.VendorPartImp;
using GARVOLIX.PluginCore.Enums;
using GARVOLIX.PluginCore.Exceptions;
using GARVOLIX.PluginCore.Info;
using GARVOLIX.PluginCore.Info.Ptz;
using GARVOLIX.PluginCore.Info.Settings;
using GARVOLIX.PluginCore.Results;
using GARVOLIX.PluginCore.Results.DeviceInformation;
using GARVOLIX.PluginCore.Results.Ptz;
using GARVOLIX.PluginCore.Results.Settings;
using GARVOLIX.PluginCore.Results.Streams;
using GARVOLIX.PluginCore.Results.Streams.Enums;
using GARVOLIX.SdkWrapper.Sunell;
using System;
using System.IO;
using System.Net;
using System.Threading;
using DeviceInfo = GARVOLIX.PluginCore.Info.DeviceInfo;
using StreamTypes = GARVOLIX.PluginCore.Enums.StreamTypes;

namespace GARVOLIX.Plugin3.Sunell.Settings {
    internal sealed partial class SunellDeviceSettings
        : BaseDeviceSettings<ISunellSettingsHolder, int>, ISunellDeviceSettings
        {
        /// <summary>
        /// Maps every SDK TimeZoneType to the "UTC ±hh:mm" text used in the settings map, for
        /// example UTC_5_30 to "UTC +05:30". Reads index it by key and writes search it by exact
        /// value, so both directions depend on these strings matching the client's text character
        /// for character.
        /// </summary>
        private readonly IDictionary<TimeZoneType, string> _timeZoneDictionary = new Dictionary<TimeZoneType, string>
            {
                {TimeZoneType.UTC_0, "UTC +00:00"},
                {TimeZoneType.UTC_1, "UTC +01:00"},
                {TimeZoneType.UTC_2, "UTC +02:00"},
                {TimeZoneType.UTC_3, "UTC +03:00"},
                {TimeZoneType.UTC_3_30, "UTC +03:30"},
                {TimeZoneType.UTC_4, "UTC +04:00"},
                {TimeZoneType.UTC_4_30, "UTC +04:30"},
                {TimeZoneType.UTC_5, "UTC +05:00"},
                {TimeZoneType.UTC_5_30, "UTC +05:30"},
                {TimeZoneType.UTC_5_45, "UTC +05:45"},
                {TimeZoneType.UTC_6, "UTC +06:00"},
                {TimeZoneType.UTC_6_30, "UTC +06:30"},
                {TimeZoneType.UTC_7, "UTC +07:00"},
                {TimeZoneType.UTC_8, "UTC +08:00"},
                {TimeZoneType.UTC_9, "UTC +09:00"},
                {TimeZoneType.UTC_9_30, "UTC +09:30"},
                {TimeZoneType.UTC_10, "UTC +10:00"},
                {TimeZoneType.UTC_11, "UTC +11:00"},
                {TimeZoneType.UTC_12, "UTC +12:00"},
                {TimeZoneType.UTC_13, "UTC +13:00"},
                {TimeZoneType.UTC_N1, "UTC -01:00"},
                {TimeZoneType.UTC_N2, "UTC -02:00"},
                {TimeZoneType.UTC_N3, "UTC -03:00"},
                {TimeZoneType.UTC_N3_30, "UTC -03:30"},
                {TimeZoneType.UTC_N4, "UTC -04:00"},
                {TimeZoneType.UTC_N5, "UTC -05:00"},
                {TimeZoneType.UTC_N6, "UTC -06:00"},
                {TimeZoneType.UTC_N7, "UTC -07:00"},
                {TimeZoneType.UTC_N8, "UTC -08:00"},
                {TimeZoneType.UTC_N9, "UTC -09:00"},
                {TimeZoneType.UTC_N10, "UTC -10:00"},
                {TimeZoneType.UTC_N11, "UTC -11:00"},
                {TimeZoneType.UTC_N12, "UTC -12:00"},
            };

            public SunellDeviceSettings(ISunellSettingsHolder settingsHolder)
            : base(settingsHolder) {
        }

        protected override int VendorId => (int)Vendor.Sunell;

        /// <summary>
        /// Collects the summary, encoder stream count, ports and RTSP links of one device into a
        /// DeviceInitializationResult. The summary comes from the cache when present. The stream
        /// data always comes from a fresh SDK query. Any exception yields a result with a null
        /// payload and the error message.
        /// </summary>
        protected override DeviceInformationResult GetDeviceInformationInternal(ISessionStartResult<int> sessionStartResult, CancellationToken token) {
            var stopWatch = new Stopwatch();
            stopWatch.Start();

            var deviceInfo = sessionStartResult.SessionKey.DeviceInfo;
            var deviceInformationInfo = new DeviceInformationInfo(deviceInfo);
            try {
                // GetDeviceSettings returns the cached DeviceSummaryParam if one exists. Otherwise
                // it queries the device and caches the answer before returning it.
                var deviceParam = GetDeviceSettings(sessionStartResult.SessionId, deviceInfo);
                // The token is only checked after each of the two SDK reads. Once the port and
                // RTSP steps have started, this method does not check it again itself.
                if (token.IsCancellationRequested) {
                    return GetDeviceInformationCancelOperationMessage(deviceInfo, stopWatch.Elapsed);
                }

                // Save to cache
                var keySettings = new KeySettings(typeof(DeviceSummaryParam), deviceInfo.Guid, null, null);
                // Stores the summary a second time, under a key built with the four-argument
                // KeySettings constructor with both extra arguments null, next to the two-argument
                // key GetDeviceSettings uses.
                _settingsHolder.AddOrUpdate(keySettings, deviceParam);

                var alarmInNumber = deviceParam.nAlarmInNum;
                var alarmOutNumber = deviceParam.nAlarmOutNum;
                var channelCount = deviceParam.nCameraNum;
                var seriaNumber = deviceParam.szDeviceId;
                var macAddres = GetMacAddress(deviceInfo.Ip);
                var deviceType = ConvertToDeviceType(deviceParam);
                var modelNumber = deviceParam.szProductModel;

                var avStreamParam = GetChannelEncodeSetting(sessionStartResult.SessionId, deviceInfo.Guid);
                if (token.IsCancellationRequested) {
                    return GetDeviceInformationCancelOperationMessage(deviceInfo, stopWatch.Elapsed);
                }
                // The reported stream count is capped at 2 and written back into the local struct.
                // Only the first two stream bits below can then be set, matching
                // GetSettingsInitializationResult, which reads only entries 0 and 1.
                if (avStreamParam.StreamNum > 2) {
                    avStreamParam.StreamNum = 2;
                }

                // Starts from Main and ORs in one bit per stream. For example, StreamNum 2 ORs in
                // the values 1 and 2, StreamNum 1 adds only 1, and StreamNum 0 or a negative count
                // leaves Main alone.
                var supportStreamTypes = StreamTypes.Main;
                for (var i = 0; i < avStreamParam.StreamNum; i++) {
                    supportStreamTypes |= (StreamTypes)(1 << i);
                }

                var streamList = GetStreamList(supportStreamTypes);

                // A failed network read does not fail the whole call: GetHttpPort returns 0 in
                // that case. GetRtspPort always returns 554 whatever the session.
                var httpPort = GetHttpPort(sessionStartResult.SessionId, deviceInfo.Guid);
                var rtspPort = GetRtspPort(sessionStartResult.SessionId, deviceInfo.Guid);
                
                var softwareVersion = deviceParam.szSoftwareVer;

                // Full rtsp
                var rtspLinks = FillRtspLinks(sessionStartResult, token, channelCount, rtspPort, streamList, deviceInfo);

                // deviceType is passed twice, once as the enum and once cast to int, so both
                // arguments always carry the same value.
                var deviceInformationResult = new DeviceInitializationResult(                    
                    alarmInNumber,
                    alarmOutNumber,
                    channelCount,
                    deviceType,
                    seriaNumber,
                    streamList,
                    rtspLinks,
                    (int)deviceType,
                    macAddres,
                    modelNumber,
                    httpPort,
                    rtspPort,
                    softwareVersion);

                var taskExecuteResult = new TaskExecuteResult(stopWatch.Elapsed);
                return new DeviceInformationResult(deviceInformationInfo, deviceInformationResult,
                    taskExecuteResult);
            }
            catch (Exception ex) {
                // The message combines the device info with the exception text. It goes to the log
                // and into the TaskExecuteResult, and the payload is null so callers can tell
                // failure apart from data.
                var message = string.Format(PluginResource.SessionSettingError, deviceInformationInfo.DeviceInfo, ex.Message);
                _logger.Error(message);

                var taskExecuteResult = new TaskExecuteResult(stopWatch.Elapsed, message);
                return new DeviceInformationResult(deviceInformationInfo, null, taskExecuteResult);
            }
            finally {
                stopWatch.Stop();
            }
        }

        /// <summary>
        /// Returns a fixed PtzInitializationResult whose first argument is false, without
        /// contacting the device or using the session or token. The catch only guards the
        /// construction of these objects.
        /// </summary>
        public override PtzInformationResult GetPtzInformationInternal(ISessionStartResult<int> sessionStartResult, PtzInformationInfo ptzInfo, CancellationToken token) {
            var stopWatch = new Stopwatch();
            stopWatch.Start();
            try {
                var deviceInitializationResult = new PtzInitializationResult(false, 0, 0, 0, 0, 0, 0, 1);
                var taskExecuteResult = new TaskExecuteResult(stopWatch.Elapsed);
                return new PtzInformationResult(ptzInfo, deviceInitializationResult, taskExecuteResult);
            }
            catch (Exception ex) {
                var message = string.Format(PluginResource.SessionSettingError, ptzInfo.DeviceInfo, ex.Message);
                _logger.Error(message);
                var taskExecuteResult = new TaskExecuteResult(stopWatch.Elapsed, message);
                return new PtzInformationResult(ptzInfo, null, taskExecuteResult);
            }
            finally {
                stopWatch.Stop();
            }
        }

        /// <summary>
        /// Always reads the encoding from the device, not from the cache. This refreshes the cached
        /// AllAvStreamParam that a later SetEncodingInformationInternal will modify, and the result
        /// is flattened into main and extra stream keys.
        /// </summary>
        protected override SettingsInformationResult GetEncodingInformationInternal(ISessionStartResult<int> session, SettingsInformationInfo settingsInfo,
            CancellationToken token) {
            var stopWatch = new Stopwatch();
            stopWatch.Start();
            try {
                var allAvStreamParam = GetChannelEncodeSetting(session.SessionId, settingsInfo.DeviceInfo.Guid);
                var settingsInformationResult = GetSettingsInitializationResult(allAvStreamParam);

                var taskExecuteResult = new TaskExecuteResult(stopWatch.Elapsed);
                return new SettingsInformationResult(settingsInfo, settingsInformationResult, taskExecuteResult);
            }
            catch (Exception ex) {
                var message = string.Format(PluginResource.SessionSettingError, settingsInfo.DeviceInfo, ex.Message);
                _logger.Error(message);

                var taskExecuteResult = new TaskExecuteResult(stopWatch.Elapsed, message);
                // On failure the payload is an empty settings map rather than null, unlike
                // GetDeviceInformationInternal.
                return new SettingsInformationResult(settingsInfo,
                    new SettingsInitializationResult(new Dictionary<string, string>()), taskExecuteResult);
            }
            finally {
                stopWatch.Stop();
            }
        }

        /// <summary>
        /// Applies encoder settings from the settings collection to the device and reports one
        /// SetSettingsResult per requested channel number. Every channel gets the same outcome,
        /// because the whole collection is sent in one SDK call.
        /// </summary>
        protected override SetSettingsInformationResult SetEncodingInformationInternal(ISessionStartResult<int> session,
            SetSettingsInformationInfo setSettingsInfo, CancellationToken token) {
            var stopWatch = new Stopwatch();
            stopWatch.Start();

            var setSettingsResult = new List<SetSettingsResult>();
            try {
                // The return value is discarded. The call refreshes the cached AllAvStreamParam so
                // that SetChannelEncodeSettings starts from what the device currently holds and
                // changes only the keys present in the request.
                GetChannelEncodeSetting(session.SessionId, setSettingsInfo.DeviceInfo.Guid);

                SetChannelEncodeSettings(session.SessionId, setSettingsInfo.DeviceInfo, setSettingsInfo.SettingsCollection);

                // Success entries have an error code of 0 and an empty message. If ChannelsNumbers
                // is empty, the result list is empty even though the device was written.
                setSettingsResult.AddRange(setSettingsInfo.ChannelsNumbers.Select(channelNumber => new SetSettingsResult(setSettingsInfo.DeviceInfo.Guid, channelNumber, true, 0, "")));
                var setSettingsInformationInitResult = new SetSettingsInitializationResult(setSettingsResult);
                var taskExecuteResult = new TaskExecuteResult(stopWatch.Elapsed);
                return new SetSettingsInformationResult(setSettingsInfo, setSettingsInformationInitResult, taskExecuteResult);
            }
            catch (Exception ex) {
                var message = string.Format(PluginResource.SessionSettingError, setSettingsInfo.DeviceInfo, ex.Message);
                _logger.Error(message);

                var taskExecuteResult = new TaskExecuteResult(stopWatch.Elapsed, message);
                // Each requested channel is marked failed with the ExceptionMessage text, even if
                // the SDK write already succeeded and only a later HTTP I-frame call threw.
                var collection = setSettingsInfo.ChannelsNumbers
                    .Select(channelNumber => new SetSettingsResult(setSettingsInfo.DeviceInfo.Guid, channelNumber, false, 0, ExceptionMessage(ex)))
                    .ToList();
                return new SetSettingsInformationResult(setSettingsInfo, new SetSettingsInitializationResult(collection), taskExecuteResult);
            }
            finally {
                stopWatch.Stop();
            }
        }
        
        /// <summary>
        /// GetUserSettings always throws BusinessLogicException, so this always returns an empty
        /// map with the unsupported-feature message.
        /// </summary>
        protected override SettingsInformationResult GetAccountInformationInternal(ISessionStartResult<int> session,
            SettingsInformationInfo settingsInfo, CancellationToken token) {
            var stopWatch = new Stopwatch();
            stopWatch.Start();
            try {
                var settingsInformationResult = GetUserSettings(session.SessionId, settingsInfo.DeviceInfo.Guid, false);

                var taskExecuteResult = new TaskExecuteResult(stopWatch.Elapsed);
                return new SettingsInformationResult(settingsInfo, settingsInformationResult, taskExecuteResult);
            }
            catch (Exception ex) {
                var message = string.Format(PluginResource.SessionSettingError, settingsInfo.DeviceInfo, ex.Message);
                _logger.Error(message);

                var taskExecuteResult = new TaskExecuteResult(stopWatch.Elapsed, message);
                return new SettingsInformationResult(settingsInfo,
                    new SettingsInitializationResult(new Dictionary<string, string>()), taskExecuteResult);
            }
            finally {
                stopWatch.Stop();
            }
        }

        /// <summary>
        /// Reports a single entry for channel 0. Because the GetUserSettings pre-read always
        /// throws, CreateUser is never reached and the result is always the failed entry from the
        /// catch.
        /// </summary>
        protected override SetSettingsInformationResult CreateUserInternal(ISessionStartResult<int> session,
            SetSettingsInformationInfo setSettingsInfo, CancellationToken token) {
            var stopWatch = new Stopwatch();
            stopWatch.Start();

            var setSettingsResult = new List<SetSettingsResult>();

            try {
                GetUserSettings(session.SessionId, setSettingsInfo.DeviceInfo.Guid, false);

                CreateUser(session.SessionId, setSettingsInfo.DeviceInfo.Guid, setSettingsInfo.SettingsCollection);

                setSettingsResult.Add(new SetSettingsResult(setSettingsInfo.DeviceInfo.Guid, 0, true, 0, ""));
                var dataSetExecutionResponse = new SetSettingsInitializationResult(setSettingsResult);
                var taskExecuteResult = new TaskExecuteResult(stopWatch.Elapsed);
                return new SetSettingsInformationResult(setSettingsInfo, dataSetExecutionResponse, taskExecuteResult);
            }
            catch (Exception ex) {
                var message = string.Format(PluginResource.SessionSettingError, setSettingsInfo.DeviceInfo, ex.Message);
                _logger.Error(message);
                // The failure entry carries an empty message here. The reason is only in the
                // TaskExecuteResult message, whereas SetTimeInternal puts ExceptionMessage(ex)
                // into the entry itself.
                setSettingsResult.Add(new SetSettingsResult(setSettingsInfo.DeviceInfo.Guid, 0, false, 0, ""));
                var taskExecuteResult = new TaskExecuteResult(stopWatch.Elapsed, message);
                return new SetSettingsInformationResult(setSettingsInfo, new SetSettingsInitializationResult(setSettingsResult), taskExecuteResult);
            }
            finally {
                stopWatch.Stop();
            }
        }

        /// <summary>
        /// UpdateUserPassword always throws BusinessLogicException, so this always returns one
        /// failed entry for channel 0 with the reason in the TaskExecuteResult.
        /// </summary>
        protected override SetSettingsInformationResult UpdateUserPasswordInternal(ISessionStartResult<int> session,
            SetSettingsInformationInfo setSettingsInfo, CancellationToken token) {
            var stopWatch = new Stopwatch();
            stopWatch.Start();

            var setSettingsResult = new List<SetSettingsResult>();

            try {
                UpdateUserPassword(session.SessionId, setSettingsInfo.SettingsCollection);
                setSettingsResult.Add(new SetSettingsResult(setSettingsInfo.DeviceInfo.Guid, 0, true, 0, ""));
                var dataSetExecutionResponse = new SetSettingsInitializationResult(setSettingsResult);
                var taskExecuteResult = new TaskExecuteResult(stopWatch.Elapsed);
                return new SetSettingsInformationResult(setSettingsInfo, dataSetExecutionResponse, taskExecuteResult);
            }
            catch (Exception ex) {
                var message = string.Format(PluginResource.SessionSettingError, setSettingsInfo.DeviceInfo, ex.Message);
                _logger.Error(message);
                setSettingsResult.Add(new SetSettingsResult(setSettingsInfo.DeviceInfo.Guid, 0, false, 0, ""));
                var taskExecuteResult = new TaskExecuteResult(stopWatch.Elapsed, message);
                return new SetSettingsInformationResult(setSettingsInfo, new SetSettingsInitializationResult(setSettingsResult), taskExecuteResult);
            }
            finally {
                stopWatch.Stop();
            }
        }

        
        /// <summary>
        /// Makes three fresh SDK reads: clock, NTP and time zone. Each refreshes its cache entry,
        /// and they are merged into one map. A time zone missing from _timeZoneDictionary throws
        /// KeyNotFoundException, which the catch turns into an empty map.
        /// </summary>
        protected override SettingsInformationResult GetTimeInformationInternal(ISessionStartResult<int> session,
            SettingsInformationInfo settingsInfo, CancellationToken token) {
            var stopWatch = new Stopwatch();
            stopWatch.Start();
            try {
                var timeInfo = GetTimeSettings(session.SessionId, settingsInfo.DeviceInfo.Guid);
                var ntpInfo = GetNtpSettings(session.SessionId, settingsInfo.DeviceInfo.Guid);
                var timeZone = GetTimeZoneSettings(session.SessionId, settingsInfo.DeviceInfo.Guid);
                var initialization = GetSettingsInitializationResult(timeInfo, ntpInfo, timeZone);
                var taskExecuteResult = new TaskExecuteResult(stopWatch.Elapsed);
                return new SettingsInformationResult(settingsInfo, initialization, taskExecuteResult);
            }
            catch (Exception ex) {
                var message = string.Format(PluginResource.SessionSettingError, settingsInfo.DeviceInfo, ex.Message);
                _logger.Error(message);

                var taskExecuteResult = new TaskExecuteResult(stopWatch.Elapsed, message);
                return new SettingsInformationResult(settingsInfo, new SettingsInitializationResult(new Dictionary<string, string>()), taskExecuteResult);
            }
            finally {
                stopWatch.Stop();
            }
        }

        /// <summary>
        /// Writes clock, NTP and time zone in that order, each as a read that refreshes the cache
        /// followed by a set. If a later step throws, the earlier writes stay applied on the device
        /// while the whole result is reported as failed.
        /// </summary>
        protected override SetSettingsInformationResult SetTimeInternal(ISessionStartResult<int> session,
            SetSettingsInformationInfo setSettingsInfo, CancellationToken token) {
            var stopWatch = new Stopwatch();
            stopWatch.Start();

            var setSettingsResult = new List<SetSettingsResult>();

            try {
                // UpdateTime receives the request before anything is read from or written to the
                // device.
                UpdateTime(setSettingsInfo);

                // Each Get is needed even though its value is ignored: the following Set loads the
                // struct from _settingsHolder, and without a fresh read it would send stale or
                // default fields back to the device.
                GetTimeSettings(session.SessionId, setSettingsInfo.DeviceInfo.Guid);
                SetTimeSettings(session.SessionId, setSettingsInfo.DeviceInfo.Guid, setSettingsInfo.SettingsCollection);

                GetNtpSettings(session.SessionId, setSettingsInfo.DeviceInfo.Guid);
                SetNtpSettings(session.SessionId, setSettingsInfo.DeviceInfo.Guid, setSettingsInfo.SettingsCollection);

                GetTimeZoneSettings(session.SessionId, setSettingsInfo.DeviceInfo.Guid);
                SetTimeZoneSettings(session.SessionId, setSettingsInfo.DeviceInfo.Guid, setSettingsInfo.SettingsCollection);

                setSettingsResult.Add(new SetSettingsResult(setSettingsInfo.DeviceInfo.Guid, 0, true, 0, ""));
                var dataSetExecutionResponse = new SetSettingsInitializationResult(setSettingsResult);
                var taskExecuteResult = new TaskExecuteResult(stopWatch.Elapsed);
                return new SetSettingsInformationResult(setSettingsInfo, dataSetExecutionResponse, taskExecuteResult);
            }
            catch (Exception ex) {
                var message = string.Format(PluginResource.SessionSettingError, setSettingsInfo.DeviceInfo, ex.Message);
                _logger.Error(message);
                // Unlike the NTP and user paths, this failure entry carries ExceptionMessage(ex),
                // so the caller sees the reason per entry as well as in the TaskExecuteResult.
                setSettingsResult.Add(new SetSettingsResult(setSettingsInfo.DeviceInfo.Guid, 0, false, 0,
                    ExceptionMessage(ex)));
                var taskExecuteResult = new TaskExecuteResult(stopWatch.Elapsed, message);
                return new SetSettingsInformationResult(setSettingsInfo,
                    new SetSettingsInitializationResult(setSettingsResult), taskExecuteResult);
            }
            finally {
                stopWatch.Stop();
            }
        }

        protected override SetSettingsInformationResult SetNtpInternal(ISessionStartResult<int> session,
            SetSettingsInformationInfo setSettingsInfo, CancellationToken token) {
            var stopWatch = new Stopwatch();
            stopWatch.Start();

            var setSettingsResult = new List<SetSettingsResult>();

            try {
                //Обновление кеша
                GetNtpSettings(session.SessionId, setSettingsInfo.DeviceInfo.Guid);
                //Применение новых значений
                SetNtpSettings(session.SessionId, setSettingsInfo.DeviceInfo.Guid, setSettingsInfo.SettingsCollection);

                // A single entry for channel 0 represents the whole device, because NTP is a
                // device-wide setting.
                setSettingsResult.Add(new SetSettingsResult(setSettingsInfo.DeviceInfo.Guid, 0, true, 0, ""));
                var dataSetExecutionResponse = new SetSettingsInitializationResult(setSettingsResult);
                var taskExecuteResult = new TaskExecuteResult(stopWatch.Elapsed);
                return new SetSettingsInformationResult(setSettingsInfo, dataSetExecutionResponse, taskExecuteResult);
            }
            catch (Exception ex) {
                var message = string.Format(PluginResource.SessionSettingError, setSettingsInfo.DeviceInfo, ex.Message);
                _logger.Error(message);
                setSettingsResult.Add(new SetSettingsResult(setSettingsInfo.DeviceInfo.Guid, 0, false, 0, ""));
                var taskExecuteResult = new TaskExecuteResult(stopWatch.Elapsed, message);
                return new SetSettingsInformationResult(setSettingsInfo, new SetSettingsInitializationResult(setSettingsResult), taskExecuteResult);
            }
            finally {
                stopWatch.Stop();
            }
        }

        /// <summary>
        /// Refused without any device call. The elapsed time is reported as zero and the payload is
        /// an empty map, so callers see the same shape as a failed read.
        /// </summary>
        protected override SettingsInformationResult GetMaintenanceInternal(ISessionStartResult<int> session,
            SettingsInformationInfo settingsInfo, CancellationToken token) {
            var message = string.Format(PluginResource.SessionSettingError, settingsInfo.DeviceInfo, PluginResource.SunellDeviceSettings_DeviceDoesNotSupportFeature);
            _logger.Error(message);

            var taskExecuteResult = new TaskExecuteResult(TimeSpan.FromSeconds(0), message);
            return new SettingsInformationResult(settingsInfo, new SettingsInitializationResult(new Dictionary<string, string>()), taskExecuteResult);
        }

        /// <summary>
        /// Refused without any device call. The entry carries the unsupported-feature text as its
        /// message, and the TaskExecuteResult carries the formatted, logged version.
        /// </summary>
        protected override SetSettingsInformationResult SetMaintenanceInternal(ISessionStartResult<int> session,
            SetSettingsInformationInfo setSettingsInfo, CancellationToken token) {
            var setSettingsResult = new List<SetSettingsResult>();

            var message = string.Format(PluginResource.SessionSettingError, setSettingsInfo.DeviceInfo, PluginResource.SunellDeviceSettings_DeviceDoesNotSupportFeature);
            _logger.Error(message);
            setSettingsResult.Add(new SetSettingsResult(setSettingsInfo.DeviceInfo.Guid, 0, false, 0, PluginResource.SunellDeviceSettings_DeviceDoesNotSupportFeature));
            var taskExecuteResult = new TaskExecuteResult(TimeSpan.FromSeconds(0), message);
            return new SetSettingsInformationResult(setSettingsInfo, new SetSettingsInitializationResult(setSettingsResult), taskExecuteResult);
        }

        /// <summary>
        /// Asks the device's video.cgi over HTTP for the RTSP URL of one channel and stream.
        /// Credentials come from DeviceInfo, not from the SDK session. The response body itself is
        /// returned as the link.
        /// </summary>
        public override RtspInformationResult GetStreamRtspLinkInternal(ISessionStartResult<int> session, RtspInformationInfo rtspInformationInfo,
            CancellationToken token) {
            var stopWatch = new Stopwatch();
            stopWatch.Start();
            
            try {
                var ip = rtspInformationInfo.DeviceInfo.Ip;
                var login = rtspInformationInfo.DeviceInfo.AutorizationInfo.Login;
                var password = rtspInformationInfo.DeviceInfo.AutorizationInfo.Password;
                // The device numbers cameras from 1 while the plugin numbers channels from 0, so
                // channel 0 becomes cameraID 1.
                var cameraNum = rtspInformationInfo.ChannelNumber + 1;

                int streamNum;

                // Main, Extra, Extra2 and Extra3 map to streamID 1 to 4. Multicast and any other
                // value send streamID -1, and the device's answer to that decides the outcome.
                switch (rtspInformationInfo.StreamType) {
                    case StreamTypes.Main:
                        streamNum = 1;
                        break;

                    case StreamTypes.Extra:
                        streamNum = 2;
                        break;

                    case StreamTypes.Extra2:
                        streamNum = 3;
                        break;

                    case StreamTypes.Extra3:
                        streamNum = 4;
                        break;
                    case StreamTypes.Multicast:
                        streamNum = -1;
                        break;
                    default:
                        streamNum = -1;
                        break;
                }

                // Login and password are placed into the query string as they are, without URL
                // encoding, so characters such as '&' or '#' in them change how the device parses
                // the request.
                var url =
                    $"http://{ip}/cgi-bin/video.cgi?userName={login}&password={password}&type=RTSP&cameraID={cameraNum}&streamID={streamNum}";

                var request = WebRequest.Create(url);
                // Uses the process's default credentials for the request and, when a proxy is
                // configured, for the proxy too. Device authentication relies only on the query
                // parameters above.
                request.UseDefaultCredentials = true;
                var webProxy = request.Proxy;
                if (webProxy != null) {
                    request.Proxy.Credentials = CredentialCache.DefaultCredentials;
                }
                var response = (HttpWebResponse)request.GetResponse();
                var responseStream = response.GetResponseStream();
                string result;
                if (responseStream != null) {
                    var reader = new StreamReader(responseStream);
                    result = reader.ReadToEnd();
                    if (!result.Contains("rtsp://")) {
                        result = PluginResource.SunellDeviceSettings_GetStreamRtspLinkInternal_GetRtspLinkError;
                    }
                }
                else {
                    result = PluginResource.SunellDeviceSettings_GetStreamRtspLinkInternal_GetRtspLinkError;
                }
                return new RtspInformationResult(rtspInformationInfo, result, new TaskExecuteResult(stopWatch.Elapsed));
            }
            catch (Exception ex) {
                // HTTP failures, such as a non-success status that makes GetResponse throw or a
                // network error, land here. The result has a null link and a message prefixed with
                // the HTTP API error text.
                var message = string.Format(PluginResource.SessionSettingError, rtspInformationInfo.DeviceInfo,
                    PluginResource.SunellDeviceSettings_ErrorAccessingHttpApi + ex.Message);
                _logger.Error(message);
                var taskExecuteResult = new TaskExecuteResult(stopWatch.Elapsed, message);
                return new RtspInformationResult(rtspInformationInfo, null, taskExecuteResult);
            }
            finally {
                stopWatch.Stop();
            }
        }

        public void AutoCloseSessionId(string ip, ushort port) {
        }

        /// <summary>
        /// Cache-first read of the device summary. The SDK needs the device address as an InetAddr
        /// as well as the session, and the port is narrowed to ushort, so a port above 65535 wraps.
        /// </summary>
        private DeviceSummaryParam GetDeviceSettings(int sessionId, DeviceInfo deviceInfo) {
            var typeDevice = typeof(DeviceSummaryParam);
            var keysSettings = new KeySettings(typeDevice, deviceInfo.Guid);
            var dataSettings = _settingsHolder.GetByKey<DeviceSummaryParam>(keysSettings);

            // The struct is compared with its default value, so a cached summary whose fields are
            // all default counts as absent and triggers a fresh SDK query.
            if (!dataSettings.Equals(default(DeviceSummaryParam))) {
                return dataSettings;
            }

            var systemInfo = default(DeviceSummaryParam);
            var inetAddr = new InetAddr {
                hostIP = deviceInfo.Ip,
                port = (ushort)deviceInfo.Port
            };
            // The SDK fills systemInfo through the ref parameter, and that filled struct is
            // cached. If the call throws, nothing is cached.
            SunellClient.GetSystemInfo(sessionId, inetAddr, ref systemInfo);

            _settingsHolder.AddOrUpdate(keysSettings, systemInfo);
            return systemInfo;
        }

        /// <summary>
        /// Cache-first read of the host network parameters, using the same default-means-absent
        /// rule as GetDeviceSettings. Its only shown caller is GetHttpPort.
        /// </summary>
        private HostNetworkParam GetNetSettings(int sessionId, Guid deviceGuid) {
            var typeDevice = typeof(HostNetworkParam);
            var keysSettings = new KeySettings(typeDevice, deviceGuid);
            var dataSettings = _settingsHolder.GetByKey<HostNetworkParam>(keysSettings);

            if (!dataSettings.Equals(default(HostNetworkParam))) {
                return dataSettings;
            }

            var channelEncodingInfo = default(HostNetworkParam);
            SunellClient.GetHostNetwork(sessionId, ref channelEncodingInfo);

            _settingsHolder.AddOrUpdate(keysSettings, channelEncodingInfo);
            return channelEncodingInfo;
        }
        
        /// <summary>
        /// Unlike the summary and network reads, this never returns a cached value. It always
        /// queries the SDK and overwrites the cache, and Set paths use it as their refresh step.
        /// </summary>
        private AllAvStreamParam GetChannelEncodeSetting(int sessionId, Guid deviceGuid) {
            var keysSettings = new KeySettings(typeof(AllAvStreamParam), deviceGuid);
            var channelEncodingInfo = default(AllAvStreamParam);
            SunellClient.GetAllAvStreamParam(sessionId, ref channelEncodingInfo);
            _settingsHolder.AddOrUpdate(keysSettings, channelEncodingInfo);
            return channelEncodingInfo;
        }

        /// <summary>
        /// Any exception from the network read, whether SDK or cache, is swallowed and reported as
        /// port 0, so a device without readable network settings still yields device information.
        /// </summary>
        private int GetHttpPort(int sessionId, Guid deviceGuid) {
            try {
                var netSettings = GetNetSettings(sessionId, deviceGuid);
                return netSettings.HttpPort;
            }
            catch (Exception) {
                return 0;
            }
        }

        /// <summary>
        /// Always returns 554; neither argument is used.
        /// </summary>
        private int GetRtspPort(int sessionId, Guid deviceGuid) {
            return 554;
        }

        /// <summary>
        /// Fresh SDK clock read whose result overwrites the cache entry that SetTimeSettings later
        /// edits.
        /// </summary>
        private TimeStruct GetTimeSettings(int sessionId, Guid deviceGuid) {
            var keysSettings = new KeySettings(typeof(TimeStruct), deviceGuid);
            var timeInfo = default(TimeStruct);
            SunellClient.GetDeviceTime(sessionId, ref timeInfo);

            _settingsHolder.AddOrUpdate(keysSettings, timeInfo);
            return timeInfo;
        }

        private NtpParam GetNtpSettings(int sessionId, Guid deviceGuid) {
            var keysSettings = new KeySettings(typeof(NtpParam), deviceGuid);
            var ntpInfo = default(NtpParam);
            // ipProtoVer is set before the call because the struct goes to the SDK by ref, so this
            // field is part of what the SDK receives with the request.
            ntpInfo.ipProtoVer = IpProtoVersions.ipv4;
            SunellClient.GetNtpParam(sessionId, ref ntpInfo);

            _settingsHolder.AddOrUpdate(keysSettings, ntpInfo);
            return ntpInfo;
        }

        /// <summary>
        /// Fresh SDK time zone read whose result overwrites the cache entry that
        /// SetTimeZoneSettings later edits.
        /// </summary>
        private TimeZoneParam GetTimeZoneSettings(int sessionId, Guid deviceGuid) {
            var keysSettings = new KeySettings(typeof(TimeZoneParam), deviceGuid);
            var ntpInfo = default(TimeZoneParam);
            SunellClient.GetTimeZoneParam(sessionId, ref ntpInfo);

            _settingsHolder.AddOrUpdate(keysSettings, ntpInfo);
            return ntpInfo;
        }

        /// <summary>
        /// The Sunell SDK offers no user management calls, so reading the account list is refused
        /// the same way as maintenance; the caller's catch turns this into a failed result.
        /// </summary>
        private SettingsInitializationResult GetUserSettings(int sessionId, Guid deviceGuid, bool useCache) {
            throw new BusinessLogicException(PluginResource.SunellDeviceSettings_DeviceDoesNotSupportFeature);
        }

        /// <summary>
        /// Creating a device user is refused for the same reason as GetUserSettings.
        /// </summary>
        private void CreateUser(int sessionId, Guid deviceGuid, IDictionary<string, string> settings) {
            throw new BusinessLogicException(PluginResource.SunellDeviceSettings_DeviceDoesNotSupportFeature);
        }

        /// <summary>
        /// Changing a device user's password is refused for the same reason as GetUserSettings.
        /// </summary>
        private void UpdateUserPassword(int sessionId, IDictionary<string, string> settings) {
            throw new BusinessLogicException(PluginResource.SunellDeviceSettings_DeviceDoesNotSupportFeature);
        }

        /// <summary>
        /// Only DVS, IpDome and IPC have their own mapping. Every other SDK device type, including
        /// values unknown to the enum, is reported as Dvr.
        /// </summary>
        private GARVOLIX.PluginCore.Enums.DeviceTypes ConvertToDeviceType(DeviceSummaryParam addionalInfo) {
            switch (addionalInfo.nDeviceType) {
                case GARVOLIX.SdkWrapper.Sunell.DeviceTypes.DVS:
                    return GARVOLIX.PluginCore.Enums.DeviceTypes.TransmissionEquipment;
                case GARVOLIX.SdkWrapper.Sunell.DeviceTypes.IpDome:
                    return GARVOLIX.PluginCore.Enums.DeviceTypes.PTZCamera;
                case GARVOLIX.SdkWrapper.Sunell.DeviceTypes.IPC:
                    return GARVOLIX.PluginCore.Enums.DeviceTypes.Camera;
                default:
                    return GARVOLIX.PluginCore.Enums.DeviceTypes.Dvr;
            }
        }

        /// <summary>
        /// Flattens the first two stream entries into main and extra keys. An AvStreamParams array
        /// with fewer than two entries throws IndexOutOfRangeException, which callers catch.
        /// Dictionary.Add means each key appears exactly once.
        /// </summary>
        private SettingsInitializationResult GetSettingsInitializationResult(AllAvStreamParam channelEncodingInfo) {
            var settingsInitializationResult = new SettingsInitializationResult(new Dictionary<string, string>());
            var mainStream = channelEncodingInfo.AvStreamParams[0];
            settingsInitializationResult.SettingsInfo.Add(SettingsKeys.VideoEncodeMain, ConverVideoCodec(mainStream.nVideoEncoderType));
            settingsInitializationResult.SettingsInfo.Add(SettingsKeys.ResolutionMain, ConvertResolution(mainStream));
            settingsInitializationResult.SettingsInfo.Add(SettingsKeys.FramerateMain, mainStream.nFrameRate.ToString());
            // The bitrate mode is stored as the upper-cased enum name, for example "CBR" or "VBR",
            // which is what the string overload of ConvertBitrateType parses back.
            settingsInitializationResult.SettingsInfo.Add(SettingsKeys.BitrateModeMain, ConvertBitrateType(mainStream.nBitRateType).ToString().ToUpper());
            settingsInitializationResult.SettingsInfo.Add(SettingsKeys.BitrateMain, (mainStream.nBitRate).ToString());
            settingsInitializationResult.SettingsInfo.Add(SettingsKeys.IframeMain, mainStream.nIFrameInterval.ToString());
            settingsInitializationResult.SettingsInfo.Add(SettingsKeys.AudioEncodeMain, ConvertAudioCodec(mainStream.nAudioEncoderType).ToString());

            var extraStream = channelEncodingInfo.AvStreamParams[1];
            settingsInitializationResult.SettingsInfo.Add(SettingsKeys.VideoEncodeExtra, ConverVideoCodec(extraStream.nVideoEncoderType));
            settingsInitializationResult.SettingsInfo.Add(SettingsKeys.ResolutionExtra, ConvertResolution(extraStream));
            settingsInitializationResult.SettingsInfo.Add(SettingsKeys.FramerateExtra, extraStream.nFrameRate.ToString());
            settingsInitializationResult.SettingsInfo.Add(SettingsKeys.BitrateModeExtra, ConvertBitrateType(extraStream.nBitRateType).ToString().ToUpper());
            settingsInitializationResult.SettingsInfo.Add(SettingsKeys.BitrateExtra, extraStream.nBitRate.ToString());
            settingsInitializationResult.SettingsInfo.Add(SettingsKeys.IframeExtra, extraStream.nIFrameInterval.ToString());
            settingsInitializationResult.SettingsInfo.Add(SettingsKeys.AudioEncodeExtra, ConvertAudioCodec(extraStream.nAudioEncoderType).ToString());

            // If ValidateVideoSettings rejects the map, callers get an empty map instead of
            // partial data, so the client sees either every encoding key or none.
            return !ValidateVideoSettings(settingsInitializationResult.SettingsInfo) ? new SettingsInitializationResult(new Dictionary<string, string>()) : settingsInitializationResult;
        }

        /// <summary>
        /// Date and time come from the explicit DateTime conversion of TimeStruct. They use the
        /// formats "dd.MM.yyyy" and "HH:mm:ss" (24-hour), which SetTimeSettings must be able to
        /// parse back.
        /// </summary>
        private SettingsInitializationResult GetSettingsInitializationResult(TimeStruct timeInfo, NtpParam ntpInfo, TimeZoneParam timeZone) {
            var settingsInitializationResult = new SettingsInitializationResult(new Dictionary<string, string>());
            settingsInitializationResult.SettingsInfo.Add(SettingsKeys.Date, ((DateTime)timeInfo).ToString("dd.MM.yyyy"));
            settingsInitializationResult.SettingsInfo.Add(SettingsKeys.Time, ((DateTime)timeInfo).ToString("HH:mm:ss"));
            // The indexer throws KeyNotFoundException for a zone not in _timeZoneDictionary, which
            // fails the whole time read.
            settingsInitializationResult.SettingsInfo.Add(SettingsKeys.TimeZone, _timeZoneDictionary[timeZone.TimeZone]);

            settingsInitializationResult.SettingsInfo.Add(SettingsKeys.NtpEnable, ntpInfo.ntpEnableFlag.ToString());
            // ntpIp is a fixed char buffer padded with '\0'. Splitting on '\0' and taking the
            // first part drops the padding, so a buffer holding a server name followed by zeros
            // yields just the name.
            settingsInitializationResult.SettingsInfo.Add(SettingsKeys.NtpServer, new string(ntpInfo.ntpIp).Split(new[] {'\0'})[0]);
            settingsInitializationResult.SettingsInfo.Add(SettingsKeys.NtpPort, ntpInfo.ntpPort.ToString());
            settingsInitializationResult.SettingsInfo.Add(SettingsKeys.NtpInterval, ntpInfo.runTime.ToString());

            return settingsInitializationResult;
        }

        /// <summary>
        /// Starts from the cached TimeStruct, so a preceding GetTimeSettings is required. Only
        /// hour, minute, second, year, month and day are overwritten, and every other field goes
        /// back to the device as it was read.
        /// </summary>
        private void SetTimeSettings(int sessionId, Guid deviceGuid, IDictionary<string, string> settings) {
            var keysSettings = new KeySettings(typeof(TimeStruct), deviceGuid);
            var timeInfo = _settingsHolder.GetByKey<TimeStruct>(keysSettings);

            // Only the time-of-day part of the parsed value is used. Convert.ToDateTime uses the
            // current culture and throws FormatException on unparseable text.
            var dateTime = Convert.ToDateTime(ExtractValue(SettingsKeys.Time, settings));
            timeInfo.nHour = (ushort)dateTime.Hour;
            timeInfo.nMinute = (ushort)dateTime.Minute;
            timeInfo.nSecond = (ushort)dateTime.Second;

            var date = ParseDate(ExtractValue(SettingsKeys.Date, settings));
            timeInfo.nYear = (ushort)date.Year;
            timeInfo.nMonth = (ushort)date.Month;
            timeInfo.nDay = (ushort)date.Day;

            SunellClient.SetDeviceTime(sessionId, timeInfo);
        }

        /// <summary>
        /// Starts from the cached NtpParam, so a preceding GetNtpSettings is required. With
        /// TimeAction "NTP" it writes server, port and the enable flag. With "CLIENT" it only
        /// clears the flag. Any other value sends the cached struct back unchanged.
        /// </summary>
        private void SetNtpSettings(int sessionId, Guid deviceGuid, IDictionary<string, string> settings) {
            var keysSettings = new KeySettings(typeof(NtpParam), deviceGuid);
            var ntpInfo = _settingsHolder.GetByKey<NtpParam>(keysSettings);

            var timeAction = ExtractValue(SettingsKeys.TimeAction, settings);
            // The comparison is exact and case-sensitive, so "ntp" matches neither branch.
            if (timeAction == "NTP") {
                var ntpAddr = ExtractValue(SettingsKeys.NtpServer, settings).ToCharArray();
                for (var i = 0; i < ntpAddr.Length; i++) {
                    ntpInfo.ntpIp[i] = ntpAddr[i];
                }
                // Zero-fills the rest of the buffer so that no characters of a longer previous
                // server name remain. A name longer than ntpIp throws IndexOutOfRangeException in
                // the copy loop above.
                for (var i = ntpAddr.Length; ntpInfo.ntpIp != null && i < ntpInfo.ntpIp.Length; i++) {
                    ntpInfo.ntpIp[i] = '\0';
                }
                ntpInfo.ntpEnableFlag = 1;
                
                // Convert.ToUInt16 throws on non-numeric text or values above 65535. The port is
                // only read in the NTP branch.
                ntpInfo.ntpPort = Convert.ToUInt16(ExtractValue(SettingsKeys.NtpPort, settings));
            }

            if (timeAction == "CLIENT") {
                ntpInfo.ntpEnableFlag = 0;
            }

            SunellClient.SetNtpParam(sessionId, ntpInfo);
        }

        /// <summary>
        /// Starts from the cached TimeZoneParam, so a preceding GetTimeZoneSettings is required.
        /// </summary>
        private void SetTimeZoneSettings(int sessionId, Guid deviceGuid, IDictionary<string, string> settings) {
            var keysSettings = new KeySettings(typeof(TimeZoneParam), deviceGuid);
            var timeZoneParam = _settingsHolder.GetByKey<TimeZoneParam>(keysSettings);

            // Reverse lookup by exact display text, such as "UTC -03:30". With no match,
            // FirstOrDefault yields a default pair, so the enum's default value is sent to the
            // device.
            timeZoneParam.TimeZone = _timeZoneDictionary
                .FirstOrDefault(x => x.Value.Equals(ExtractValue(SettingsKeys.TimeZone, settings))).Key;

            SunellClient.SetTimeZoneParam(sessionId, timeZoneParam);
        }

        /// <summary>
        /// Loads the cached AllAvStreamParam, merges the request into its first two stream entries
        /// and sends it with one SDK call. I-frame intervals are then applied separately over HTTP,
        /// because FillEncodeStruct writes only a placeholder interval into the struct.
        /// </summary>
        private void SetChannelEncodeSettings(int sessionId, DeviceInfo deviceInfo, IDictionary<string, string> settings) {
            var typeDevice = typeof(AllAvStreamParam);
            var keysSettings = new KeySettings(typeDevice, deviceInfo.Guid);
            var dataSettings = _settingsHolder.GetByKey<AllAvStreamParam>(keysSettings);

            // Passing the array field by ref lets FillEncodeStruct edit the entries of the local
            // struct's array in place before it is sent.
            FillEncodeStruct(ref dataSettings.AvStreamParams, settings);
            SunellClient.SetAllAvStreamParam(sessionId, ref dataSettings);

            string iFrameInterval;
            // Runs only after SetAllAvStreamParam has succeeded. A non-numeric interval throws
            // FormatException after the encoder write is already on the device.
            if ((iFrameInterval = ExtractValue(SettingsKeys.IframeMain, settings)) != null) {
                SetiFrameInterval(deviceInfo, Convert.ToInt32(iFrameInterval), 1);
            }

            if ((iFrameInterval = ExtractValue(SettingsKeys.IframeExtra, settings)) != null) {
                SetiFrameInterval(deviceInfo, Convert.ToInt32(iFrameInterval), 2);
            }
        }

        /// <summary>
        /// Sends the interval through param.cgi with iFrameIntervalUnit 2. cameraID is always 1
        /// whatever the channel, and streamID 1 or 2 selects main or extra.
        /// </summary>
        private void SetiFrameInterval(DeviceInfo deviceInfo, int iFrameInterval, int streamId) {
            var url = new Uri($"http://{deviceInfo.Ip}/cgi-bin/param.cgi?userName={deviceInfo.AutorizationInfo.Login}&password={deviceInfo.AutorizationInfo.Password}&action=set&type=AVStream&cameraID=1&streamID={streamId}&iFrameIntervalUnit=2&iFrameInterval={iFrameInterval}");
            SunellClient.HttpGetRequest(url);
        }

        /// <summary>
        /// Overwrites only the fields whose ExtractValue result is non-null. Index 0 is the main
        /// stream and index 1 the extra stream, so the array must hold at least two entries.
        /// </summary>
        private void FillEncodeStruct(ref AvStreamParam[] avStreamParams, IDictionary<string, string> settings) {
            string value;

            if ((value = ExtractValue(SettingsKeys.VideoEncodeMain, settings)) != null) {
                avStreamParams[0].nVideoEncoderType = ConverVideoCodec(value);
            }

            if ((value = ExtractValue(SettingsKeys.ResolutionMain, settings)) != null) {
                ConvertResolution(value, ref avStreamParams[0]);
            }

            if ((value = ExtractValue(SettingsKeys.FramerateMain, settings)) != null) {
                avStreamParams[0].nFrameRate = Convert.ToInt32(value);
            }

            if ((value = ExtractValue(SettingsKeys.BitrateModeMain, settings)) != null) {
                avStreamParams[0].nBitRateType = ConvertBitrateType(value);
            }

            if ((value = ExtractValue(SettingsKeys.BitrateMain, settings)) != null) {
                avStreamParams[0].nBitRate = Convert.ToInt32(value);
            }

            // The requested interval value is not used here. The struct gets unit 2 and interval
            // 1, and SetChannelEncodeSettings sends the real value over HTTP afterwards.
            if ((value = ExtractValue(SettingsKeys.IframeMain, settings)) != null) {
                avStreamParams[0].nIFrameIntervalUnit = 2;
                avStreamParams[0].nIFrameInterval = 1;
            }

            if ((value = ExtractValue(SettingsKeys.AudioEncodeMain, settings)) != null) {
                avStreamParams[0].nAudioEncoderType = ConvertAudioCodec(value);
            }

            if ((value = ExtractValue(SettingsKeys.VideoEncodeExtra, settings)) != null) {
                avStreamParams[1].nVideoEncoderType = ConverVideoCodec(value);
            }

            if ((value = ExtractValue(SettingsKeys.ResolutionExtra, settings)) != null) {
                ConvertResolution(value, ref avStreamParams[1]);
            }

            if ((value = ExtractValue(SettingsKeys.FramerateExtra, settings)) != null) {
                avStreamParams[1].nFrameRate = Convert.ToInt32(value);
            }

            if ((value = ExtractValue(SettingsKeys.BitrateModeExtra, settings)) != null) {
                avStreamParams[1].nBitRateType = ConvertBitrateType(value);
            }

            if ((value = ExtractValue(SettingsKeys.BitrateExtra, settings)) != null) {
                avStreamParams[1].nBitRate = Convert.ToInt32(value);
            }

            if ((value = ExtractValue(SettingsKeys.IframeExtra, settings)) != null) {
                avStreamParams[1].nIFrameIntervalUnit = 2;
                avStreamParams[1].nIFrameInterval = 1;
            }

            if ((value = ExtractValue(SettingsKeys.AudioEncodeExtra, settings)) != null) {
                avStreamParams[1].nAudioEncoderType = ConvertAudioCodec(value);
            }
        }

        /// <summary>
        /// Turns the SDK encoder type into the text used in the settings map. H264 base and high
        /// profiles keep their own literal names, and unmapped types give an empty string.
        /// </summary>
        private string ConverVideoCodec(SunellEncoderType sunellEncoderType) {
            switch (sunellEncoderType) {
                case SunellEncoderType.Mjpeg:
                    return VideoEncodeModes.MJPEG.ToString();
                case SunellEncoderType.H264released:
                    return VideoEncodeModes.H264.ToString();
                case SunellEncoderType.H264base:
                    return "H264BASE";
                case SunellEncoderType.H264high:
                    return "H264HIGH";
                case SunellEncoderType.Mpeg4:
                    return VideoEncodeModes.MPEG4.ToString();
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Reverse of the overload above. The two profile names are tested before Enum.TryParse,
        /// MJPEG and MPEG both become Mjpeg, and anything unparsed or unmatched becomes
        /// H264released.
        /// </summary>
        private SunellEncoderType ConverVideoCodec(string sunellEncoderType) {
            // Checked first: VideoEncodeModes also parses "H264HIGH", which would lose the profile.
            if (sunellEncoderType == "H264BASE") {
                return SunellEncoderType.H264base;
            }

            if (sunellEncoderType == "H264HIGH") {
                return SunellEncoderType.H264high;
            }

            VideoEncodeModes videoEncodeModes;
            // Enum.TryParse also accepts numeric text, so a string such as "7" parses to an
            // undefined value and goes to the default branch.
            if (Enum.TryParse(sunellEncoderType, out videoEncodeModes)) {
                switch (videoEncodeModes) {
                    case VideoEncodeModes.MJPEG:
                    case VideoEncodeModes.MPEG:
                        return SunellEncoderType.Mjpeg;
                    case VideoEncodeModes.MPEG4:
                        return SunellEncoderType.Mpeg4;
                    case VideoEncodeModes.H264:
                        return SunellEncoderType.H264released;
                    default:
                            return SunellEncoderType.H264released;
                }
            }

            return SunellEncoderType.H264released;
        }

        /// <summary>
        /// Returns "width;height", for example "1920;1080", and returns null when either side is
        /// zero or negative, so an unconfigured stream yields a null map value.
        /// </summary>
        private string ConvertResolution(AvStreamParam stream) {
            if (stream.nVideoWidth <= 0 || stream.nVideoHeight <= 0) {
                return null;
            }

            return $"{stream.nVideoWidth};{stream.nVideoHeight}";
        }

        /// <summary>
        /// Parses "width;height" into the stream, for example "1280;720" gives width 1280 and
        /// height 720. Any other shape, such as "1280x720" or "1280;720;5", throws with ';' shown
        /// as 'x' in the message.
        /// </summary>
        private void ConvertResolution(string resolution, ref AvStreamParam stream) {
            var splitedRes = resolution.Split(';');
            int width;
            int height;
            if (splitedRes.Length == 2 && int.TryParse(splitedRes[0], out width) &&
                int.TryParse(splitedRes[1], out height)) {
                stream.nVideoHeight = height;
                stream.nVideoWidth = width;
                return;
            }
            throw new BusinessLogicException(string.Format(PluginCoreResources.BaseDeviceSettings_ResolutionNotSupported, resolution.Replace(";", "x")));
        }

        /// <summary>
        /// SDK code 1 is CBR and 2 is VBR; any other code is reported as VBR.
        /// </summary>
        private BitrateModes ConvertBitrateType(int nBitRateType) {
            switch (nBitRateType) {
                case 1:
                    return BitrateModes.CBR;

                case 2:
                    return BitrateModes.VBR;

                default:
                    return BitrateModes.VBR;
            }
        }

        /// <summary>
        /// "CBR" gives 1 and "VBR" gives 2. Unparseable text or any other mode gives 1 (CBR), so
        /// unknown input defaults the opposite way from the reading overload.
        /// </summary>
        private int ConvertBitrateType(string nBitRateType) {
            BitrateModes bitrateModes;

            if (Enum.TryParse(nBitRateType, out bitrateModes)) {
                switch (bitrateModes) {
                    case BitrateModes.CBR:
                        return 1;

                    case BitrateModes.VBR:
                        return 2;

                    default:
                        return 1;
                }
            }

            return 1;
        }

        /// <summary>
        /// Only the three supported codecs have names, and other SDK types become Unresolved. SDK
        /// G721 is shown to clients as G726, and the string overload maps G726 back to G721.
        /// </summary>
        private AudioEncodeModes ConvertAudioCodec(SunellEncoderType sunellEncoderType) {
            switch (sunellEncoderType) {
                case SunellEncoderType.G711a:
                    return AudioEncodeModes.G711a;

                case SunellEncoderType.G721:
                    return AudioEncodeModes.G726;

                case SunellEncoderType.G722:
                    return AudioEncodeModes.G722;

                default:
                    return AudioEncodeModes.Unresolved;
            }
        }

        /// <summary>
        /// Parses the audio codec name from the settings map. G711a, G726 and G722 map to their SDK
        /// types, and every other parsed mode also becomes G711a.
        /// </summary>
        private SunellEncoderType ConvertAudioCodec(string sunellEncoderType) {
            AudioEncodeModes audioEncodeModes;
            if (Enum.TryParse(sunellEncoderType, out audioEncodeModes)) {
                switch (audioEncodeModes) {
                    case AudioEncodeModes.G711a:
                        return SunellEncoderType.G711a;

                    case AudioEncodeModes.G726:
                        return SunellEncoderType.G721;

                    case AudioEncodeModes.G722:
                        return SunellEncoderType.G722;

                    default:
                        return SunellEncoderType.G711a;
                }
            }

            // The SDK has no MPEG or ADPCM audio codec, so G711a is the fallback.
            return SunellEncoderType.G711a;
        }
    }
}
