/*
 * Reads and writes device configuration through the XmClient SDK wrapper, converting between SDK
 * structures and string dictionaries keyed by SettingsKeys. Nearly every entry point starts a
 * Stopwatch and works inside a try block; on an exception it logs the formatted message and
 * returns a failed result with the elapsed time instead of throwing. Reads go through GetSettings,
 * which caches each structure in the settings holder under its type, device Guid and optional
 * channel, and asks the device again when the cached copy is default or caching is off. Each
 * writing entry point first calls the matching getter so the holder has a fresh structure; most
 * private setters then copy that structure out of the holder, patch only the requested fields and
 * send it back with SetSettings. Encoding reads and writes also read the video/audio/OSD config to
 * learn whether the video format is NTSC, which decides which resolution strings are used.
 */
namespace GARVOLIX.Plugin4.XM.Settings
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.Linq;
    using System.Net;
    using System.Text;
    using System.Threading;

    using PluginCore;
    using PluginCore.Base.Settings;
    using PluginCore.Base.Settings.Holders;
    using PluginCore.Base.SessionAutorization.Results;
    using PluginCore.Base.VendorPartImp;
    using PluginCore.Enums;
    using PluginCore.Exceptions;
    using PluginCore.Info.Ptz;
    using PluginCore.Info.Settings;
    using PluginCore.Results;
    using PluginCore.Results.DeviceInformation;
    using PluginCore.Results.Ptz;
    using PluginCore.Results.Settings;
    using PluginCore.Results.Streams;
    using PluginCore.Results.Streams.Enums;

    using SdkWrapper.XM;
    using GARVOLIX.PluginCore.Enums;

    /// <summary>
    /// Настройки устройства.
    /// </summary>
    internal sealed class XmDeviceSettings : BaseDeviceSettings<IXmSettingsHolder, int>, IXmDeviceSettings
    {
        #region Константы

        /// <summary>
        /// Неверный номер канала устройств.
        /// </summary>
        private const int INVALID_CHANNEL = -1;

        /// <summary>
        /// Формат видео NTSC.
        /// </summary>
        private const int NTSC_VIDEO_FORMAT = 1;

        #endregion Константы

        #region Поля

        /// <summary>
        /// Часовые пояса устройства.
        /// </summary>
        private readonly IDictionary<SdkTimeZone, string> _timeZoneDictionary = new Dictionary<SdkTimeZone, string>
        {
            { SdkTimeZone.GMT, "UTC +00:00" },
            { SdkTimeZone.GMT_PLUS_0100, "UTC +01:00" },
            { SdkTimeZone.GMT_PLUS_0200, "UTC +02:00" },
            { SdkTimeZone.GMT_PLUS_0300, "UTC +03:00" },
            { SdkTimeZone.GMT_PLUS_0330, "UTC +03:30" },
            { SdkTimeZone.GMT_PLUS_0400, "UTC +04:00" },
            { SdkTimeZone.GMT_PLUS_0430, "UTC +04:30" },
            { SdkTimeZone.GMT_PLUS_0500, "UTC +05:00" },
            { SdkTimeZone.GMT_PLUS_0530, "UTC +05:30" },
            { SdkTimeZone.GMT_PLUS_0545, "UTC +05:45" },
            { SdkTimeZone.GMT_PLUS_0600, "UTC +06:00" },
            { SdkTimeZone.GMT_PLUS_0630, "UTC +06:30" },
            { SdkTimeZone.GMT_PLUS_0700, "UTC +07:00" },
            { SdkTimeZone.GMT_PLUS_0800, "UTC +08:00" },
            { SdkTimeZone.GMT_PLUS_0900, "UTC +09:00" },
            { SdkTimeZone.GMT_PLUS_0930, "UTC +09:30" },
            { SdkTimeZone.GMT_PLUS_1000, "UTC +10:00" },
            { SdkTimeZone.GMT_PLUS_1100, "UTC +11:00" },
            { SdkTimeZone.GMT_PLUS_1200, "UTC +12:00" },
            { SdkTimeZone.GMT_PLUS_1300, "UTC +13:00" },
            { SdkTimeZone.GMT_MINUS_0100, "UTC -01:00" },
            { SdkTimeZone.GMT_MINUS_0200, "UTC -02:00" },
            { SdkTimeZone.GMT_MINUS_0300, "UTC -03:00" },
            { SdkTimeZone.GMT_MINUS_0330, "UTC -03:30" },
            { SdkTimeZone.GMT_MINUS_0400, "UTC -04:00" },
            { SdkTimeZone.GMT_MINUS_0500, "UTC -05:00" },
            { SdkTimeZone.GMT_MINUS_0600, "UTC -06:00" },
            { SdkTimeZone.GMT_MINUS_0700, "UTC -07:00" },
            { SdkTimeZone.GMT_MINUS_0800, "UTC -08:00" },
            { SdkTimeZone.GMT_MINUS_0900, "UTC -09:00" },
            { SdkTimeZone.GMT_MINUS_1000, "UTC -10:00" },
            { SdkTimeZone.GMT_MINUS_1100, "UTC -11:00" },
            { SdkTimeZone.GMT_MINUS_1200, "UTC -12:00" }
        };

        /// <summary>
        /// Разрешения устройства (PAL и NTSC).
        /// </summary>
        private readonly Dictionary<SdkCaptureSizeT, Resolution> _resolutionMap = new Dictionary<SdkCaptureSizeT, Resolution>
        {
            { SdkCaptureSizeT.SDK_CAPTURE_SIZE_1080N, new Resolution("960;1080", null) },
            { SdkCaptureSizeT.SDK_CAPTURE_SIZE_1080P, new Resolution("1920;1080", null) },
            { SdkCaptureSizeT.SDK_CAPTURE_SIZE_12M, new Resolution("4000;3000", null) },
            { SdkCaptureSizeT.SDK_CAPTURE_SIZE_1_3M, new Resolution("1280;960", null) },
            { SdkCaptureSizeT.SDK_CAPTURE_SIZE_2_5M, new Resolution("1872;1400", null) },
            { SdkCaptureSizeT.SDK_CAPTURE_SIZE_3M, new Resolution("2048;1536", null) },
            { SdkCaptureSizeT.SDK_CAPTURE_SIZE_4K, new Resolution("4096;2160", null) },
            { SdkCaptureSizeT.SDK_CAPTURE_SIZE_4M, new Resolution("2592;1520", null) },
            { SdkCaptureSizeT.SDK_CAPTURE_SIZE_5M, new Resolution("3744;1408", null) },
            { SdkCaptureSizeT.SDK_CAPTURE_SIZE_650TVL, new Resolution("926;576", null) },
            { SdkCaptureSizeT.SDK_CAPTURE_SIZE_6M, new Resolution("3072;2048", null) },
            { SdkCaptureSizeT.SDK_CAPTURE_SIZE_720N, new Resolution("640;720", null) },
            { SdkCaptureSizeT.SDK_CAPTURE_SIZE_720P, new Resolution("1280;720", null) },
            { SdkCaptureSizeT.SDK_CAPTURE_SIZE_8M, new Resolution("3264;2448", null) },
            { SdkCaptureSizeT.SDK_CAPTURE_SIZE_BCIF, new Resolution("704;288", "704;240") },
            { SdkCaptureSizeT.SDK_CAPTURE_SIZE_CIF, new Resolution("352;288", "352;240") },
            { SdkCaptureSizeT.SDK_CAPTURE_SIZE_D1, new Resolution("704;576", "704;480") },
            { SdkCaptureSizeT.SDK_CAPTURE_SIZE_HD1, new Resolution("352;576", "352;480") },
            { SdkCaptureSizeT.SDK_CAPTURE_SIZE_ND1, new Resolution("240;192", null) },
            { SdkCaptureSizeT.SDK_CAPTURE_SIZE_QCIF, new Resolution("176;144", "176;120") },
            { SdkCaptureSizeT.SDK_CAPTURE_SIZE_QQVGA, new Resolution("160;128", null) },
            { SdkCaptureSizeT.SDK_CAPTURE_SIZE_QVGA, new Resolution("320;240", null) },
            { SdkCaptureSizeT.SDK_CAPTURE_SIZE_SVCD, new Resolution("480;480", null) },
            { SdkCaptureSizeT.SDK_CAPTURE_SIZE_UXGA, new Resolution("1600;1208", null) },
            { SdkCaptureSizeT.SDK_CAPTURE_SIZE_VGA, new Resolution("640;480", null) },
            { SdkCaptureSizeT.SDK_CAPTURE_SIZE_WSVGA, new Resolution("1024;576", null) },
            { SdkCaptureSizeT.SDK_CAPTURE_SIZE_WUXGA, new Resolution("1920;1200", null) }
        };

        #endregion Поля

        #region Конструкторы

        /// <summary>
        /// Adds no state beyond the two lookup tables; every per-device structure this class reads
        /// or patches lives in the settings holder passed to the base class.
        /// </summary>
        public XmDeviceSettings(IXmSettingsHolder settingsHolder)
            : base(settingsHolder)
        {
        }

        #endregion Конструкторы

        #region Реализация абстрактного класса BaseDeviceSettings

        /// <summary>
        /// Id вендора устройства.
        /// </summary>
        protected override int VendorId
        {
            // The vendor enum value is exposed as an int, the key type the base class works with.
            get { return (int)Vendor.Xm; }
        }

        /// <summary>
        /// Builds the device description almost entirely from the DVR info structure already kept
        /// in the holder, adding only the RTSP port from the device and the RTSP links built by the
        /// base class. The stopwatch measures the whole method, and its elapsed time goes into both
        /// the success and the failure results.
        /// </summary>
        protected override DeviceInformationResult GetDeviceInformationInternal(ISessionStartResult<int> sessionStartResult, CancellationToken token)
        {
            var stopwatch = new Stopwatch();
            stopwatch.Start();
            // The device info in the session key supplies the Guid used for every holder lookup
            // and the IP used for the MAC lookup.
            var deviceInfo = sessionStartResult.SessionKey.DeviceInfo;
            var deviceInformationInfo = new DeviceInformationInfo(deviceInfo);
            try
            {
                // This only reads the holder and never calls the device, so the DVR info must have
                // been stored for this Guid before this method runs.
                var dvrInfo = GetH264DvrDeviceInfo(deviceInfo.Guid);
                // An all-default structure means nothing was stored for this device. The method
                // then returns a failure with zero elapsed time and no initialization data, and
                // never reaches the try block's other reads.
                if (default(H264DvrDeviceInfo).Equals(dvrInfo))
                {
                    var failedInitializationResult = new TaskExecuteResult(TimeSpan.Zero, PluginResource.DeviceSettings_SessionStartResultNotUnpacking);
                    return new DeviceInformationResult(deviceInformationInfo, null, failedInitializationResult);
                }

                // Turns the serial number field into a .NET string by a UTF-8 round trip.
                var serialNumber = Encoding.UTF8.GetString(Encoding.UTF8.GetBytes(dvrInfo.sSerialNumber));
                var deviceType = ConvertDeviceType(dvrInfo.deviceTye);
                var alarmInNumber = dvrInfo.byAlarmInPortNum;
                var alarmOutNumber = dvrInfo.byAlarmOutPortNum;
                // The reported channel count is the sum of the two channel count fields; for
                // example, 4 and 16 give 20. This total also bounds the RTSP links built below.
                var channelNumber = dvrInfo.iDigChannel + dvrInfo.byChanNum;
                // The device type string is the serial number text up to its first NUL. If there
                // is no NUL, IndexOf returns -1, Substring throws, and the catch below turns that
                // into a failed result.
                var deviceTypeString = serialNumber.Substring(0, serialNumber.IndexOf('\0'));
                var mac = GetMacAddress(deviceInfo.Ip);
                // Only the main JPEG stream and the high-quality sub stream are advertised,
                // combined as flags.
                var streamTypes = GetStreamList(StreamTypes.MainStreamJpeg | StreamTypes.SubStreamHighQuality);
                string sub = string.Empty;
                // The HTTP port is fixed at 80 and is not read from the device, unlike the RTSP
                // port on the next line.
                int httpPort = 80;
                // This is a live device read with its own fallback, so a failing RTSP config read
                // still yields port 554 and never reaches the catch below.
                int rtspPort = GetRtspPort(sessionStartResult.SessionId, deviceInfo.Guid);
                // Unlike the serial number, the firmware text is not cut at a NUL, so any NUL
                // characters in the array remain in the string.
                string firmware = new string(dvrInfo.sSoftWareVersion);

                // Cancellation is checked once, after all the reads above and before the RTSP
                // links are built; earlier steps run to completion even if the token is already
                // cancelled.
                if (token.IsCancellationRequested)
                {
                    return GetDeviceInformationCancelOperationMessage(deviceInfo, stopwatch.Elapsed);
                }

                // The link building is delegated to the base class, which receives the summed
                // channel count, the RTSP port and the advertised stream types.
                var streamRanges = FillRtspLinks(sessionStartResult, token, channelNumber, rtspPort, streamTypes, deviceInfo);
                // The device type enum is passed twice: once as the enum and once as its integer
                // value.
                var deviceInitializationResult = new DeviceInitializationResult(
                    alarmInNumber,
                    alarmOutNumber,
                    channelNumber,
                    deviceType,
                    deviceTypeString,
                    streamTypes,
                    streamRanges,
                    (int)deviceType,
                    mac,
                    sub,
                    httpPort,
                    rtspPort,
                    firmware);
                var sucessInitializationResult = new TaskExecuteResult(stopwatch.Elapsed);
                return new DeviceInformationResult(deviceInformationInfo, deviceInitializationResult, sucessInitializationResult);
            }
            catch (Exception e)
            {
                // Any exception from the steps above, including a failed Substring or device read,
                // is logged and reported as a failure without initialization data.
                var failedMessage = string.Format(PluginResource.SessionSettingError, deviceInformationInfo.DeviceInfo, e.Message);
                _logger.Error(failedMessage);
                var failedInitializationResult = new TaskExecuteResult(stopwatch.Elapsed, failedMessage);
                return new DeviceInformationResult(deviceInformationInfo, null, failedInitializationResult);
            }
            finally
            {
                // The elapsed time has already been copied into the result, so stopping here does
                // not change what is returned.
                stopwatch.Stop();
            }
        }

        /// <summary>
        /// Returns the device's RTSP server port, or 554 (the well-known RTSP port) when the device
        /// reports 0 or the read throws. For example, a configured 8554 is returned as is, and 0
        /// becomes 554.
        /// </summary>
        private int GetRtspPort(int sessionId, Guid deviceGuid)
        {
            try
            {
                var netConfig = GetRtspSettings(sessionId, deviceGuid);
                return netConfig.Server.Port == 0 ? 554 : netConfig.Server.Port;
            }
            catch (Exception)
            {
                return 554;
            }
        }

        /// <summary>
        /// Reads the RTSP config straight from the device and bypasses the holder cache. It passes
        /// INVALID_CHANNEL (-1) for a device-wide setting; GetStructure hands the lambda a pointer
        /// and the structure size, which go on to GetDevConfig.
        /// </summary>
        private SdkNetRTSPConfig GetRtspSettings(int sessionId, Guid deviceGuid)
        {
            return GetStructure<SdkNetRTSPConfig>(
                (ptr, structSize) => XmClient.GetDevConfig(
                    sessionId,
                    SdkConfigType.SDK_NET_RTSP_CONFIG,
                    INVALID_CHANNEL,
                    ptr,
                    (uint)structSize));
        }

        /// <summary>
        /// Makes no device call and returns a PTZ result built entirely from constants, so the
        /// catch only covers building the result objects.
        /// </summary>
        public override PtzInformationResult GetPtzInformationInternal(ISessionStartResult<int> sessionStartResult, PtzInformationInfo ptzInfo, CancellationToken token)
        {
            var stopwatch = new Stopwatch();
            stopwatch.Start();
            try
            {
                var ptzInitializationResult = new PtzInitializationResult(false, 0, 0, 0, 0, 0, 0, 1);
                var sucessInitializationResult = new TaskExecuteResult(stopwatch.Elapsed);
                return new PtzInformationResult(ptzInfo, ptzInitializationResult, sucessInitializationResult);
            }
            catch (Exception e)
            {
                var failedMessage = string.Format(PluginResource.SessionSettingError, ptzInfo.DeviceInfo, e.Message);
                _logger.Error(failedMessage);
                var failedInitializationResult = new TaskExecuteResult(stopwatch.Elapsed, failedMessage);
                return new PtzInformationResult(ptzInfo, null, failedInitializationResult);
            }
            finally
            {
                stopwatch.Stop();
            }
        }

        #endregion Реализация абстрактного класса BaseDeviceSettings

        #region Реализация интерфейса IXmDeviceSettings

        /// <summary>
        /// Returns the main and extra stream settings of the requested channel as a string
        /// dictionary. It reads the encode config fresh from the device and uses the NTSC flag to
        /// choose resolution strings.
        /// </summary>
        protected override SettingsInformationResult GetEncodingInformationInternal(
            ISessionStartResult<int> session,
            SettingsInformationInfo settingsInfo,
            CancellationToken token)
        {
            var stopwatch = new Stopwatch();
            stopwatch.Start();

            try
            {
                // This read uses isCache false, so the encode settings always come from the device
                // and replace the holder's copy.
                var settings = GetChannelEncodeSetting(session.SessionId, settingsInfo.DeviceInfo.Guid);   
                // This read keeps the default isCache, so a non-default cached video/audio/OSD
                // config is reused without a device call.
                var volumeInfo = GetSettings<SdkConfigNormal>(SdkConfigType.SDK_VIDEO_AUDIO_OSD, session.SessionId, settingsInfo.DeviceInfo.Guid);
                // NTSC_VIDEO_FORMAT is 1, so any other format value is treated as non-NTSC and
                // picks the first string of each Resolution entry.
                var isNtsc = volumeInfo.iVideoFormat == NTSC_VIDEO_FORMAT;
                var settingsInitializationResult = GetSettingsInitializationResult(settingsInfo.ChannelNumber, settings, isNtsc);
                var sucessInitializationResult = new TaskExecuteResult(stopwatch.Elapsed);
                return new SettingsInformationResult(settingsInfo, settingsInitializationResult, sucessInitializationResult);
            }
            catch (Exception e)
            {
                var failedMessage = string.Format(PluginResource.SessionSettingError, settingsInfo.DeviceInfo, e.Message);
                _logger.Error(failedMessage);
                var failedInitializationResult = new TaskExecuteResult(stopwatch.Elapsed, failedMessage);
                // Even on failure, the result carries an empty settings dictionary rather than
                // none.
                return new SettingsInformationResult(settingsInfo, new SettingsInitializationResult(new Dictionary<string, string>()), failedInitializationResult);
            }
            finally
            {
                stopwatch.Stop();
            }
        }

        /// <summary>
        /// Applies one set of encode settings to every listed channel with a single device write.
        /// It reports success for all the channels together, or failure for all of them if any step
        /// throws.
        /// </summary>
        protected override SetSettingsInformationResult SetEncodingInformationInternal(
            ISessionStartResult<int> session,
            SetSettingsInformationInfo setSettingsInfo,
            CancellationToken token)
        {
            var stopwatch = new Stopwatch();
            stopwatch.Start();

            var settingsResults = new List<SetSettingsResult>();

            try
            {
                // The NTSC flag is needed before the write because resolution strings such as
                // "704;480" are mapped back to SDK codes according to the video standard.
                var volumeInfo = GetSettings<SdkConfigNormal>(SdkConfigType.SDK_VIDEO_AUDIO_OSD, session.SessionId, setSettingsInfo.DeviceInfo.Guid);
                var isNtsc = volumeInfo.iVideoFormat == NTSC_VIDEO_FORMAT;

                // The returned value is discarded. The call matters because it stores a fresh
                // encode config in the holder, and SetChannelEncodeSettings reads its base
                // structure from there.
                GetChannelEncodeSetting(session.SessionId, setSettingsInfo.DeviceInfo.Guid);
                SetChannelEncodeSettings(
                    session.SessionId,
                    setSettingsInfo.DeviceInfo.Guid,
                    setSettingsInfo.ChannelsNumbers,
                    setSettingsInfo.SettingsCollection,
                    isNtsc);
                // Every requested channel gets a success entry because the single write either
                // covered all of them or threw.
                settingsResults.AddRange(setSettingsInfo.ChannelsNumbers.Select(channelNumber => new SetSettingsResult(setSettingsInfo.DeviceInfo.Guid, channelNumber, true)));
                var init = new SetSettingsInitializationResult(settingsResults);
                var sucessInitializationResult = new TaskExecuteResult(stopwatch.Elapsed);
                return new SetSettingsInformationResult(setSettingsInfo, init, sucessInitializationResult);
            }
            catch (Exception e)
            {
                var failedMessage = string.Format(PluginResource.SessionSettingError, setSettingsInfo.DeviceInfo, e.Message);
                _logger.Error(failedMessage);

                // Clearing first makes sure the failure result holds only failure entries, one per
                // requested channel, each carrying ExceptionMessage(e).
                settingsResults.Clear();
                settingsResults.AddRange(setSettingsInfo.ChannelsNumbers.Select(channelNumber => new SetSettingsResult(setSettingsInfo.DeviceInfo.Guid, channelNumber, false, 0, ExceptionMessage(e))));
                var failedInitializationResult = new TaskExecuteResult(stopwatch.Elapsed, failedMessage);
                return new SetSettingsInformationResult(setSettingsInfo, new SetSettingsInitializationResult(settingsResults), failedInitializationResult);
            }
            finally
            {
                stopwatch.Stop();
            }
        }

        /// <summary>
        /// Lists the device's user names after a fresh read of the user config, which also
        /// refreshes the holder's copy.
        /// </summary>
        protected override SettingsInformationResult GetAccountInformationInternal(
            ISessionStartResult<int> session,
            SettingsInformationInfo settingsInfo,
            CancellationToken token)
        {
            var stopwatch = new Stopwatch();
            stopwatch.Start();
            try
            {
                // isCache is false inside GetUserSettings, so the list reflects the device at call
                // time and not an older holder entry.
                var userManagementInfo = GetUserSettings(session.SessionId, settingsInfo.DeviceInfo.Guid);
                var settingsInitializationResult = GetSettingsInitializationResult(userManagementInfo);

                var sucessInitializationResult = new TaskExecuteResult(stopwatch.Elapsed);
                return new SettingsInformationResult(settingsInfo, settingsInitializationResult, sucessInitializationResult);
            }
            catch (Exception e)
            {
                var failedMessage = string.Format(PluginResource.SessionSettingError, settingsInfo.DeviceInfo, e.Message);
                _logger.Error(failedMessage);
                var failedInitializationResult = new TaskExecuteResult(stopwatch.Elapsed, failedMessage);
                return new SettingsInformationResult(settingsInfo, new SettingsInitializationResult(new Dictionary<string, string>()), failedInitializationResult);
            }
            finally
            {
                stopwatch.Stop();
            }
        }

        /// <summary>
        /// Adds a user whose group and rights come from the device's current user config. That
        /// config must be re-read first, because CreateUser takes it from the holder.
        /// </summary>
        protected override SetSettingsInformationResult CreateUserInternal(
            ISessionStartResult<int> session,
            SetSettingsInformationInfo setSettingsInfo,
            CancellationToken token)
        {
            var stopwatch = new Stopwatch();
            stopwatch.Start();

            var settingsResults = new List<SetSettingsResult>();
            try
            {
                GetUserSettings(session.SessionId, setSettingsInfo.DeviceInfo.Guid);
                CreateUser(session.SessionId, setSettingsInfo.DeviceInfo.Guid, setSettingsInfo.SettingsCollection);
                // The result is recorded under channel 0, because the operation concerns the whole
                // device.
                settingsResults.Add(new SetSettingsResult(setSettingsInfo.DeviceInfo.Guid, 0, true));

                var sucessInitializationResult = new TaskExecuteResult(stopwatch.Elapsed);
                return new SetSettingsInformationResult(setSettingsInfo, new SetSettingsInitializationResult(settingsResults), sucessInitializationResult);
            }
            catch (Exception e)
            {
                var failedMessage = string.Format(PluginResource.SessionSettingError, setSettingsInfo.DeviceInfo, e.Message);
                _logger.Error(failedMessage);

                settingsResults.Add(new SetSettingsResult(setSettingsInfo.DeviceInfo.Guid, 0, false, 0, ExceptionMessage(e)));
                var failedInitializationResult = new TaskExecuteResult(stopwatch.Elapsed, failedMessage);
                return new SetSettingsInformationResult(setSettingsInfo, new SetSettingsInitializationResult(settingsResults), failedInitializationResult);
            }
            finally
            {
                stopwatch.Stop();
            }
        }

        /// <summary>
        /// Changes a user's password. The user config is re-read first, but UpdateUserPassword does
        /// not use it; if that read throws, the password change is not sent.
        /// </summary>
        protected override SetSettingsInformationResult UpdateUserPasswordInternal(
            ISessionStartResult<int> session,
            SetSettingsInformationInfo setSettingsInfo,
            CancellationToken token)
        {
            var stopwatch = new Stopwatch();
            stopwatch.Start();

            var settingsResults = new List<SetSettingsResult>();
            try
            {
                GetUserSettings(session.SessionId, setSettingsInfo.DeviceInfo.Guid);
                UpdateUserPassword(session.SessionId, setSettingsInfo.DeviceInfo.Guid, setSettingsInfo.SettingsCollection);
                settingsResults.Add(new SetSettingsResult(setSettingsInfo.DeviceInfo.Guid, 0, true));

                var sucessInitializationResult = new TaskExecuteResult(stopwatch.Elapsed);
                return new SetSettingsInformationResult(setSettingsInfo, new SetSettingsInitializationResult(settingsResults), sucessInitializationResult);
            }
            catch (Exception e)
            {
                var failedMessage = string.Format(PluginResource.SessionSettingError, setSettingsInfo.DeviceInfo, e.Message);
                _logger.Error(failedMessage);
                settingsResults.Add(new SetSettingsResult(setSettingsInfo.DeviceInfo.Guid, 0, false, 0, ExceptionMessage(e)));
                var failedInitializationResult = new TaskExecuteResult(stopwatch.Elapsed, failedMessage);
                return new SetSettingsInformationResult(setSettingsInfo, new SetSettingsInitializationResult(settingsResults), failedInitializationResult);
            }
            finally
            {
                stopwatch.Stop();
            }
        }

        /// <summary>
        /// Reports the device date, time and NTP settings. Both structures are read fresh, and the
        /// NTP time zone is turned into a display string.
        /// </summary>
        protected override SettingsInformationResult GetTimeInformationInternal(
            ISessionStartResult<int> session,
            SettingsInformationInfo settingsInfo,
            CancellationToken token)
        {
            var stopwatch = new Stopwatch();
            stopwatch.Start();
            try
            {
                // Both reads bypass the cache and store fresh copies in the holder.
                var timeInfo = GetTimeSettings(session.SessionId, settingsInfo.DeviceInfo.Guid);
                var ntpInfo = GetNtpSettings(session.SessionId, settingsInfo.DeviceInfo.Guid);
                var settingsInitializationResult = GetSettingsInitializationResult(timeInfo, ntpInfo);

                var sucessInitializationResult = new TaskExecuteResult(stopwatch.Elapsed);
                return new SettingsInformationResult(settingsInfo, settingsInitializationResult, sucessInitializationResult);
            }
            catch (Exception e)
            {
                var failedMessage = string.Format(PluginResource.SessionSettingError, settingsInfo.DeviceInfo, e.Message);
                _logger.Error(failedMessage);
                var failedInitializationResult = new TaskExecuteResult(stopwatch.Elapsed, failedMessage);
                return new SettingsInformationResult(settingsInfo, new SettingsInitializationResult(new Dictionary<string, string>()), failedInitializationResult);
            }
            finally
            {
                stopwatch.Stop();
            }
        }

        /// <summary>
        /// Writes the clock and then the NTP settings from one settings dictionary. The two writes
        /// are separate, so if the NTP step throws after the time was written, the clock stays
        /// changed while the result reports failure.
        /// </summary>
        protected override SetSettingsInformationResult SetTimeInternal(
            ISessionStartResult<int> session,
            SetSettingsInformationInfo setSettingsInfo,
            CancellationToken token)
        {
            var stopwatch = new Stopwatch();
            stopwatch.Start();

            var settingsResults = new List<SetSettingsResult>();
            try
            {
                UpdateTime(setSettingsInfo);
  
                // Each getter must run before its setter, because SetTimeSettings and
                // SetNtpSettings patch the structures the getters just stored in the holder.
                GetTimeSettings(session.SessionId, setSettingsInfo.DeviceInfo.Guid);
                SetTimeSettings(session.SessionId, setSettingsInfo.DeviceInfo.Guid, setSettingsInfo.SettingsCollection);
                GetNtpSettings(session.SessionId, setSettingsInfo.DeviceInfo.Guid);
                SetNtpSettings(session.SessionId, setSettingsInfo.DeviceInfo.Guid, setSettingsInfo.SettingsCollection);
      
                settingsResults.Add(new SetSettingsResult(setSettingsInfo.DeviceInfo.Guid, 0, true));

                var sucessInitializationResult = new TaskExecuteResult(stopwatch.Elapsed);
                return new SetSettingsInformationResult(setSettingsInfo, new SetSettingsInitializationResult(settingsResults), sucessInitializationResult);
            }
            catch (Exception e)
            {
                var failedMessage = string.Format(PluginResource.SessionSettingError, setSettingsInfo.DeviceInfo, e.Message);
                _logger.Error(failedMessage);

                settingsResults.Add(new SetSettingsResult(setSettingsInfo.DeviceInfo.Guid, 0, false, 0, ExceptionMessage(e)));
                var failedInitializationResult = new TaskExecuteResult(stopwatch.Elapsed, failedMessage);
                return new SetSettingsInformationResult(setSettingsInfo, new SetSettingsInitializationResult(settingsResults), failedInitializationResult);
            }
            finally
            {
                stopwatch.Stop();
            }
        }

        /// <summary>
        /// Writes only the NTP settings, after refreshing the NTP structure in the holder that
        /// SetNtpSettings patches.
        /// </summary>
        protected override SetSettingsInformationResult SetNtpInternal(
            ISessionStartResult<int> session,
            SetSettingsInformationInfo setSettingsInfo,
            CancellationToken token)
        {
            var stopwatch = new Stopwatch();
            stopwatch.Start();

            var settingsResults = new List<SetSettingsResult>();
            try
            {
                GetNtpSettings(session.SessionId, setSettingsInfo.DeviceInfo.Guid);
                SetNtpSettings(session.SessionId, setSettingsInfo.DeviceInfo.Guid, setSettingsInfo.SettingsCollection);
                settingsResults.Add(new SetSettingsResult(setSettingsInfo.DeviceInfo.Guid, 0, true));
                var sucessInitializationResult = new TaskExecuteResult(stopwatch.Elapsed);
                return new SetSettingsInformationResult(setSettingsInfo, new SetSettingsInitializationResult(settingsResults), sucessInitializationResult);
            }
            catch (Exception e)
            {
                var failedMessage = string.Format(PluginResource.SessionSettingError, setSettingsInfo.DeviceInfo, e.Message);
                _logger.Error(failedMessage);
                settingsResults.Add(new SetSettingsResult(setSettingsInfo.DeviceInfo.Guid, 0, false, 0, ExceptionMessage(e)));
                var failedInitializationResult = new TaskExecuteResult(stopwatch.Elapsed, failedMessage);
                return new SetSettingsInformationResult(setSettingsInfo, new SetSettingsInitializationResult(settingsResults), failedInitializationResult);
            }
            finally
            {
                stopwatch.Stop();
            }
        }

        /// <summary>
        /// Reports the automatic reboot day and hour from a fresh read of the maintenance config.
        /// </summary>
        protected override SettingsInformationResult GetMaintenanceInternal(
            ISessionStartResult<int> session,
            SettingsInformationInfo settingsInfo,
            CancellationToken token)
        {
            var stopwatch = new Stopwatch();
            stopwatch.Start();
            try
            {
                var maintenanceInfo = GetMaintenanceSettings(session.SessionId, settingsInfo.DeviceInfo.Guid);
                var settingsInitializationResult = GetSettingsInitializationResult(maintenanceInfo);
                var sucessInitializationResult = new TaskExecuteResult(stopwatch.Elapsed);
                return new SettingsInformationResult(settingsInfo, settingsInitializationResult, sucessInitializationResult);
            }
            catch (Exception e)
            {
                var failedMessage = string.Format(PluginResource.SessionSettingError, settingsInfo.DeviceInfo, e.Message);
                _logger.Error(failedMessage);
                var failedInitializationResult = new TaskExecuteResult(stopwatch.Elapsed, failedMessage);
                return new SettingsInformationResult(settingsInfo, new SettingsInitializationResult(new Dictionary<string, string>()), failedInitializationResult);
            }
            finally
            {
                stopwatch.Stop();
            }
        }

        /// <summary>
        /// Writes the reboot schedule after refreshing the maintenance structure in the holder.
        /// </summary>
        protected override SetSettingsInformationResult SetMaintenanceInternal(
            ISessionStartResult<int> session,
            SetSettingsInformationInfo setSettingsInfo,
            CancellationToken token)
        {
            var stopwatch = new Stopwatch();
            stopwatch.Start();

            var settingsResults = new List<SetSettingsResult>();
            try
            {
                GetMaintenanceSettings(session.SessionId, setSettingsInfo.DeviceInfo.Guid);
                SetMaintenanceSettings(session.SessionId, setSettingsInfo.DeviceInfo.Guid, setSettingsInfo.SettingsCollection);
                settingsResults.Add(new SetSettingsResult(setSettingsInfo.DeviceInfo.Guid, 0, true));

                var sucessInitializationResult = new TaskExecuteResult(stopwatch.Elapsed);
                return new SetSettingsInformationResult(setSettingsInfo, new SetSettingsInitializationResult(settingsResults), sucessInitializationResult);
            }
            catch (Exception e)
            {
                var failedMessage = string.Format(PluginResource.SessionSettingError, setSettingsInfo.DeviceInfo, e.Message);
                _logger.Error(failedMessage);
                // Unlike the other setters, the failure entry here carries the formatted log
                // message rather than ExceptionMessage(e).
                settingsResults.Add(new SetSettingsResult(setSettingsInfo.DeviceInfo.Guid, 0, false, 0, failedMessage));
                var failedInitializationResult = new TaskExecuteResult(stopwatch.Elapsed, failedMessage);
                return new SetSettingsInformationResult(setSettingsInfo, new SetSettingsInitializationResult(settingsResults), failedInitializationResult);
            }
            finally
            {
                stopwatch.Stop();
            }
        }

        /// <summary>
        /// Patches the stored time structure with the requested clock and date and sends it back,
        /// leaving all other fields as they were read. The holder copy itself is not updated with
        /// the new values, so only the next getter call refreshes it.
        /// </summary>
        private void SetTimeSettings(int sessionId, Guid deviceGuid, IDictionary<string, string> settings)
        {
            // The structure is read from the holder only, so GetTimeSettings must have run for
            // this device first. Otherwise the patch starts from whatever the holder returns for a
            // missing key.
            var keySettings = new KeySettings(typeof(SdkSystemTime), deviceGuid);
            var timeInfo = _settingsHolder.GetByKey<SdkSystemTime>(keySettings);
            // The time is parsed with the current culture. The date is parsed as "dd.MM.yyyy" first
            // and otherwise with the current culture.
            var time = Convert.ToDateTime(ExtractValue(SettingsKeys.Time, settings));
            timeInfo.hour = time.Hour;
            timeInfo.minute = time.Minute;
            timeInfo.second = time.Second;

            // Only year, month and day are taken from the parsed date; any time part it carries is
            // ignored.
            var date = ParseDate(ExtractValue(SettingsKeys.Date, settings));
            timeInfo.year = date.Year;
            timeInfo.month = date.Month;
            timeInfo.day = date.Day;
            // No channel is passed, so SetSettings sends INVALID_CHANNEL (-1).
            SetSettings(SdkConfigType.SDK_TIME, timeInfo, sessionId);
        }

        /// <summary>
        /// Applies the TimeAction choice. "NTP" turns NTP on with the given server IP and port.
        /// "CLIENT" turns it off and sets the time zone from its display string. Any other value
        /// sends the structure back unchanged.
        /// </summary>
        private void SetNtpSettings(int sessionId, Guid deviceGuid, IDictionary<string, string> settings)
        {
            var keySettings = new KeySettings(typeof(SdkNetNtpConfig), deviceGuid);
            var ntpInfo = _settingsHolder.GetByKey<SdkNetNtpConfig>(keySettings);

            var ntpSource = ExtractValue(SettingsKeys.TimeAction, settings);
            // The comparisons are exact and case-sensitive, so "ntp" matches neither branch.
            if (ntpSource == "NTP")
            {
                var ntpServer = ExtractValue(SettingsKeys.NtpServer, settings);
                IPAddress ntpServerAddress;
                // Only a literal IP address is accepted, because IPAddress.TryParse does not
                // resolve host names.
                if (IPAddress.TryParse(ntpServer, out ntpServerAddress))
                {
                    // GetAddressBytes yields four bytes for an IPv4 address and sixteen for an
                    // IPv6 one, and that array is stored as the server address.
                    ntpInfo.Server.ip.c = ntpServerAddress.GetAddressBytes();
                }
                else
                {
                    // The ArgumentException has no message, so the caller's failure entry shows
                    // only what ExceptionMessage makes of it.
                    throw new ArgumentException();
                }     
                ntpInfo.Enable = true;
                ntpInfo.Server.Port = Convert.ToInt32(ExtractValue(SettingsKeys.NtpPort, settings));
            }

            if (ntpSource == "CLIENT")
            {
                ntpInfo.Enable = false;
                // Reverse lookup by display text; for example, "UTC +05:30" gives GMT_PLUS_0530.
                // Text not in the table makes FirstOrDefault return a default pair, so the zone
                // becomes default(SdkTimeZone). ExtractValue is called again for each entry
                // tested.
                ntpInfo.TimeZone = _timeZoneDictionary.FirstOrDefault(x => x.Value.Equals(ExtractValue(SettingsKeys.TimeZone, settings))).Key;
            }

            // The structure is written even when neither branch ran, which sends back the values
            // read earlier.
            SetSettings(SdkConfigType.SDK_NTP_CONFIG, ntpInfo, sessionId);
        }

        /// <summary>
        /// Reads only the holder and never calls the device, unlike the other getters.
        /// </summary>
        private H264DvrDeviceInfo GetH264DvrDeviceInfo(Guid deviceGuid)
        {
            var keySettings = new KeySettings(typeof(H264DvrDeviceInfo), deviceGuid);
            return _settingsHolder.GetByKey<H264DvrDeviceInfo>(keySettings);
        }

#pragma warning disable 675
        /// <summary>
        /// Always asks the device, because isCache is false, and stores the result in the holder
        /// for SetChannelEncodeSettings.
        /// </summary>
        private SdkEncodeConfigAll GetChannelEncodeSetting(int sessionId, Guid guid)
        {
            return GetSettings<SdkEncodeConfigAll>(SdkConfigType.SDK_ENCODE, sessionId, guid, isCache: false);
        }
#pragma warning restore 675

        /// <summary>
        /// Patches the encode entry of each listed channel inside one copy of the full encode
        /// structure and writes it all back at once.
        /// </summary>
        private void SetChannelEncodeSettings(int sessionId, Guid deviceGuid, IEnumerable<int> channelsNumbers, IDictionary<string, string> settings, bool isNtsc)
        {
            var keySettings = new KeySettings(typeof(SdkEncodeConfigAll), deviceGuid);
            // This must be the copy GetChannelEncodeSetting just stored; without that call the
            // holder could return an older or default structure.
            var recordInfo = _settingsHolder.GetByKey<SdkEncodeConfigAll>(keySettings);     
            foreach (var channelNumber in channelsNumbers)
            {
                // Channel numbers index the array directly. A number outside its bounds throws,
                // which fails the whole request before anything is written.
                FillEncodeStruct(ref recordInfo.vEncodeConfigAll[channelNumber], settings, isNtsc);
            }

            // One write covers every patched channel, so any channel not in the list is sent back
            // with the values read from the device.
            SetSettings(SdkConfigType.SDK_ENCODE, recordInfo, sessionId);
        }

        /// <summary>
        /// Always asks the device, because isCache is false, and refreshes the holder copy that
        /// CreateUser reads.
        /// </summary>
        private UserManageInfo GetUserSettings(int sessionId, Guid deviceGuid)
        {
            return GetSettings<UserManageInfo>(SdkConfigType.SDK_USER_CONFIG, sessionId, deviceGuid, isCache: false);
        }
#pragma warning disable 675

        /// <summary>
        /// Always asks the device and refreshes the holder copy that SetTimeSettings patches.
        /// </summary>
        private SdkSystemTime GetTimeSettings(int sessionId, Guid deviceGuid)
        {
            return GetSettings<SdkSystemTime>(SdkConfigType.SDK_TIME, sessionId, deviceGuid, isCache: false);
        }
#pragma warning restore 675

        /// <summary>
        /// Always asks the device and refreshes the holder copy that SetNtpSettings patches.
        /// </summary>
        private SdkNetNtpConfig GetNtpSettings(int sessionId, Guid deviceGuid)
        {
            return GetSettings<SdkNetNtpConfig>(SdkConfigType.SDK_NTP_CONFIG, sessionId, deviceGuid, isCache: false);
        }

        /// <summary>
        /// Builds the new user from the requested name and password, taking the first group's name
        /// from the stored user config. The password is passed as given, whereas UpdateUserPassword
        /// hashes passwords with XmClient.Md5Encrypt.
        /// </summary>
        private void CreateUser(int sessionId, Guid deviceGuid, IDictionary<string, string> settings)
        {
            var keySettings = new KeySettings(typeof(UserManageInfo), deviceGuid);
            var userSettings = _settingsHolder.GetByKey<UserManageInfo>(keySettings);
            var userInfo = new UserInfo(
                ExtractValue(SettingsKeys.UserName, settings),
                ExtractValue(SettingsKeys.UserNewPassword, settings),
                new string(userSettings.groupList[0].name),
                string.Empty);
            // The right count and entries are copied from the config's right list, so the new user
            // receives the first rigthNum rights the device reported.
            userInfo.rigthNum = userSettings.rigthNum;

            for (var i = 0; i < userSettings.rigthNum; ++i)
            {
                // If rigthNum exceeds either array's length, this throws and the user is not
                // created.
                userInfo.rights[i] = userSettings.rightList[i];
            }

            SetSettings(SdkConfigType.SDK_USER_ADD, userInfo, sessionId);
        }

        /// <summary>
        /// Uses only the request: user name, old password and new password. Both passwords are
        /// hashed with XmClient.Md5Encrypt before sending, and the holder is never read here.
        /// </summary>
        private void UpdateUserPassword(int sessionId, Guid deviceGuid, IDictionary<string, string> settings)
        {
            // A missing key would leave ToCharArray with nothing to call on, and the exception
            // would be reported by UpdateUserPasswordInternal as a failure.
            var oldPassword = ExtractValue(SettingsKeys.UserOldPassword, settings).ToCharArray();
            var newPassword = ExtractValue(SettingsKeys.UserNewPassword, settings).ToCharArray();
            var modifyPasswordStruct = new ConfModifyPsw(
                ExtractValue(SettingsKeys.UserName, settings),
                XmClient.Md5Encrypt(oldPassword),
                XmClient.Md5Encrypt(newPassword));

            SetSettings(SdkConfigType.SDK_PWD_MODIFY, modifyPasswordStruct, sessionId);
        }
#pragma warning disable 675

        /// <summary>
        /// The channel number is part of the cache key, so each channel's record config is cached
        /// separately and read with that channel number.
        /// </summary>
        private SdkRecordConfig GetRecordSettings(int sessionId, Guid deviceGuid, int channelNumber)
        {
            return GetSettings<SdkRecordConfig>(SdkConfigType.SDK_RECORD_CONFIG, sessionId, deviceGuid, channelNumber, isCache: false);
        }
#pragma warning restore 675

#pragma warning disable 675
        /// <summary>
        /// Always asks the device and refreshes the holder copy that SetMaintenanceSettings
        /// patches.
        /// </summary>
        private SdkAutoMaintainConfig GetMaintenanceSettings(int sessionId, Guid deviceGuid)
        {
            return GetSettings<SdkAutoMaintainConfig>(SdkConfigType.SDK_AUTOMT_CONFIG, sessionId, deviceGuid, isCache: false);
        }
#pragma warning restore 675

        /// <summary>
        /// Sets the reboot day from an integer and the reboot hour from a time string parsed with
        /// the invariant culture. For example, "03:45" gives hour 3 and the minutes are dropped,
        /// while "03:00:00" from the getter gives hour 3 again.
        /// </summary>
        private void SetMaintenanceSettings(int sessionId, Guid deviceGuid, IDictionary<string, string> settings)
        {
            var keySettings = new KeySettings(typeof(SdkAutoMaintainConfig), deviceGuid);
            var maintenanceInfo = _settingsHolder.GetByKey<SdkAutoMaintainConfig>(keySettings);

            var time = ExtractValue(SettingsKeys.MaintenanceTime, settings);
            maintenanceInfo.iAutoRebootDay = Convert.ToInt32(ExtractValue(SettingsKeys.MaintenanceDay, settings));
            maintenanceInfo.iAutoRebootHour = DateTime.Parse(time, CultureInfo.InvariantCulture).Hour;
            SetSettings(SdkConfigType.SDK_AUTOMT_CONFIG, maintenanceInfo, sessionId);
        }

        /// <summary>
        /// Cache-aware read. A non-default holder entry under type, Guid and channel is returned
        /// only when isCache is true; otherwise the structure is fetched from the device, stored in
        /// the holder and returned. A cached all-default structure counts as missing even when
        /// caching is on.
        /// </summary>
        private T GetSettings<T>(SdkConfigType type, int sessionId, Guid deviceGuid, int? channelNumber = null, bool isCache = true)
            where T : struct
        {
            var keySettings = new KeySettings(typeof(T), deviceGuid, channelNumber);
#pragma warning disable 675
            var readStruct = _settingsHolder.GetByKey<T>(keySettings);
#pragma warning restore 675
            if (!readStruct.Equals(default(T)))
            {
                if (isCache)
                {
                    return readStruct;
                }
            }

            // A null channel is sent as INVALID_CHANNEL (-1), the form used for device-wide
            // settings.
            var result = GetStructure<T>(
                (ptr, structSize) => XmClient.GetDevConfig(
                    sessionId,
                    type,
                    channelNumber ?? INVALID_CHANNEL,
                    ptr,
                    (uint)structSize));

            // Storing the fresh structure is what lets the setters, which read the holder, patch
            // the current device state.
            _settingsHolder.AddOrUpdate(keySettings, result);
            return result;
        }

        /// <summary>
        /// Writes a structure to the device without updating the holder. A null channel becomes
        /// INVALID_CHANNEL (-1), and every call in this class leaves it null.
        /// </summary>
        private void SetSettings<T>(SdkConfigType type, T dataStruct, int sessionId, int? channelNumber = null)
            where T : struct
        {
            SetStructure(
                dataStruct,
                (ptr, structSize) => XmClient.SetDevConfig(
                    sessionId,
                    type,
                    channelNumber ?? INVALID_CHANNEL,
                    ptr,
                    (uint)structSize));
        }

        /// <summary>
        /// Maps the SDK device type to the plugin's enum; any type other than DVR, NVS and IPC
        /// becomes Undefined.
        /// </summary>
        private DeviceTypes ConvertDeviceType(SdkDeviceType netDeviceType)
        {
            switch (netDeviceType)
            {
                case SdkDeviceType.SDK_DEVICE_TYPE_DVR:
                    return DeviceTypes.Dvr;
                case SdkDeviceType.SDK_DEVICE_TYPE_NVS:
                    return DeviceTypes.Encoder;
                case SdkDeviceType.SDK_DEVICE_TYPE_IPC:
                    return DeviceTypes.IpCamera;
                default:
                    return DeviceTypes.Undefined;
            }
        }

        /// <summary>
        /// Builds an RTSP URL from the device IP, the given port, the stored credentials, the
        /// channel and a stream index. No device call is made and there is no try block, so an
        /// unsupported stream type throws ArgumentOutOfRangeException to the caller.
        /// </summary>
        public override RtspInformationResult GetStreamRtspLinkInternal(ISessionStartResult<int> session, RtspInformationInfo rtspInformationInfo, CancellationToken token)
        {
            var stopwatch = new Stopwatch();
            stopwatch.Start();

            var deviceIp = rtspInformationInfo.DeviceInfo.Ip;
            var rtspPort = rtspInformationInfo.RtspPort;
            var login = rtspInformationInfo.DeviceInfo.AutorizationInfo.Login;
            var password = rtspInformationInfo.DeviceInfo.AutorizationInfo.Password;
            var channel = rtspInformationInfo.ChannelNumber;
            var stream = 0;
            // Stream indexes follow this mapping: main JPEG 0, high-quality sub 1, low-quality sub
            // 2, mobile record 3. For example, channel 2 with SubStreamHighQuality ends the URL in
            // "channel=2&stream=1.sdp?".
            switch (rtspInformationInfo.StreamType)
            {
                case StreamTypes.MainStreamJpeg:
                    stream = 0;
                    break;
                case StreamTypes.SubStreamHighQuality:
                    stream = 1;
                    break;
                case StreamTypes.SubStreamLowQuality:
                    stream = 2;
                    break;
                case StreamTypes.SubStreamMobileRecord:
                    stream = 3;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            var rtspUrl = string.Format("rtsp://{0}:{1}/user={2}&password={3}&channel={4}&stream={5}.sdp?", deviceIp, rtspPort, login, password, channel, stream);
            stopwatch.Stop();
            return new RtspInformationResult(rtspInformationInfo, rtspUrl, new TaskExecuteResult(stopwatch.Elapsed));
        }

        #endregion Реализация интерфейса IXmDeviceSettings

        #region Методы преобразования настроек

        /// <summary>
        /// Flattens the first main and first extra format entry of one channel into strings. If
        /// base validation rejects the result, the dictionary is emptied, yet the caller still
        /// reports success.
        /// </summary>
        private SettingsInitializationResult GetSettingsInitializationResult(int channelNumber, SdkEncodeConfigAll channelEncodingInfo, bool isNtsc)
        {
            var initializationResult = new SettingsInitializationResult(new Dictionary<string, string>());
            // Only index 0 of each format array is used, both here and in FillEncodeStruct.
            var mainStreamInfo = channelEncodingInfo.vEncodeConfigAll[channelNumber].dstMainFmt[0];
            initializationResult.SettingsInfo.Add(SettingsKeys.VideoEncodeMain, ConvertVideoEncode(mainStreamInfo.vfFormat.iCompression).ToString());
            // An SDK size missing from the resolution table gives a null value for this key.
            initializationResult.SettingsInfo.Add(SettingsKeys.ResolutionMain, ConvertResolution(mainStreamInfo.vfFormat.iResolution, isNtsc));

            initializationResult.SettingsInfo.Add(SettingsKeys.FramerateMain, mainStreamInfo.vfFormat.nFPS.ToString());
            // The bitrate mode is upper-cased, so Cbr is reported as "CBR".
            initializationResult.SettingsInfo.Add(SettingsKeys.BitrateModeMain, ConvertBitrateMode(mainStreamInfo.vfFormat.iBitRateControl).ToString().ToUpper());
            initializationResult.SettingsInfo.Add(SettingsKeys.BitrateMain, mainStreamInfo.vfFormat.nBitRate.ToString());
            // The I-frame interval is reported in frames as GOP times frame rate; for example, GOP
            // 2 at 25 fps gives "50". FillEncodeStruct divides it back by the requested frame
            // rate.
            initializationResult.SettingsInfo.Add(SettingsKeys.IframeMain, (mainStreamInfo.vfFormat.iGOP * mainStreamInfo.vfFormat.nFPS).ToString());
            initializationResult.SettingsInfo.Add(SettingsKeys.AudioEnableMain, mainStreamInfo.bAudioEnable.ToString());

            var extraStreamInfo = channelEncodingInfo.vEncodeConfigAll[channelNumber].dstExtraFmt[0];
            initializationResult.SettingsInfo.Add(SettingsKeys.VideoEncodeExtra, ConvertVideoEncode(extraStreamInfo.vfFormat.iCompression).ToString());
            initializationResult.SettingsInfo.Add(SettingsKeys.ResolutionExtra, ConvertResolution(extraStreamInfo.vfFormat.iResolution, isNtsc));
            initializationResult.SettingsInfo.Add(SettingsKeys.FramerateExtra, extraStreamInfo.vfFormat.nFPS.ToString());
            initializationResult.SettingsInfo.Add(SettingsKeys.BitrateModeExtra, ConvertBitrateMode(extraStreamInfo.vfFormat.iBitRateControl).ToString().ToUpper());
            initializationResult.SettingsInfo.Add(SettingsKeys.BitrateExtra, extraStreamInfo.vfFormat.nBitRate.ToString());
            initializationResult.SettingsInfo.Add(SettingsKeys.IframeExtra, (extraStreamInfo.vfFormat.iGOP * extraStreamInfo.vfFormat.nFPS).ToString());
            initializationResult.SettingsInfo.Add(SettingsKeys.AudioEnableExtra, extraStreamInfo.bAudioEnable.ToString());

            // Validation is done by the base class; a rejected set is cleared as a whole rather
            // than field by field.
            if (!ValidateVideoSettings(initializationResult.SettingsInfo))
            {
                initializationResult.SettingsInfo.Clear();
            }

            return initializationResult;
        }

        /// <summary>
        /// Applies only the keys present in the request to the main and extra format entries at
        /// index 0, leaving all other fields as read from the device. The extra stream's video is
        /// always switched on.
        /// </summary>
        private void FillEncodeStruct(ref SdkConfigEncode encodeStruct, IDictionary<string, string> settings, bool isNtsc)
        {
            string currentValue;

            // The frame rate is read separately so the GOP below is computed from the requested
            // frame rate, not from the one stored on the device.
            var mainStreamFramerateValue = ExtractValue(SettingsKeys.FramerateMain, settings);

            if ((currentValue = ExtractValue(SettingsKeys.VideoEncodeMain, settings)) != null)
            {
                encodeStruct.dstMainFmt[0].vfFormat.iCompression = ConvertVideoEncode(currentValue);
            }

            if ((currentValue = ExtractValue(SettingsKeys.ResolutionMain, settings)) != null)
            {
                // An unsupported resolution string throws BusinessLogicException, which fails the
                // whole encode write before anything is sent.
                encodeStruct.dstMainFmt[0].vfFormat.iResolution = ConvertResolution(currentValue, isNtsc);
            }

            if ((currentValue = ExtractValue(SettingsKeys.FramerateMain, settings)) != null)
            {
                encodeStruct.dstMainFmt[0].vfFormat.nFPS = Convert.ToInt32(currentValue);
            }

            if ((currentValue = ExtractValue(SettingsKeys.BitrateModeMain, settings)) != null)
            {
                encodeStruct.dstMainFmt[0].vfFormat.iBitRateControl = ConvertBitrateMode(currentValue);
            }

            if ((currentValue = ExtractValue(SettingsKeys.BitrateMain, settings)) != null)
            {
                encodeStruct.dstMainFmt[0].vfFormat.nBitRate = Convert.ToInt32(currentValue);
            }

            // The GOP is changed only when both an I-frame value and a frame rate are in the
            // request; an I-frame value without a frame rate is ignored.
            if ((currentValue = ExtractValue(SettingsKeys.IframeMain, settings)) != null && mainStreamFramerateValue != null)
            {
                // Integer division turns frames back into a GOP: "50" at "25" gives 2, and "40" at
                // "25" gives 1. A frame rate of "0" throws DivideByZeroException.
                encodeStruct.dstMainFmt[0].vfFormat.iGOP = Convert.ToInt32(currentValue) / Convert.ToInt32(mainStreamFramerateValue);
            }

            if ((currentValue = ExtractValue(SettingsKeys.AudioEnableMain, settings)) != null)
            {
                // Convert.ToByte parses a number, so the value must be numeric, such as "0" or
                // "1".
                encodeStruct.dstMainFmt[0].bAudioEnable = Convert.ToByte(currentValue);
            }
            
            // The same pattern as for the main stream applies, now with the extra stream's own
            // frame rate.
            var extraStreamFramerateValue = ExtractValue(SettingsKeys.FramerateExtra, settings);
            
            if ((currentValue = ExtractValue(SettingsKeys.VideoEncodeExtra, settings)) != null)
            {
                encodeStruct.dstExtraFmt[0].vfFormat.iCompression = ConvertVideoEncode(currentValue);
            }

            if ((currentValue = ExtractValue(SettingsKeys.ResolutionExtra, settings)) != null)
            {
                encodeStruct.dstExtraFmt[0].vfFormat.iResolution = ConvertResolution(currentValue, isNtsc);
            }

            if ((currentValue = ExtractValue(SettingsKeys.FramerateExtra, settings)) != null)
            {
                encodeStruct.dstExtraFmt[0].vfFormat.nFPS = Convert.ToInt32(currentValue);
            }

            if ((currentValue = ExtractValue(SettingsKeys.BitrateModeExtra, settings)) != null)
            {
                encodeStruct.dstExtraFmt[0].vfFormat.iBitRateControl = ConvertBitrateMode(currentValue);
            }

            if ((currentValue = ExtractValue(SettingsKeys.BitrateExtra, settings)) != null)
            {
                encodeStruct.dstExtraFmt[0].vfFormat.nBitRate = Convert.ToInt32(currentValue);
            }

            if ((currentValue = ExtractValue(SettingsKeys.IframeExtra, settings)) != null && extraStreamFramerateValue != null)
            {
                // As for the main stream, the extra stream's GOP is the requested I-frame count
                // divided by its requested frame rate, truncated.
                encodeStruct.dstExtraFmt[0].vfFormat.iGOP = Convert.ToInt32(currentValue) / Convert.ToInt32(extraStreamFramerateValue);
            }

            if ((currentValue = ExtractValue(SettingsKeys.AudioEnableExtra, settings)) != null)
            {
                encodeStruct.dstExtraFmt[0].bAudioEnable = Convert.ToByte(currentValue);
            }

            // Set regardless of the request, so any write through this method leaves the extra
            // stream's video enabled.
            encodeStruct.dstExtraFmt[0].bVideoEnable = 1;
        }

        /// <summary>
        /// Joins the first userNum user names, each ending in ";"; for example, two users give
        /// "admin;guest;", and zero users give an empty string.
        /// </summary>
        private SettingsInitializationResult GetSettingsInitializationResult(UserManageInfo userInfo)
        {
            var initializationResult = new SettingsInitializationResult(new Dictionary<string, string>());
            var users = new StringBuilder();

            for (var ii = 0; ii < userInfo.userNum; ++ii)
            {
                // Names are fixed-size char arrays, so each one is cut at its first NUL.
                var userName = new string(userInfo.userList[ii].name).Split(new[] { '\0' })[0];
                users.Append(string.Format("{0};", userName));
            }

            initializationResult.SettingsInfo.Add(SettingsKeys.UserList, users.ToString());
            return initializationResult;
        }

        /// <summary>
        /// Formats the date as "dd.MM.yyyy" and the time as "HH:mm:ss", which SetTimeSettings
        /// parses back. A time zone missing from the table makes the indexer throw, and
        /// GetTimeInformationInternal reports that as a failure. NtpEnable is "1" or "0".
        /// </summary>
        private SettingsInitializationResult GetSettingsInitializationResult(SdkSystemTime timeInfo, SdkNetNtpConfig ntpInfo)
        {
            return new SettingsInitializationResult(new Dictionary<string, string>())
            {
                SettingsInfo =
                {
                    { SettingsKeys.Date, ((DateTime)timeInfo).ToString("dd.MM.yyyy") },
                    { SettingsKeys.Time, ((DateTime)timeInfo).ToString("HH:mm:ss") },
                    { SettingsKeys.TimeZone, _timeZoneDictionary[ntpInfo.TimeZone] },
                    { SettingsKeys.NtpEnable, Convert.ToInt32(ntpInfo.Enable).ToString() },
                    { SettingsKeys.NtpServer, ntpInfo.Server.ip.ToString() },
                    { SettingsKeys.NtpPort, ntpInfo.Server.Port.ToString() },
                    { SettingsKeys.NtpInterval, ntpInfo.UpdatePeriod.ToString() }
                }
            };
        }

        /// <summary>
        /// The reboot hour is shown as a TimeSpan string; for example, hour 3 becomes "03:00:00",
        /// which SetMaintenanceSettings parses back to hour 3.
        /// </summary>
        private SettingsInitializationResult GetSettingsInitializationResult(SdkAutoMaintainConfig maintenanceInfo)
        {
            return new SettingsInitializationResult(new Dictionary<string, string>())
            {
                SettingsInfo =
                {
                    { SettingsKeys.MaintenanceDay, maintenanceInfo.iAutoRebootDay.ToString() },
                    { SettingsKeys.MaintenanceTime, new TimeSpan(maintenanceInfo.iAutoRebootHour, 0, 0).ToString() }
                }
            };
        }

        /// <summary>
        /// Only CBR maps to Cbr; every other SDK control mode is reported as Vbr.
        /// </summary>
        private BitrateModes ConvertBitrateMode(SdkCaptureBrcT iBitRateControl)
        {
            switch (iBitRateControl)
            {
                case SdkCaptureBrcT.SDK_CAPTURE_BRC_CBR:
                    return BitrateModes.Cbr;
                case SdkCaptureBrcT.SDK_CAPTURE_BRC_VBR:
                    return BitrateModes.Vbr;
                default:
                    return BitrateModes.Vbr;
            }
        }

        /// <summary>
        /// Strings that do not parse to a BitrateModes member, and members other than Cbr and Vbr,
        /// fall back to VBR.
        /// </summary>
        private SdkCaptureBrcT ConvertBitrateMode(string bitrateModeString)
        {
            BitrateModes bitrateMode;
            if (Enum.TryParse(bitrateModeString, out bitrateMode))
            {
                switch (bitrateMode)
                {
                    case BitrateModes.Cbr:
                        return SdkCaptureBrcT.SDK_CAPTURE_BRC_CBR;
                    case BitrateModes.Vbr:
                        return SdkCaptureBrcT.SDK_CAPTURE_BRC_VBR;
                }
            }

            return SdkCaptureBrcT.SDK_CAPTURE_BRC_VBR;
        }

        /// <summary>
        /// Returns null for SDK sizes missing from the table, instead of throwing.
        /// Resolution.GetValue picks the string for the current video standard.
        /// </summary>
        private string ConvertResolution(SdkCaptureSizeT resolution, bool isNtsc)
        {
            if (!_resolutionMap.ContainsKey(resolution))
            {
                return null;
            }

            return _resolutionMap[resolution].GetValue(isNtsc);
        }

        /// <summary>
        /// Reverse lookup by the "width;height" string for the current video standard. The first
        /// code whose string matches is returned.
        /// </summary>
        private SdkCaptureSizeT ConvertResolution(string resolution, bool isNtsc)
        {
            // When nothing matches, FirstOrDefault returns a default pair whose Value is null,
            // which the check below tells apart from a real match.
            var map = _resolutionMap.FirstOrDefault(
                res =>
                    {
                        var mapValue = res.Value.GetValue(isNtsc);
                        return mapValue == resolution;
                    });

            // The match is confirmed again so that a default pair, or an entry whose string
            // differs, never yields its key.
            if (map.Value != null && map.Value.GetValue(isNtsc) == resolution)
            {
                return map.Key;
            }

            // The message shows the resolution with "x" instead of ";"; for example, "1920;1080"
            // becomes "1920x1080".
            throw new BusinessLogicException(string.Format(PluginCoreResources.BaseDeviceSettings_ResolutionNotSupported, resolution.Replace(";", "x")));
        }

        /// <summary>
        /// Maps each known SDK compression code to the plugin's mode; any other code is reported as
        /// H264.
        /// </summary>
        private VideoEncodeModes ConvertVideoEncode(SdkCaptureCompT videoEncode)
        {
            switch (videoEncode)
            {
                case SdkCaptureCompT.SDK_CAPTURE_COMP_DIVX_MPEG4:
                    return VideoEncodeModes.DIVX_MPEG4;
                case SdkCaptureCompT.SDK_CAPTURE_COMP_FCC_MPEG4:
                    return VideoEncodeModes.FCC_MPEG4;
                case SdkCaptureCompT.SDK_CAPTURE_COMP_H263:
                    return VideoEncodeModes.H263;
                case SdkCaptureCompT.SDK_CAPTURE_COMP_H264:
                    return VideoEncodeModes.H264;
                case SdkCaptureCompT.SDK_CAPTURE_COMP_H265:
                    return VideoEncodeModes.H265;
                case SdkCaptureCompT.SDK_CAPTURE_COMP_MJPG:
                    return VideoEncodeModes.MJPG;
                case SdkCaptureCompT.SDK_CAPTURE_COMP_MPEG1:
                    return VideoEncodeModes.MPEG1;
                case SdkCaptureCompT.SDK_CAPTURE_COMP_MPEG2:
                    return VideoEncodeModes.MPEG2;
                case SdkCaptureCompT.SDK_CAPTURE_COMP_MS_MPEG4:
                    return VideoEncodeModes.MS_MPEG4;
                default:
                    return VideoEncodeModes.H264;
            }
        }

        /// <summary>
        /// A name that does not parse to a VideoEncodeModes member, or a member without an SDK
        /// counterpart here, falls back to H264.
        /// </summary>
        private SdkCaptureCompT ConvertVideoEncode(string videoEncodeMode)
        {
            VideoEncodeModes encodeMode;
            if (Enum.TryParse(videoEncodeMode, out encodeMode))
            {
                switch (encodeMode)
                {
                    case VideoEncodeModes.DIVX_MPEG4:
                        return SdkCaptureCompT.SDK_CAPTURE_COMP_DIVX_MPEG4;
                    case VideoEncodeModes.MS_MPEG4:
                        return SdkCaptureCompT.SDK_CAPTURE_COMP_MS_MPEG4;
                    case VideoEncodeModes.MPEG2:
                        return SdkCaptureCompT.SDK_CAPTURE_COMP_MPEG2;
                    case VideoEncodeModes.MPEG1:
                        return SdkCaptureCompT.SDK_CAPTURE_COMP_MPEG1;
                    case VideoEncodeModes.H263:
                        return SdkCaptureCompT.SDK_CAPTURE_COMP_H263;
                    case VideoEncodeModes.MJPG:
                        return SdkCaptureCompT.SDK_CAPTURE_COMP_MJPG;
                    case VideoEncodeModes.FCC_MPEG4:
                        return SdkCaptureCompT.SDK_CAPTURE_COMP_FCC_MPEG4;
                    case VideoEncodeModes.H264:
                        return SdkCaptureCompT.SDK_CAPTURE_COMP_H264;
                    case VideoEncodeModes.H265:
                        return SdkCaptureCompT.SDK_CAPTURE_COMP_H265;
                }
            }

            return SdkCaptureCompT.SDK_CAPTURE_COMP_H264;
        }
        #endregion Методы преобразования настроек
    }
}
