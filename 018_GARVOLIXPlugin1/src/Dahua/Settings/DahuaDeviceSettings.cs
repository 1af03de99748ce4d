/*
 * Reads and writes Dahua device configuration through the DhClient SDK wrapper: device identity,
 * PTZ support, RTSP links, per-channel encoding, user accounts, time and NTP, and automatic
 * maintenance. Most operations time themselves with a Stopwatch, catch and log exceptions, and
 * return a result object that carries either the data or an error message rather than throwing.
 * Device structs are fetched through GetSettings, GetUserSettings or GetDeviceState, which keep a
 * copy in the shared _settingsHolder keyed by struct type, device Guid and optionally channel.
 * Write paths that edit an existing struct first call the matching getter with caching off, so the
 * holder has the device's current struct. The setter then reads that struct from the holder,
 * overlays the caller's string values and sends it back. Paired conversion helpers translate
 * between the SDK's byte codes and the strings used in settings dictionaries, in both directions.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

using GARVOLIX.PluginCore;
using GARVOLIX.PluginCore.Base.SessionAutorization.Results;
using GARVOLIX.PluginCore.Base.Settings;
using GARVOLIX.PluginCore.Base.Settings.Holders;
using GARVOLIX.PluginCore.Base.VendorPartImp;
using GARVOLIX.PluginCore.Enums;
using GARVOLIX.PluginCore.Exceptions;
using GARVOLIX.PluginCore.Helpers;
using GARVOLIX.PluginCore.Info;
using GARVOLIX.PluginCore.Info.Ptz;
using GARVOLIX.PluginCore.Info.Settings;
using GARVOLIX.PluginCore.Results;
using GARVOLIX.PluginCore.Results.DeviceInformation;
using GARVOLIX.PluginCore.Results.Ptz;
using GARVOLIX.PluginCore.Results.Settings;
using GARVOLIX.PluginCore.Results.Streams.Enums;
using GARVOLIX.SdkWrapper;
using GARVOLIX.SdkWrapper.Dahua;

namespace GARVOLIX.Plugin1.Dahua.Settings
{
	/// <summary>
	/// The class designed to make receiving device, stream and PTZ information for Dahua vendor.
	/// </summary>
	internal sealed class DahuaDeviceSettings : BaseDeviceSettings<IDahuaSettingsHolder, int>, IDahuaDeviceSettings
	{
        /// <summary>
        /// Channel argument for the text-based RTSP configuration query, which is made without a
        /// channel; GetSettings and SetSettings pass the same -1 literally when no channel is
        /// given.
        /// </summary>
        private const int INVALID_CHANNEL = -1;

        /// <summary>
        /// Time zone settings
        /// </summary>
        private readonly IDictionary<DhTimeZone, string> _timeZoneDictionary = new Dictionary<DhTimeZone, string>
        {
            { DhTimeZone.GMT0, "UTC +00:00" },{ DhTimeZone.GMTm1D, "UTC +01:00" },{ DhTimeZone.GMTm2DE, "UTC +02:00" },
            { DhTimeZone.GMTm3M, "UTC +03:00" },{ DhTimeZone.GMTm3M30H, "UTC +03:30" }, { DhTimeZone.GMTm4Y, "UTC +04:00" },
            { DhTimeZone.GMTm4YM30H, "UTC +04:30" }, { DhTimeZone.GMTm5P, "UTC +05:00" }, { DhTimeZone.GMTm5PM30H, "UTC +05:30" },
            { DhTimeZone.GMTm5PM45H, "UTC +05:45" }, { DhTimeZone.GMTm6B, "UTC +06:00" }, { DhTimeZone.GMTm6BM30H, "UTC +06:30" },
            { DhTimeZone.GMTm7W, "UTC +07:00" }, { DhTimeZone.GMTm8C, "UTC +08:00" }, { DhTimeZone.GMTm9T, "UTC +09:00" },
            { DhTimeZone.GMTm9TM30H, "UTC +09:30" }, { DhTimeZone.GMTm10VLAD, "UTC +10:00" }, { DhTimeZone.GMTm11S, "UTC +11:00" },
            { DhTimeZone.GMTm12F, "UTC +12:00" }, { DhTimeZone.GMTm13NS, "UTC +13:00" }, { DhTimeZone.GMTp1V, "UTC -01:00" },
            { DhTimeZone.GMTp2AC, "UTC -02:00" }, { DhTimeZone.GMTp3B, "UTC -03:00" }, { DhTimeZone.GMTp3BM30H, "UTC -03:30" },
            { DhTimeZone.GMTp4A, "UTC -04:00" }, { DhTimeZone.GMTp5E, "UTC -05:00" }, { DhTimeZone.GMTp6C, "UTC -06:00" },
            { DhTimeZone.GMTp7M, "UTC -07:00" }, { DhTimeZone.GMTp8P, "UTC -08:00" }, { DhTimeZone.GMTp9Y, "UTC -09:00" },
            { DhTimeZone.GMTp10H, "UTC -10:00" }, { DhTimeZone.GMTp11N, "UTC -11:00" }, { DhTimeZone.GMTp12I, "UTC -12:00" }
        };

        /// <summary>
        /// Map of resolutions.
        /// </summary>
        private readonly Dictionary<byte, Resolution> _resolutionMap = new Dictionary<byte, Resolution>
        {
	        { 0, new Resolution( "704;576", "704;480" ) },
	        { 1, new Resolution( "352;576", "352;480" ) },
	        { 2, new Resolution( "704;288", "704;240" ) },
	        { 3, new Resolution( "352;288", "352;240" ) },
	        { 4, new Resolution( "176;144", "176;120" ) },
	        { 5, new Resolution( "640;480", null ) },
	        { 6, new Resolution( "320;240", null ) },
	        { 7, new Resolution( "480;480", null ) },
	        { 8, new Resolution( "160;128", null ) },
	        { 9, new Resolution( "800;592", null ) },
	        { 10, new Resolution( "1024;768", null ) },
	        { 11, new Resolution( "1280;800", null ) },
	        { 12, new Resolution( "1280;1024", null ) },
	        { 13, new Resolution( "1600;1024", null ) },
	        { 14, new Resolution( "1600;1200", null ) },
	        { 15, new Resolution( "1920;1200", null ) },
	        { 16, new Resolution( "240;192", null ) },
	        { 17, new Resolution( "1280;720", null ) },
	        { 18, new Resolution( "1920;1080", null ) },
	        { 19, new Resolution( "1280;960", null ) },
	        { 20, new Resolution( "1872;1408", null ) },
	        { 21, new Resolution( "3744;1408", null ) },
	        { 22, new Resolution( "2048;1536", null ) },
	        { 23, new Resolution( "2432;2050", null ) },
	        { 24, new Resolution( "1216;1024", null ) },
	        { 25, new Resolution( "1408;1024", null ) },
	        { 26, new Resolution( "3296;2472", null ) },
	        { 27, new Resolution( "2560;1920", null ) },

	        { 28, new Resolution( "960;576", "960;480" ) },
	        { 29, new Resolution( "960;720", null ) },
	        { 30, new Resolution( "640;360", null ) },
	        { 31, new Resolution( "320;180", null ) },
	        { 32, new Resolution( "160;90", null ) }
        };

	    public DahuaDeviceSettings( IDahuaSettingsHolder settingsHolder ) : base( settingsHolder )
	    {
	    }

	    /// <summary>
	    /// Identifies these settings to the base class as belonging to the Dahua vendor.
	    /// </summary>
	    protected override int VendorId => (int)Vendor.Dahua;

	    /// <summary>
	    /// Builds the device summary from the NetDeviceInfo already held for the device, plus
	    /// device queries for system attributes, ports, firmware version and per-stream RTSP links.
	    /// </summary>
	    protected override DeviceInformationResult GetDeviceInformationInternal( ISessionStartResult<int> sessionStartResult, CancellationToken token )
        {
            var watch = new Stopwatch();
            watch.Start();
            var deviceInfo = sessionStartResult.SessionKey.DeviceInfo;
            var settingsInfo = new DeviceInformationInfo(deviceInfo);

            try
            {
		        // Read from the holder only; no device query is made for this struct.
		        var devNetInfo = GetNetDeviceInfo( deviceInfo.Guid );

		        // A value equal to a default-constructed NetDeviceInfo means nothing usable was
		        // stored, so a failed result with zero elapsed time is returned before any device
		        // call.
		        if ( devNetInfo.Equals( new NetDeviceInfo() ) )
	            {
	                var failedTask = new TaskExecuteResult(TimeSpan.Zero, PluginResource.DeviceSettings_SessionStartResultNotUnpacking);
	                return new DeviceInformationResult( settingsInfo, null, failedTask );
	            }
        
                var alarmInNumber = devNetInfo.alarmInPortNum;
                var alarmOutNumber = devNetInfo.alarmOutPortNum;
                var channelsNumber = devNetInfo.channelNum;
                var serial = DefaultBytesToString(devNetInfo.serial);
                var macAddress = GetMacAddress(deviceInfo.Ip);

                var sysInfo = GetSystemSettings( sessionStartResult.SessionId, deviceInfo.Guid );

		        // StreamCap is cast straight to StreamTypes, so the two must share numbering; the
		        // stream list built from it is both reported and used to build RTSP links.
		        var streamType = (StreamTypes)sysInfo.DspEncodeCap.StreamCap;
	            var streamsList = GetStreamList(streamType);
                var deviceType = ConvertDeviceType(sysInfo.netDeviceType);

                var productType = DefaultBytesToString(sysInfo.DevModelType);

                // These three helpers catch their own exceptions and fall back to 0, 554 and an
                // empty string. A device that rejects one of these queries therefore still yields
                // a successful information result.
                var httpPort = GetHttpPort( sessionStartResult.SessionId, deviceInfo.Guid );
                var rtspPort = GetRtspPort( sessionStartResult.SessionId, deviceInfo.Guid );
                var firmwareVersion = GetFirmwareVersion( sessionStartResult.SessionId, deviceInfo.Guid );

                // Cancellation is checked only here, after every configuration query and before
                // building RTSP links, so a cancel during the earlier calls still waits for them
                // to finish.
                if (token.IsCancellationRequested)
                {
                    return GetDeviceInformationCancelOperationMessage(deviceInfo, watch.Elapsed);
                }

                var rtspLinks = FillRtspLinks( sessionStartResult, token, channelsNumber, rtspPort, streamsList, deviceInfo );
                
                // deviceType is passed twice, once as the enum and once as its integer value.
                var deviceInitResult = new DeviceInitializationResult(alarmInNumber, alarmOutNumber,
                    channelsNumber, deviceType, serial, streamsList, rtspLinks, (int)deviceType, macAddress, productType,
                    httpPort, rtspPort, firmwareVersion);

                var executeResult = new TaskExecuteResult(watch.Elapsed);
                return new DeviceInformationResult(settingsInfo, deviceInitResult, executeResult);
            }

            catch (Exception ex)
            {
                // Any failure not absorbed above, for example from GetSystemSettings, is logged
                // and reported with the elapsed time and a null initialization result.
                var message = string.Format(PluginResource.SessionSettingError, settingsInfo.DeviceInfo, ex.Message);
                _logger.Error(message);

                var failedTask = new TaskExecuteResult(watch.Elapsed, message);
                return new DeviceInformationResult( settingsInfo, null, failedTask );
            }

            finally
            {
                watch.Stop();
            }
        }

	    /// <summary>
	    /// Reports whether PTZ is available on a channel; the remaining arguments of
	    /// PtzInitializationResult are fixed values, not read from the device.
	    /// </summary>
	    public override PtzInformationResult GetPtzInformationInternal( ISessionStartResult<int> sessionStartResult, PtzInformationInfo ptzInfo, CancellationToken token )
        {
	        var watch = new Stopwatch();
	        watch.Start();

	        try
	        {
		        bool isActivated;

		        // Devices flagged IsRegistrator count as PTZ-capable without a query. For other
		        // devices the channel's production definition decides: bPtz equal to 1 means
		        // active and any other value inactive.
		        if (ptzInfo.DeviceInfo.IsRegistrator)
		        {
		            isActivated = true;
		        }
		        else
		        {
		            var deviceProductionDefinition = GetProductionSettings(sessionStartResult.SessionId, ptzInfo.DeviceInfo.Guid, ptzInfo.ChannelNumber);
		            isActivated = (deviceProductionDefinition.bPtz == 1);
		        }

				var ptzInit = new PtzInitializationResult(isActivated, 1, 8, 1, 80, 0, 7, 1);
		        var executeResult = new TaskExecuteResult(watch.Elapsed);
				return new PtzInformationResult(ptzInfo, ptzInit, executeResult);
	        }

	        catch (Exception ex)
	        {
		        var message = string.Format(PluginResource.SessionSettingError, ptzInfo.DeviceInfo, ex.Message);
		        _logger.Error(message);

				var executeResult = new TaskExecuteResult(watch.Elapsed, message);
				// On any failure PTZ is reported inactive with zeroed values, so callers still
				// receive an initialization object rather than null.
				return new PtzInformationResult(ptzInfo, new PtzInitializationResult( false, 0, 0, 0, 0, 0, 0, 1), executeResult);
	        }

	        finally
	        {
		        watch.Stop();
	        }

	    }
        /// <summary>
        /// Builds the live-view URL purely from the request data, without contacting the device, so
        /// there is no device call to fail and the duration is reported as a fixed 1 ms.
        /// </summary>
        public override RtspInformationResult GetStreamRtspLinkInternal( ISessionStartResult<int> session, RtspInformationInfo rtspInformationInfo, CancellationToken token )
	    {
	        var login = rtspInformationInfo.DeviceInfo.AutorizationInfo.Login;
	        var password = rtspInformationInfo.DeviceInfo.AutorizationInfo.Password;
	        var ip = rtspInformationInfo.DeviceInfo.Ip;
	        var rtspPort = rtspInformationInfo.RtspPort;
	        var channelNumber = rtspInformationInfo.ChannelNumber;
	        var devStream = (int) rtspInformationInfo.StreamType;

            //channel=1&subtype=0.

	        var authString = string.Format( "{0}:{1}@", login, password );
	        // Channel numbers are zero-based here and one-based in the URL, and subtype is the
	        // stream type's integer value minus one. For channel 2 and a stream type whose value
	        // is 1, the query becomes channel=3&subtype=0, with the credentials placed before the
	        // host as login:password@.
	        var rtspLink = $"rtsp://{authString}{ip}:{rtspPort}/cam/realmonitor?channel={channelNumber + 1}&subtype={devStream - 1}";

					return new RtspInformationResult( rtspInformationInfo, rtspLink, new TaskExecuteResult(TimeSpan.FromMilliseconds(1)));
	    }

	    /// <summary>
	    /// Reads the main and extra stream encoding of one channel. The channel struct is always
	    /// re-queried with caching off, while the system attributes may come from the holder.
	    /// </summary>
	    protected override SettingsInformationResult GetEncodingInformationInternal( ISessionStartResult<int> session, SettingsInformationInfo settingsInfo, CancellationToken token )
        {
            var watch = new Stopwatch();
            watch.Start();

            try
            {
                var encodeSetting = GetChannelEncodeSetting(session.SessionId, settingsInfo.DeviceInfo.Guid, settingsInfo.ChannelNumber);

                var systemAttr = GetSystemSettings(session.SessionId, settingsInfo.DeviceInfo.Guid);

                // byVideoStandard equal to 1 selects the NTSC form of each resolution string; any
                // other value selects the other form.
                var isNtsc = systemAttr.byVideoStandard == 1;
                
                var encodeSettingResult = GetSettingsInitializationResult(encodeSetting, isNtsc);

                var executeResult = new TaskExecuteResult(watch.Elapsed);
                return new SettingsInformationResult(settingsInfo, encodeSettingResult, executeResult);
            }

            catch (Exception ex)
            {
                var message = string.Format( PluginResource.SessionSettingError, settingsInfo.DeviceInfo, ex.Message);
                _logger.Error(message);

                var failedTask = new TaskExecuteResult(watch.Elapsed, message);
                // Failures return an empty settings dictionary together with the error text, never
                // a null settings object.
                return new SettingsInformationResult(settingsInfo, new SettingsInitializationResult(new Dictionary<string, string>()), failedTask);
            }

            finally
            {
                watch.Stop();
            }
        }

        /// <summary>
        /// Applies one settings dictionary to every requested channel independently and produces
        /// one SetSettingsResult per channel.
        /// </summary>
        protected override SetSettingsInformationResult SetEncodingInformationInternal( ISessionStartResult<int> session, SetSettingsInformationInfo setSettingsInfo, CancellationToken token )
        {
            var watch = new Stopwatch();
            watch.Start();

            var setResults = new List<SetSettingsResult>();

            try
            {
                foreach ( var channelNumber in setSettingsInfo.ChannelsNumbers )
                {
                    // Only SDK wrapper exceptions are caught per channel, so one channel rejecting
                    // its write does not stop the rest; that channel's result carries the
                    // wrapper's error number.
                    try
                    {
                        var systemAttr = GetSystemSettings(session.SessionId, setSettingsInfo.DeviceInfo.Guid);
                        // Called for its side effect: with caching off it stores the channel's
                        // current struct in the holder, and SetChannelEncodeSettings then reads
                        // that struct back as the base to modify.
                        var encodeSetting =GetChannelEncodeSetting(session.SessionId, setSettingsInfo.DeviceInfo.Guid, channelNumber);
          
                        var isNtsc = systemAttr.byVideoStandard == 1;

                        SetChannelEncodeSettings(session.SessionId, setSettingsInfo.DeviceInfo.Guid, setSettingsInfo.SettingsCollection, channelNumber, isNtsc);

                        setResults.Add(new SetSettingsResult(setSettingsInfo.DeviceInfo.Guid, channelNumber, true, 0, ""));
                    }

                    catch (GarvolixVssSdkWrapperException ex)
                    {
                        var message = string.Format(PluginCoreResources.BaseDeviceSettings_SessionSettingChannelError, setSettingsInfo.DeviceInfo, ex.Message, ex.ErrorNumber);
                        _logger.Error(message);

                        setResults.Add(new SetSettingsResult(setSettingsInfo.DeviceInfo.Guid, channelNumber, false, ex.ErrorNumber, ex.Message));
                    }
                }
                var setSettingsInitResult = new SetSettingsInitializationResult( setResults );
                var failedTask = new TaskExecuteResult(watch.Elapsed);

                return new SetSettingsInformationResult( setSettingsInfo, setSettingsInitResult, failedTask );
            }

            catch (Exception exception)
            {
                // Any other exception ends up here, for example an OverflowException from a
                // framerate above 255 in FillEncodeStruct. The collected per-channel results are
                // replaced by a new list that marks every requested channel failed with error
                // number 0, including channels already written.
                var message = string.Format(PluginResource.SessionSettingError, setSettingsInfo.DeviceInfo, exception.Message);
                _logger.Error(message);

                var failedTask = new TaskExecuteResult(watch.Elapsed, message);

                var setResult = setSettingsInfo.ChannelsNumbers.Select(channelNumber =>
                    new SetSettingsResult(setSettingsInfo.DeviceInfo.Guid, channelNumber, false, 0, ExceptionMessage(exception))).ToList();

                return new SetSettingsInformationResult( setSettingsInfo, new SetSettingsInitializationResult( setResult ), failedTask );
            }

            finally
            {
                watch.Stop();
            }
        }

        /// <summary>
        /// Lists the device's user names under SettingsKeys.UserList, always re-reading the user
        /// table from the device.
        /// </summary>
        protected override SettingsInformationResult GetAccountInformationInternal( ISessionStartResult<int> session,
							SettingsInformationInfo settingsInfo, CancellationToken token )
        {
            var watch = new Stopwatch();
            watch.Start();

            try
            {
                var usersInfo = GetUserSettings(session.SessionId, settingsInfo.DeviceInfo.Guid, false);

                var usernamesList = GetSettingsInitializationResult(usersInfo);

                var executeResult = new TaskExecuteResult(watch.Elapsed);
                return new SettingsInformationResult(settingsInfo, usernamesList, executeResult);
            }

            catch (Exception ex)
            {
                var message = string.Format(PluginResource.SessionSettingError, settingsInfo.DeviceInfo, ex.Message);
                _logger.Error(message);

                var failedTask = new TaskExecuteResult(watch.Elapsed, message);
                return new SettingsInformationResult(settingsInfo, new SettingsInitializationResult(new Dictionary<string, string>()), failedTask);
            }

            finally
            {
                watch.Stop();
            }
        }


	    /// <summary>
	    /// Creates one device-wide account; the single result entry uses channel 0.
	    /// </summary>
	    protected override SetSettingsInformationResult CreateUserInternal( ISessionStartResult<int> session, SetSettingsInformationInfo setSettingsInfo,
		    CancellationToken token )
	    {
            var watch = new Stopwatch();
            watch.Start();

            var setResults = new List<SetSettingsResult>();

            try
            {
                // With caching off, this refreshes the holder's UserManageInfoEx, which CreateUser
                // reads to copy the rights table, so this call must come first.
                var usersInfo = GetUserSettings(session.SessionId, setSettingsInfo.DeviceInfo.Guid, false);
                CreateUser(session.SessionId, setSettingsInfo.DeviceInfo.Guid, setSettingsInfo.SettingsCollection);

                setResults.Add(new SetSettingsResult(setSettingsInfo.DeviceInfo.Guid, 0, true, 0, ""));
                var setSettingsInitResult = new SetSettingsInitializationResult( setResults );
                var failedTask = new TaskExecuteResult(watch.Elapsed);

                return new SetSettingsInformationResult( setSettingsInfo, setSettingsInitResult, failedTask );
            }

            catch (Exception ex)
            {
                var message = string.Format(PluginResource.SessionSettingError, setSettingsInfo.DeviceInfo, ex.Message);
                _logger.Error(message);

                setResults.Add(new SetSettingsResult(setSettingsInfo.DeviceInfo.Guid, 0, false, 0, ExceptionMessage(ex)));
                var failedTask = new TaskExecuteResult(watch.Elapsed, message);
                return new SetSettingsInformationResult( setSettingsInfo, new SetSettingsInitializationResult( setResults ), failedTask );
            }

            finally
            {
                watch.Stop();
            }
        }

	    /// <summary>
	    /// Changes a user's password using the old and new values from the request; no prior read
	    /// is made because both user structs are built from the request alone.
	    /// </summary>
	    protected override SetSettingsInformationResult UpdateUserPasswordInternal( ISessionStartResult<int> session, SetSettingsInformationInfo setSettingsInfo,
		    CancellationToken token )
	    {
            var watch = new Stopwatch();
            watch.Start();

            var setResults = new List<SetSettingsResult>();

            try
            {
                UpdateUserPassword(session.SessionId, setSettingsInfo.SettingsCollection);

                setResults.Add(new SetSettingsResult(setSettingsInfo.DeviceInfo.Guid, 0, true, 0, ""));
                var setSettingsInitResult = new SetSettingsInitializationResult( setResults );
                var failedTask = new TaskExecuteResult(watch.Elapsed);

                return new SetSettingsInformationResult( setSettingsInfo, setSettingsInitResult, failedTask );
            }

            catch (Exception ex)
            {
                var message = string.Format(PluginResource.SessionSettingError, setSettingsInfo.DeviceInfo, ex.Message);
                _logger.Error(message);

                setResults.Add(new SetSettingsResult(setSettingsInfo.DeviceInfo.Guid, 0, false, 0, ExceptionMessage(ex)));
                var failedTask = new TaskExecuteResult(watch.Elapsed, message);
                return new SetSettingsInformationResult( setSettingsInfo, new SetSettingsInitializationResult( setResults ), failedTask );
            }

            finally
            {
                watch.Stop();
            }
        }


        /// <summary>
        /// Returns date, time, time zone and NTP configuration; both structs are re-queried from
        /// the device.
        /// </summary>
        protected override SettingsInformationResult GetTimeInformationInternal( ISessionStartResult<int> session, SettingsInformationInfo settingsInfo, CancellationToken token )
        {
            var watch = new Stopwatch();
            watch.Start();

            try
            {
                var timeInfo = GetTimeSettings(session.SessionId, settingsInfo.DeviceInfo.Guid);
                var ntpInfo = GetNtpSettings(session.SessionId, settingsInfo.DeviceInfo.Guid);

                var timeSettingsResult = GetSettingsInitializationResult(timeInfo, ntpInfo);

                var executeResult = new TaskExecuteResult(watch.Elapsed);
                return new SettingsInformationResult(settingsInfo, timeSettingsResult, executeResult);
            }

            catch (Exception ex)
            {
                var message = string.Format(PluginResource.SessionSettingError, settingsInfo.DeviceInfo, ex.Message);
                _logger.Error(message);

                var failedTask = new TaskExecuteResult(watch.Elapsed, message);
                return new SettingsInformationResult( settingsInfo, new SettingsInitializationResult( new Dictionary<string, string>() ), failedTask );
            }

            finally
            {
                watch.Stop();
            }
        }


        /// <summary>
        /// Writes the clock and then the NTP configuration as two separate device calls. If the NTP
        /// write fails after the clock write succeeded, the whole operation is still reported as
        /// failed.
        /// </summary>
        protected override SetSettingsInformationResult SetTimeInternal( ISessionStartResult<int> session, SetSettingsInformationInfo setSettingsInfo, CancellationToken token )
        {
            var watch = new Stopwatch();
            watch.Start();

            var setResults = new List<SetSettingsResult>();

            try
            {
                UpdateTime(setSettingsInfo);

                // Each Get with caching off refreshes the holder entry that the following Set
                // reads and edits, so each Get must precede its Set.
                var timeInfo = GetTimeSettings(session.SessionId, setSettingsInfo.DeviceInfo.Guid);
                SetTimeSettings(session.SessionId, setSettingsInfo.DeviceInfo.Guid, setSettingsInfo.SettingsCollection);
                var ntpInfo = GetNtpSettings(session.SessionId, setSettingsInfo.DeviceInfo.Guid);
                SetNtpSettings(session.SessionId, setSettingsInfo.DeviceInfo.Guid, setSettingsInfo.SettingsCollection);

                setResults.Add(new SetSettingsResult(setSettingsInfo.DeviceInfo.Guid, 0, true, 0, ""));
                var setSettingsInitResult = new SetSettingsInitializationResult( setResults );
                var failedTask = new TaskExecuteResult(watch.Elapsed);

                return new SetSettingsInformationResult( setSettingsInfo, setSettingsInitResult, failedTask );
            }

            catch (Exception ex)
            {
                var message = string.Format(PluginResource.SessionSettingError, setSettingsInfo.DeviceInfo, ex.Message);
                _logger.Error(message);

                setResults.Add(new SetSettingsResult(setSettingsInfo.DeviceInfo.Guid, 0, false, 0, ExceptionMessage(ex)));
                var failedTask = new TaskExecuteResult(watch.Elapsed, message);
                return new SetSettingsInformationResult( setSettingsInfo, new SetSettingsInitializationResult( setResults ), failedTask );
            }

            finally
            {
                watch.Stop();
            }
        }
        
        protected override SetSettingsInformationResult SetNtpInternal( ISessionStartResult<int> session, SetSettingsInformationInfo setSettingsInfo, CancellationToken token )
        {
            var watch = new Stopwatch();
            watch.Start();

            var setResults = new List<SetSettingsResult>();

            try
            {
                // Same refresh-then-edit order as SetTimeInternal, limited to the NTP struct.
                var ntpInfo = GetNtpSettings(session.SessionId, setSettingsInfo.DeviceInfo.Guid);
                SetNtpSettings(session.SessionId, setSettingsInfo.DeviceInfo.Guid, setSettingsInfo.SettingsCollection);

                setResults.Add(new SetSettingsResult(setSettingsInfo.DeviceInfo.Guid, 0, true, 0, ""));
                var ntpSettingsInitResult = new SetSettingsInitializationResult( setResults );
                var failedTask = new TaskExecuteResult(watch.Elapsed);
                return new SetSettingsInformationResult( setSettingsInfo, ntpSettingsInitResult, failedTask );
            }

            catch (Exception ex)
            {
                var message = string.Format(PluginResource.SessionSettingError, setSettingsInfo.DeviceInfo, ex.Message);
                _logger.Error(message);

                // In this path the per-item result has an empty message; the error text appears
                // only in the task result.
                setResults.Add(new SetSettingsResult(setSettingsInfo.DeviceInfo.Guid, 0, false, 0, ""));
                var failedTask = new TaskExecuteResult(watch.Elapsed, message);
                return new SetSettingsInformationResult( setSettingsInfo, new SetSettingsInitializationResult( setResults ), failedTask );
            }

            finally
            {
                watch.Stop();
            }
        }
        
        /// <summary>
        /// Returns the automatic reboot day and hour as strings.
        /// </summary>
        protected override SettingsInformationResult GetMaintenanceInternal(ISessionStartResult<int> session, SettingsInformationInfo settingsInfo, CancellationToken token)
        {
            var watch = new Stopwatch();
            watch.Start();

            try
            {
                var maintenanceInfo = GetMaintenanceSettings(session.SessionId, settingsInfo.DeviceInfo.Guid);
                var maintenanceResult = GetSettingsInitializationResult(maintenanceInfo);

                var executeResult = new TaskExecuteResult(watch.Elapsed);
                return new SettingsInformationResult(settingsInfo, maintenanceResult, executeResult);
            }

            catch (Exception ex)
            {
                var message = string.Format(PluginResource.SessionSettingError, settingsInfo.DeviceInfo, ex.Message);
                _logger.Error(message);

                var failedTask = new TaskExecuteResult(watch.Elapsed, message);
                return new SettingsInformationResult(settingsInfo, new SettingsInitializationResult(new Dictionary<string, string>()), failedTask);
            }

            finally
            {
                watch.Stop();
            }
        }

        protected override SetSettingsInformationResult SetMaintenanceInternal(ISessionStartResult<int> session, SetSettingsInformationInfo setSettingsInfo, CancellationToken token)
        {
            var watch = new Stopwatch();
            watch.Start();

            var setResults = new List<SetSettingsResult>();

            try
            {
                // The returned struct is discarded; the call only refreshes the holder, so
                // SetMaintenanceSettings edits the device's current values.
                GetMaintenanceSettings(session.SessionId, setSettingsInfo.DeviceInfo.Guid);
                SetMaintenanceSettings(session.SessionId, setSettingsInfo.DeviceInfo.Guid, setSettingsInfo.SettingsCollection);

                setResults.Add(new SetSettingsResult(setSettingsInfo.DeviceInfo.Guid, 0, true, 0, ""));
                var maintenanceSettingsInitResult = new SetSettingsInitializationResult( setResults );
                var failedTask = new TaskExecuteResult(watch.Elapsed);
                return new SetSettingsInformationResult( setSettingsInfo, maintenanceSettingsInitResult, failedTask );
            }

            catch (Exception ex)
            {
                var message = string.Format(PluginResource.SessionSettingError, setSettingsInfo.DeviceInfo, ex.Message);
                _logger.Error(message);

                setResults.Add(new SetSettingsResult(setSettingsInfo.DeviceInfo.Guid, 0, false, 0, ExceptionMessage(ex)));
                var failedTask = new TaskExecuteResult(watch.Elapsed, message);
                return new SetSettingsInformationResult( setSettingsInfo, new SetSettingsInitializationResult( setResults ), failedTask );
            }

            finally
            {
                watch.Stop();
            }
        }
        
        ///<summary>
        ///Get device common information
        ///</summary>
        private NetDeviceInfo GetNetDeviceInfo( Guid deviceGuid )
        {
	        // Only looks in the holder; unlike the other getters it never falls back to a device
	        // query.
	        var keySettings = new KeySettings( typeof (NetDeviceInfo), deviceGuid, null, null );
	        return _settingsHolder.GetByKey<NetDeviceInfo>( keySettings );
        }

        ///<summary>
        ///Get Product Definition settings
        ///</summary>
        private DhProductionDefinition GetProductionSettings( int sessionId, Guid deviceGuid, int channelNumber)
        {
	        // Cached per device and channel; on a miss the production definition is queried from
	        // the device and stored under this key.
	        var keySettings = new KeySettings( typeof(DhProductionDefinition), deviceGuid, channelNumber );
	        var settings = _settingsHolder.GetByKey<DhProductionDefinition>( keySettings );

	        if ( settings != null )
	        {
		        return settings;
	        }

	        var prodDef = DhClient.QueryProductionDefinition( sessionId );

	        _settingsHolder.AddOrUpdate( keySettings, prodDef );

            return DhClient.QueryProductionDefinition( sessionId );
        }

        ///<summary>
        ///Get DHDEV_SYSTEM_ATTR_CFG settings
        ///</summary>
        private DhdevSystemAttrCfg GetSystemSettings( int sessionId, Guid deviceGuid )
        {
            // Uses the cached copy when a non-default one exists, so the device is queried at most
            // once for as long as the holder keeps the entry.
            const DevConfigCommand type = DevConfigCommand.SystemInfo;
            return GetSettings<DhdevSystemAttrCfg>(type, sessionId, deviceGuid);
        }

        ///<summary>
        ///Get DHDEV_NET_CFG settings
        ///</summary>
        private DhdevNetCfg GetNetSettings(int sessionId, Guid deviceGuid)
        {
            // Cached like the system settings; only HttpPort is used, read through GetHttpPort.
            const DevConfigCommand type = DevConfigCommand.NetCfg;
            return GetSettings<DhdevNetCfg>(type, sessionId, deviceGuid);
        }

        ///<summary>
        ///Get RTSP settings
        ///</summary>
        private DhdevRtspCfg GetRtspSettings(int sessionId, Guid deviceGuid)
        {
	        // The text-format RTSP configuration is read into a 32 KB buffer and then parsed into
	        // CfgRtspInfoOut. Unlike the struct getters, this result is not stored in the holder,
	        // so each call queries the device.
	        var outBuffer = new StringBuilder( 32 * 1024 );
	        var retLength = 0;
	        DhClient.GetNewDevConfig( sessionId, "RTSP", INVALID_CHANNEL, outBuffer, ref retLength );

	        var rtspInfo = GetStructure<CfgRtspInfoOut>((ptr, structSize) =>
	        {
		        var actualSize = 0;
		        DhClient.ParseData( "RTSP", outBuffer, ptr, (uint) structSize, ref actualSize);
		        return (uint) actualSize;
	        });
				
	        // Only the port is kept, narrowed to ushort; GetRtspPort turns a 0 here into 554.
	        var retRtspInfo = new DhdevRtspCfg {Port = (ushort) rtspInfo.nPort};

	        return retRtspInfo;
        }

        ///<summary>
        ///Get DHDEV_VERSION_INFO settings
        ///</summary>
        private DhdevVersionInfo GetVersionInfo(int sessionId, Guid deviceGuid)
        {
            // Goes through GetDeviceState, which always prefers a non-default cached copy.
            const DhDevState type = DhDevState.VersionBsp;
            return GetDeviceState<DhdevVersionInfo>(type, sessionId, deviceGuid);
        }

        ///<summary>
        ///Get channel encode settings
        ///</summary>
        private DhdevChannelCfg GetChannelEncodeSetting(int sessionId, Guid deviceGuid, int channelNumber)
        {
            // Caching is off, so every read returns live channel settings and refreshes the holder
            // entry that SetChannelEncodeSettings later edits.
            const DevConfigCommand type = DevConfigCommand.SourceColor;
	        return GetSettings<DhdevChannelCfg>(type, sessionId, deviceGuid, channelNumber, false);
        }

        ///<summary>
        ///Save edited settings
        ///</summary>
        private void SetChannelEncodeSettings(int sessionId, Guid deviceGuid, IDictionary<string, string> encodingSetInfo, int channelNumber,
	        bool isNtsc )
        {
	        // Reads the struct left in the holder by GetChannelEncodeSetting, so this must follow
	        // that call for the same device and channel.
	        var keySettings = new KeySettings(typeof (DhdevChannelCfg), deviceGuid, channelNumber);
	        var encodeTemp = _settingsHolder.GetByKey<DhdevChannelCfg>(keySettings);

            FillEncodeStruct(ref encodeTemp, encodingSetInfo, isNtsc);

            const DevConfigCommand type = DevConfigCommand.SourceColor;
	        // Written with the same SourceColor command and channel that were used for reading.
	        SetSettings( type, encodeTemp, sessionId, channelNumber );
        }

        /// <summary>
        /// Builds the new account from the request's user name and new password with an empty third
        /// field. It copies the device's rights table, as cached by GetUserSettings, into the new
        /// user.
        /// </summary>
        private void CreateUser(int sessionId, Guid deviceGuid, IDictionary<string, string> settings)
        {
            var keySettings = new KeySettings(typeof(UserManageInfoEx), deviceGuid);
            var userInfo = _settingsHolder.GetByKey<UserManageInfoEx>(keySettings);

            var username = ExtractValue(SettingsKeys.UserName, settings);
            var password = ExtractValue(SettingsKeys.UserNewPassword, settings);
            var userInfoEx = new UserInfoEx(username, password, string.Empty);
            userInfoEx.dwRightNum = userInfo.dwRightNum;
            
            // Copies as many right IDs as the device's own dwRightNum, so the new user receives
            // every right listed in the cached table.
            for (var i = 0; i < userInfo.dwRightNum; i++)
            {
                userInfoEx.rights[i] = userInfo.rightList[i].dwID;
            }

            // An empty UserInfoEx fills the second struct slot for the Add command.
            SetUserInfo(UserOperationCommands.Add, sessionId, userInfoEx, new UserInfoEx());
        }

        private void UpdateUserPassword(int sessionId, IDictionary<string, string> settings)
        {
            var userName = ExtractValue(SettingsKeys.UserName, settings);
            var oldPassword = ExtractValue(SettingsKeys.UserOldPassword, settings);
            var newPassword = ExtractValue(SettingsKeys.UserNewPassword, settings);

            // The current name and old password go into the second struct and the new password
            // into the first, matching the main and sub order in which SetUserInfo passes them to
            // OperateUserInfoEx.
            var userInfo = new UserInfoEx(userName, oldPassword, string.Empty);
            var userInfoEx = new UserInfoEx(string.Empty, newPassword, string.Empty);

            SetUserInfo(UserOperationCommands.UserModifyPassword, sessionId, userInfoEx, userInfo);
        }

        /// <summary>
        /// Get time settings
        /// </summary>
        private NetTime GetTimeSettings(int sessionId, Guid deviceGuid)
        {
            // Caching off, so the clock read is always current and the holder is refreshed for
            // SetTimeSettings.
            const DevConfigCommand type = DevConfigCommand.TimeCfg;
            return GetSettings<NetTime>(type, sessionId, deviceGuid, null, false);
        }

        /// <summary>
        /// Edit time settings
        /// </summary>
        private void SetTimeSettings(int sessionId, Guid deviceGuid, IDictionary<string, string> settings)
        {
	        const DevConfigCommand type = DevConfigCommand.TimeCfg;
	        // Edits the NetTime that SetTimeInternal just refreshed in the holder; fields other
	        // than date and time keep the device's values.
	        var keySettings = new KeySettings(typeof(NetTime), deviceGuid);
	        var timeInfo = _settingsHolder.GetByKey<NetTime>(keySettings);

	        // The time is parsed using the current culture; the date is parsed in the "dd.MM.yyyy"
	        // form first, then the current culture. Only the hour, minute and
	        // second are taken from the time value, and only the year, month and day from the date
	        // value.
	        var dateTime = Convert.ToDateTime(ExtractValue(SettingsKeys.Time, settings));
	        timeInfo.Hour = (uint) dateTime.Hour;
	        timeInfo.Minute = (uint) dateTime.Minute;
	        timeInfo.Second = (uint) dateTime.Second;

	        dateTime = ParseDate(ExtractValue(SettingsKeys.Date, settings));
                timeInfo.Year = (uint)dateTime.Year;
                timeInfo.Month = (uint)dateTime.Month;
                timeInfo.Day = (uint)dateTime.Day;

	        // Written without a channel, so -1 is sent as the channel argument.
	        SetSettings(type, timeInfo, sessionId);
        }

        /// <summary>
        /// Get NTP settings
        /// </summary>
        private DhdevNtpCfg GetNtpSettings(int sessionId, Guid deviceGuid)
        {
            // Caching off for the same reason as the time read: SetNtpSettings edits the holder
            // copy this leaves behind.
            const DevConfigCommand type = DevConfigCommand.NtpCfg;
            return GetSettings<DhdevNtpCfg>(type, sessionId, deviceGuid, null, false);     
        }

        /// <summary>
        /// Edit NTP settings
        /// </summary>
        private void SetNtpSettings(int sessionId, Guid deviceGuid, IDictionary<string, string> settings)
        {
	        const DevConfigCommand type = DevConfigCommand.NtpCfg;
	        var keySettings = new KeySettings(typeof(DhdevNtpCfg), deviceGuid);
	        var ntpInfo = _settingsHolder.GetByKey<DhdevNtpCfg>(keySettings);

	        // Only the exact strings NTP and CLIENT change the struct; any other value writes the
	        // current struct back unchanged. For NTP the server is always stored as a domain name,
	        // and a null port string converts to 0.
	        var timeAction = ExtractValue(SettingsKeys.TimeAction, settings);

	        if (timeAction == "NTP")
	        {
		        ntpInfo.domainName = ExtractValue( SettingsKeys.NtpServer, settings );
		        ntpInfo.type = NtpType.Domain;
		        ntpInfo.enable = true;
		        ntpInfo.hostPort = Convert.ToInt32( ExtractValue( SettingsKeys.NtpPort, settings ) );
	        }

	        if ( timeAction == "CLIENT" )
	        {
		        ntpInfo.enable = false;
		        // Reverse lookup by display string: "UTC +03:00" gives GMTm3M, and a string not in
		        // the map yields the default DhTimeZone value.
		        ntpInfo.timeZone =
			        _timeZoneDictionary.FirstOrDefault(
				        x => x.Value.Equals( ExtractValue( SettingsKeys.TimeZone, settings ) ) ).Key;
	        }               

	        SetSettings(type, ntpInfo, sessionId);
        }

        ///<summary>
        ///Get record settings
        ///</summary>
        private DhdevRecordCfg GetRecordSettings(int sessionId, Guid deviceGuid, int channelNumber)
        {
            // Reads one channel's recording configuration with caching off.
            const DevConfigCommand type = DevConfigCommand.RecordCfg;
            return GetSettings<DhdevRecordCfg>(type, sessionId, deviceGuid, channelNumber, false);
        }

        private DhdevAutomtCfg GetMaintenanceSettings(int sessionId, Guid deviceGuid)
        {
            // Caching off, so the maintenance read always shows the device's current schedule and
            // the setter always edits it.
            const DevConfigCommand type = DevConfigCommand.AutoMaintainCfg;
            return GetSettings<DhdevAutomtCfg>( type, sessionId, deviceGuid, null, false );
        }

        /// <summary>
        /// Edit maintenance settings
        /// </summary>
        private void SetMaintenanceSettings(int sessionId, Guid deviceGuid, IDictionary<string, string> settings)
        {
            var keySettings = new KeySettings(typeof( DhdevAutomtCfg ), deviceGuid);
            var maintenanceInfo = _settingsHolder.GetByKey<DhdevAutomtCfg>(keySettings);

            var maintenanceTime = ExtractValue(SettingsKeys.MaintenanceTime, settings);

            // The day string is converted to an integer and cast straight to RebootDayType, the
            // inverse of the integer written by the maintenance read.
            maintenanceInfo.AutoRebootDay = (RebootDayType) Convert.ToInt32(ExtractValue(SettingsKeys.MaintenanceDay, settings));
            // Only the hour is kept: "03:30:00", parsed with the invariant culture, stores 3, and
            // the read side formats it back as "03:00:00".
            maintenanceInfo.AutoRebootTime = (byte) DateTime.Parse(maintenanceTime, CultureInfo.InvariantCulture).Hour;

            const DevConfigCommand type = DevConfigCommand.AutoMaintainCfg;
            SetSettings(type, maintenanceInfo, sessionId);
        }

        ///<summary>
        /// Get any struct
        /// </summary>
        private T GetSettings<T>(DevConfigCommand type, int sessionId, Guid deviceGuid,  int? channelNumber = null, bool useCache = true) where T : struct
        {
	        // The cache key combines struct type, device Guid and optional channel, so each
	        // channel's struct is held separately.
	        var keySettings = new KeySettings(typeof(T), deviceGuid, channelNumber);
	        var settings = _settingsHolder.GetByKey<T>( keySettings );

	        // A cached struct equal to default(T) counts as absent, so an all-zero device answer
	        // is re-queried on every call; with useCache false, a present entry is ignored as
	        // well.
	        if ( !settings.Equals( default(T) ) )
	        {
                if (useCache)
		            return settings;
	        }

	        // GetStructure supplies a pointer and size for T to the SDK call; a missing channel
	        // becomes -1, and 2000 is passed as the call's last argument.
	        var structRes = GetStructure<T>((ptr, structSize) => DhClient.GetDevConfig(sessionId, type, channelNumber ?? -1, ptr, (uint) structSize, 2000));

            // Fresh results always overwrite the holder entry; this is how caching-off reads
            // prepare the holder for later setters.
            _settingsHolder.AddOrUpdate( keySettings, structRes );

            return structRes;
		}

        ///<summary>
        /// Set any struct
        /// </summary>
        private void SetSettings<T>(DevConfigCommand type, T dataStruct, int sessionId, int? channelNumber = null) where T : struct
        {
	        // Mirrors GetSettings for writes, with -1 for no channel and 1000 as the last
	        // argument. The holder is not updated here, so it keeps the struct as read before the
	        // edit.
	        SetStructure(dataStruct,
		        (ptr, structSize) => DhClient.SetDevConfig(sessionId, type, channelNumber ?? -1, ptr, (uint) structSize, 1000));
        }
        
        ///<summary>
        /// Get user managment info
        /// </summary>
        private UserManageInfoEx GetUserSettings(int sessionId, Guid deviceGuid, bool useCache = true)
        {
	        // Follows the same cache rule as GetSettings, keyed by type and device only.
	        var keySettings = new KeySettings(typeof(UserManageInfoEx), deviceGuid);
	        var userManageInfo = _settingsHolder.GetByKey<UserManageInfoEx>( keySettings );

            if (!userManageInfo.Equals(default(UserManageInfoEx)))
            {
                if (useCache)
                    return userManageInfo;
            }

	        var structRes = GetStructure<UserManageInfoEx>((ptr, structSize) => DhClient.QueryUserInfoEx(sessionId, ptr));

	        _settingsHolder.AddOrUpdate( keySettings, structRes );

            return structRes;
		}

        ///<summary>
        ///Operation with base user managment info
        ///</summary>
        private void SetUserInfo<T>(UserOperationCommands command, int sessionId, T mainParam, T subParam) where T : struct
        {
	        // Marshals both structs in nested SetStructure calls and makes the device call inside
	        // the inner callback, so OperateUserInfoEx receives both pointers at once.
	        SetStructure(mainParam,
		        (ptr, structSize) => SetStructure(subParam, (subPtr, subStructSize) => DhClient.OperateUserInfoEx(sessionId, command, ptr, subPtr)));
        }

        /// <summary>
        /// Получить состояние устройства.
        /// </summary>
        /// <param name="type">Команда.</param>
        /// <param name="sessionId">ID сессии.</param>
        /// <param name="deviceGuid">Гуид устройства.</param>
        /// <typeparam name="T">Тип выходной структуры.</typeparam>
        public T GetDeviceState<T>(DhDevState type, int sessionId, Guid deviceGuid) where T : struct
        {
	        // Unlike GetSettings there is no way to bypass the cache: any non-default stored
	        // struct is returned, and the key has no channel part.
	        var keySettings = new KeySettings(typeof(T), deviceGuid);
	        var settings = _settingsHolder.GetByKey<T>( keySettings );

	        if ( !settings.Equals( default(T) ) )
	        {
		        return settings;
	        }

	        var structRes = GetStructure<T>((ptr, structSize) => (uint) DhClient.QueryDevState(sessionId, type, ptr, structSize));

	        _settingsHolder.AddOrUpdate( keySettings, structRes );

            return structRes;
        }

        /// <summary>
        /// Get HTTP port of the device
        /// </summary>
        private int GetHttpPort(int sessionId, Guid deviceGuid)
        {
            // Any failure, including a rejected network configuration query, gives 0 instead of
            // failing the device information request.
            try
            {
                var netCfg = GetNetSettings(sessionId, deviceGuid);

                return netCfg.HttpPort;
            }

            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Get RTSP port of the device
        /// </summary>
        private int GetRtspPort(int sessionId, Guid deviceGuid)
        {
            try
            {
                var rtspCfg = GetRtspSettings(sessionId, deviceGuid);

                // 554 is the standard RTSP port; it replaces both a zero from the device and any
                // query failure.
                return rtspCfg.Port != 0 ? rtspCfg.Port : 554;
            }

            catch (Exception)
            {
                return 554;
            }
        }

        /// <summary>
        /// Get firmware version
        /// </summary>
        private string GetFirmwareVersion(int sessionId, Guid deviceGuid)
        {
            try
            {
                // Version query failures give an empty string.
                var verInfo = GetVersionInfo( sessionId, deviceGuid );

                return verInfo.SoftWareVersion;
            }

            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Get result for encode settigs init
        /// </summary>
        private SettingsInitializationResult GetSettingsInitializationResult(DhdevChannelCfg channelCfg, bool isNtsc)
        {
            // Only the first entry of MainVideoEncOpt and of AssiVideoEncOpt is reported, as the
            // main and extra stream respectively.
            var result = new SettingsInitializationResult(new Dictionary<string,string >());

            var mainOpt = channelCfg.MainVideoEncOpt[0];
            // The codec text combines EncodeMode with H264ProfileRank, so H264 with profile 1
            // reads as H264BASE; an unknown resolution code puts a null value in the dictionary.
            result.SettingsInfo.Add(SettingsKeys.VideoEncodeMain, ConverVideoCodec(mainOpt.EncodeMode, mainOpt.H264ProfileRank));
            result.SettingsInfo.Add(SettingsKeys.ResolutionMain, ConvertResolution(mainOpt.ImageSize, isNtsc));
            result.SettingsInfo.Add(SettingsKeys.FramerateMain, mainOpt.FramesPerSec.ToString());
            // The bitrate mode name is upper-cased before being stored.
            result.SettingsInfo.Add(SettingsKeys.BitrateModeMain, ConvertBitrateType(mainOpt.BitRateControl).ToString().ToUpper());
            result.SettingsInfo.Add(SettingsKeys.BitrateMain, mainOpt.LimitStream.ToString());
            result.SettingsInfo.Add(SettingsKeys.IframeMain, mainOpt.IframeInterval.ToString());
            result.SettingsInfo.Add(SettingsKeys.AudioEncodeMain, ConvertAudioCodec(mainOpt.FormatTag).ToString());
            result.SettingsInfo.Add(SettingsKeys.AudioEnableMain, mainOpt.AudioEnable.ToString());

            var extraOpt = channelCfg.AssiVideoEncOpt[0];
            result.SettingsInfo.Add(SettingsKeys.VideoEncodeExtra, ConverVideoCodec(extraOpt.EncodeMode, extraOpt.H264ProfileRank));
            result.SettingsInfo.Add(SettingsKeys.ResolutionExtra, ConvertResolution(extraOpt.ImageSize, isNtsc));
            result.SettingsInfo.Add(SettingsKeys.FramerateExtra, extraOpt.FramesPerSec.ToString());
            result.SettingsInfo.Add(SettingsKeys.BitrateModeExtra, ConvertBitrateType(extraOpt.BitRateControl).ToString().ToUpper());
            result.SettingsInfo.Add(SettingsKeys.BitrateExtra, extraOpt.LimitStream.ToString());
            result.SettingsInfo.Add(SettingsKeys.IframeExtra, extraOpt.IframeInterval.ToString());
            result.SettingsInfo.Add(SettingsKeys.AudioEncodeExtra, ConvertAudioCodec(extraOpt.FormatTag).ToString());
            result.SettingsInfo.Add(SettingsKeys.AudioEnableExtra, extraOpt.AudioEnable.ToString());

            // If ValidateVideoSettings rejects the collected values, the dictionary is emptied but
            // the result is still returned, so the caller sees a successful read with no settings.
            if (!ValidateVideoSettings(result.SettingsInfo))
            {
                result.SettingsInfo.Clear();
            }

	        return result;
        }

        /// <summary>
        /// Fill DHDEV_CHANNEL_CFG with edited info
        /// </summary>
        private void FillEncodeStruct(ref DhdevChannelCfg encodeStruct, IDictionary<string, string> settings, bool isNtsc)
        {
            // Each field changes only when ExtractValue returns a non-null value for its key, so a
            // partial dictionary updates just those fields and leaves the rest as read from the
            // device.
            string info;
            if ((info = ExtractValue(SettingsKeys.VideoEncodeMain, settings)) != null)
            {
                // ConvertVideoCodec returns the H264_Baseline and H264_High marker codes for
                // H264BASE and H264HIGH. These are never stored as such: each is split into
                // EncodeMode H264 plus a profile rank, which ConverVideoCodec decodes back to the
                // same string.
                var codec = ConvertVideoCodec(info);

                if (codec == ((byte)VideoEncodeModes.H264_Baseline))
                {
                    //Обновляем информацию о типе кодека, поскольку камеры заточенные под Milestone будут возвращать отдельными кодеками.
                    encodeStruct.MainVideoEncOpt[0].EncodeMode = ((byte)VideoEncodeModes.H264);
                    encodeStruct.MainVideoEncOpt[0].H264ProfileRank = 1; //Данный профил говорит, что перед нами Baseline.
                }
                else if (codec == ((byte)VideoEncodeModes.H264_High))
                {
                    //Обновляем информацию о типе кодека, поскольку камеры заточенные под Milestone будут возвращать отдельными кодеками.
                    encodeStruct.MainVideoEncOpt[0].EncodeMode = ((byte)VideoEncodeModes.H264);
                    encodeStruct.MainVideoEncOpt[0].H264ProfileRank = 4; //Данный профил говорит, что перед нами High profile.
                }
                else
                {
                    // Every other codec, including plain H264 and unknown strings mapped to 0,
                    // gets profile rank 2.
                    encodeStruct.MainVideoEncOpt[0].EncodeMode = codec;
                    encodeStruct.MainVideoEncOpt[0].H264ProfileRank = 2; //Данный профил говорит, что перед нами Main.
                }
            }
            if ((info = ExtractValue(SettingsKeys.ResolutionMain, settings)) != null)
            {
                encodeStruct.MainVideoEncOpt[0].ImageSize = ConvertResolution(info, isNtsc);
            }
            if ((info = ExtractValue(SettingsKeys.FramerateMain, settings)) != null)
            {
                // Numeric fields go through Convert, so a non-numeric or out-of-range value
                // throws, for example 300 for a byte field. That aborts the edit before any write.
                encodeStruct.MainVideoEncOpt[0].FramesPerSec = Convert.ToByte(info);
            }
            if ((info = ExtractValue(SettingsKeys.BitrateModeMain, settings)) != null)
            {
                encodeStruct.MainVideoEncOpt[0].BitRateControl = ConvertBitrateType(info);
            }
            if ((info = ExtractValue(SettingsKeys.BitrateMain, settings)) != null)
            {
                encodeStruct.MainVideoEncOpt[0].LimitStream = Convert.ToUInt16(info);
            }
            if ((info = ExtractValue(SettingsKeys.IframeMain, settings)) != null)
            {
                encodeStruct.MainVideoEncOpt[0].IframeInterval = Convert.ToByte(info);
            }
            if ((info = ExtractValue(SettingsKeys.AudioEncodeMain, settings)) != null)
            {
                encodeStruct.MainVideoEncOpt[0].FormatTag = ConvertAudioCodec(info);
            }
            if ((info = ExtractValue(SettingsKeys.AudioEnableMain, settings)) != null)
            {
                encodeStruct.MainVideoEncOpt[0].AudioEnable = Convert.ToByte(info);
            }

            // The extra stream follows the main stream's rules, applied to AssiVideoEncOpt[0].
            if ((info = ExtractValue(SettingsKeys.VideoEncodeExtra, settings)) != null)
            {
                var codec = ConvertVideoCodec(info);

                if (codec == ((byte)VideoEncodeModes.H264_Baseline))
                {
                    //Обновляем информацию о типе кодека, поскольку камеры заточенные под Milestone будут возвращать отдельными кодеками.
                    encodeStruct.AssiVideoEncOpt[0].EncodeMode = ((byte)VideoEncodeModes.H264);
                    encodeStruct.AssiVideoEncOpt[0].H264ProfileRank = 1; //Данный профил говорит, что перед нами Baseline.
                }
                else if (codec == ((byte)VideoEncodeModes.H264_High))
                {
                    //Обновляем информацию о типе кодека, поскольку камеры заточенные под Milestone будут возвращать отдельными кодеками.
                    encodeStruct.AssiVideoEncOpt[0].EncodeMode = ((byte)VideoEncodeModes.H264);
                    encodeStruct.AssiVideoEncOpt[0].H264ProfileRank = 4; //Данный профил говорит, что перед нами High profile.
                }
                else
                {
                    encodeStruct.AssiVideoEncOpt[0].EncodeMode = codec;
                    encodeStruct.AssiVideoEncOpt[0].H264ProfileRank = 2; //Данный профил говорит, что перед нами Main.
                }
            }
            if ((info = ExtractValue(SettingsKeys.ResolutionExtra, settings)) != null)
            {
                encodeStruct.AssiVideoEncOpt[0].ImageSize = ConvertResolution(info, isNtsc);
            }
            if ((info = ExtractValue(SettingsKeys.FramerateExtra, settings)) != null)
            {
                encodeStruct.AssiVideoEncOpt[0].FramesPerSec = Convert.ToByte(info);
            }
            if ((info = ExtractValue(SettingsKeys.BitrateModeExtra, settings)) != null)
            {
                encodeStruct.AssiVideoEncOpt[0].BitRateControl = ConvertBitrateType(info);
            }
            if ((info = ExtractValue(SettingsKeys.BitrateExtra, settings)) != null)
            {
                encodeStruct.AssiVideoEncOpt[0].LimitStream = Convert.ToUInt16(info);
            }
            if ((info = ExtractValue(SettingsKeys.IframeExtra, settings)) != null)
            {
                encodeStruct.AssiVideoEncOpt[0].IframeInterval = Convert.ToByte(info);
            }
            if ((info = ExtractValue(SettingsKeys.AudioEncodeExtra, settings)) != null)
            {
                encodeStruct.AssiVideoEncOpt[0].FormatTag = ConvertAudioCodec(info);
            }
            if ((info = ExtractValue(SettingsKeys.AudioEnableExtra, settings)) != null)
            {
                encodeStruct.AssiVideoEncOpt[0].AudioEnable = Convert.ToByte(info);
            }

            // The extra stream is enabled on every save, whatever the dictionary contains.
            encodeStruct.AssiVideoEncOpt[0].VideoEnable = 1;
        }


        /// <summary>
        /// Get result for userlist init
        /// </summary>
        private SettingsInitializationResult GetSettingsInitializationResult(UserManageInfoEx userInfo)
        {
            // User names are fixed char arrays padded with NUL, and Split keeps the text before
            // the first NUL. For example, two users admin and guest produce "admin;guest;" with a
            // trailing separator, and no users produce an empty string.
            var result = new SettingsInitializationResult( new Dictionary<string, string>() );

	        var builder = new StringBuilder();

	        for (int i = 0; i < userInfo.dwUserNum; i++)
	        {
		        builder.Append($"{new string(userInfo.userList[i].name).Split( '\0' )[0]};");
	        }

            result.SettingsInfo.Add(SettingsKeys.UserList, builder.ToString());

			return result;
        }

        /// <summary>
        /// Get result for time init
        /// </summary>
        private SettingsInitializationResult GetSettingsInitializationResult(NetTime timeInfo, DhdevNtpCfg ntpInfo)
        {
            var result = new SettingsInitializationResult(new Dictionary<string, string>());

            // The date uses dd.MM.yyyy, the form SetTimeSettings tries first when parsing it back.
            result.SettingsInfo.Add(SettingsKeys.Date, ((DateTime)timeInfo).ToString("dd.MM.yyyy"));
            result.SettingsInfo.Add(SettingsKeys.Time, ((DateTime)timeInfo).ToString("HH:mm:ss"));
            // A time zone code missing from _timeZoneDictionary throws KeyNotFoundException, which
            // GetTimeInformationInternal reports as a failed read.
            result.SettingsInfo.Add(SettingsKeys.TimeZone, _timeZoneDictionary[ntpInfo.timeZone]);

            // NTP enable is written as 1 or 0; NtpServer is added only for the Domain and Ip
            // address types.
            result.SettingsInfo.Add(SettingsKeys.NtpEnable, Convert.ToInt32(ntpInfo.enable).ToString());
            if (ntpInfo.type == NtpType.Domain)
            {
                result.SettingsInfo.Add(SettingsKeys.NtpServer, ntpInfo.domainName);
            }
            if (ntpInfo.type == NtpType.Ip)
            {
                result.SettingsInfo.Add(SettingsKeys.NtpServer, ntpInfo.hostIp);
            }
            result.SettingsInfo.Add(SettingsKeys.NtpPort, ntpInfo.hostPort.ToString());
            result.SettingsInfo.Add(SettingsKeys.NtpInterval, ntpInfo.updateInterval.ToString());

            return result;
        }

        /// <summary>
        /// The day is the enum's integer value and the time an hour-only TimeSpan string;
        /// AutoRebootTime 3 gives "03:00:00", which SetMaintenanceSettings parses back to 3.
        /// </summary>
        private SettingsInitializationResult GetSettingsInitializationResult(DhdevAutomtCfg maintenanceInfo)
        {
            var result = new SettingsInitializationResult(new Dictionary<string, string>())
                {
                    SettingsInfo =
                        {
                            {
                                SettingsKeys.MaintenanceDay,
                                ((int) maintenanceInfo.AutoRebootDay).ToString()
                            },
                            {
                                SettingsKeys.MaintenanceTime,
                                new TimeSpan(maintenanceInfo.AutoRebootTime, 0, 0).ToString()
                            }
                        }
                };

            return result;
        }

        /// <summary>
        /// Groups SDK device type codes into the plugin's device categories; any code not listed
        /// becomes Unknown.
        /// </summary>
        private DeviceTypes ConvertDeviceType(NetDeviceType netDeviceType)
        {
            switch (netDeviceType)
            {
                //IPC
                case NetDeviceType.SDIPC:
                case NetDeviceType.NetIpcSerial:
                    return DeviceTypes.Camera;

                //NAS
                case NetDeviceType.NetSvrSerial:
                    return DeviceTypes.NAS;

                //DECODER
                case NetDeviceType.NetNvdSerial:
                    return DeviceTypes.Decoder;

                //NVR
                case NetDeviceType.NetNvrSerial:
                    return DeviceTypes.NVR;

                //NVS
                case NetDeviceType.NVS_MPEG1:
                case NetDeviceType.NVS_B:
                case NetDeviceType.NVS_C:
                case NetDeviceType.NVS_S:
                case NetDeviceType.NVS_E:
                    return DeviceTypes.NVS;

                //DVR
                case NetDeviceType.NetDvrN52:
                case NetDeviceType.NetDvrN56:
                case NetDeviceType.DVR_NONREALTIME_MACE:
                case NetDeviceType.DVR_NONREALTIME:
                case NetDeviceType.DVR_MPEG1_2:
                case NetDeviceType.DVR_MPEG1_8:
                case NetDeviceType.DVR_MPEG4_8:
                case NetDeviceType.DVR_MPEG4_16:
                case NetDeviceType.DVR_MPEG4_SX2:
                case NetDeviceType.DVR_MPEG4_ST2:
                case NetDeviceType.DVR_MPEG4_SH2:
                case NetDeviceType.DVR_MPEG4_GBE:
                case NetDeviceType.DVR_MPEG4_NVSII:
                case NetDeviceType.DVR_STD_NEW:
                case NetDeviceType.DVR_DDNS:
                case NetDeviceType.DVR_ATM:
                case NetDeviceType.NB_SERIAL:
                case NetDeviceType.LN_SERIAL:
                case NetDeviceType.DVR_NEW_PROTOCOL:
                case NetDeviceType.DVR_N5:
                case NetDeviceType.DVR_N51:
                    return DeviceTypes.DVR;

                //UNKNOWN
                default:
                    return DeviceTypes.Unknown;
            }
        }

        /// <summary>
        /// H264 is the only mode whose text depends on the profile rank: 2, 1 and 4 give H264,
        /// H264BASE and H264HIGH. Any other rank gives an empty string, as does any unlisted encode
        /// mode.
        /// </summary>
        private string ConverVideoCodec(byte encodeMode, byte profile)
        {
            switch (encodeMode)
            {
                case ((byte)VideoEncodeModes.MPEG4):
                    return VideoEncodeModes.MPEG4.ToString();
                case ((byte)VideoEncodeModes.MJPG):
                    return VideoEncodeModes.MJPG.ToString();
                case ((byte)VideoEncodeModes.MPEG2):
                    return VideoEncodeModes.MPEG2.ToString();
                case ((byte)VideoEncodeModes.SVAC):
                    return VideoEncodeModes.SVAC.ToString();
                case ((byte)VideoEncodeModes.MPEG4_FOR_SHARPNESS):
                    return VideoEncodeModes.MPEG4_FOR_SHARPNESS.ToString();
                case ((byte)VideoEncodeModes.MJPG_SNAPSHOT):
                    return VideoEncodeModes.MJPG_SNAPSHOT.ToString();
                case ((byte)VideoEncodeModes.Audio):
                    return VideoEncodeModes.Audio.ToString();
                case ((byte)VideoEncodeModes.H264):
	                switch (profile)
	                {
		                case 2:
		                    return "H264";
		                case 1:
		                    return "H264BASE";
		                case 4:
		                    return "H264HIGH";
						default:
							return string.Empty;
	                }

                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Listed enum names parse to their own codes. H264BASE and H264HIGH give the H264_Baseline
        /// and H264_High marker codes handled in FillEncodeStruct, and any other text returns 0.
        /// </summary>
        private byte ConvertVideoCodec(string videoEncodeMode)
        {
            VideoEncodeModes encodeMode;
            if (Enum.TryParse(videoEncodeMode, out encodeMode))
            {
                switch (encodeMode)
                {
                    case (VideoEncodeModes.MPEG4):
                        return (byte)VideoEncodeModes.MPEG4;
                    case (VideoEncodeModes.MJPG):
                        return (byte)VideoEncodeModes.MJPG;
                    case (VideoEncodeModes.MPEG2):
                        return (byte)VideoEncodeModes.MPEG2;
                    case (VideoEncodeModes.SVAC):
                        return (byte)VideoEncodeModes.SVAC;
                    case (VideoEncodeModes.MPEG4_FOR_SHARPNESS):
                        return (byte)VideoEncodeModes.MPEG4_FOR_SHARPNESS;
                    case (VideoEncodeModes.MJPG_SNAPSHOT):
                        return (byte)VideoEncodeModes.MJPG_SNAPSHOT;
                    case (VideoEncodeModes.Audio):
                        return (byte)VideoEncodeModes.Audio;
                    case (VideoEncodeModes.H264):
                        return (byte)VideoEncodeModes.H264;
                }
            }

            if (videoEncodeMode == "H264BASE")
            {
                //Обновляем информацию о типе кодека, поскольку камеры заточенные под Milestone будут возвращать отдельными кодеками.
                return ((byte)VideoEncodeModes.H264_Baseline);
            }
            if (videoEncodeMode == "H264HIGH")
            {
                //Обновляем информацию о типе кодека, поскольку камеры заточенные под Milestone будут возвращать отдельными кодеками.
                return ((byte)VideoEncodeModes.H264_High);
            }

            return 0;
        }

        private string ConvertResolution(byte resolution, bool isNtsc)
        {
            // Unknown size codes return null, which then appears as a null value in the settings
            // dictionary.
            if (!_resolutionMap.ContainsKey(resolution))
                return null;
                
            return _resolutionMap[resolution].GetValue(isNtsc);
        }

        private byte ConvertResolution(string resolution, bool isNtsc)
        {
            // Finds the first map entry whose form for the current standard equals the text. With
            // no match, FirstOrDefault gives a pair with a null Value, so the check fails and the
            // exception shows the size with x, e.g. "1234;567" as 1234x567.
            var param = _resolutionMap.FirstOrDefault(res => res.Value.GetValue(isNtsc) == resolution);

            if (param.Value != null && param.Value.GetValue(isNtsc) == resolution)
                return param.Key;

            throw new BusinessLogicException(string.Format(PluginCoreResources.BaseDeviceSettings_ResolutionNotSupported, resolution.Replace(";", "x")));
        }

        private BitrateModes ConvertBitrateType(byte bitrateType)
        {
            // Only CVBR reads as VBR; CBR, EVBR and any unknown code read as CBR.
            switch (bitrateType)
            {
                case ((byte)DhBitRateControl.CVBR):
                    return BitrateModes.VBR;

                case ((byte)DhBitRateControl.CBR):
	            case ((byte)DhBitRateControl.EVBR):
                    return BitrateModes.CBR;

                default:
                    return BitrateModes.CBR;
            }
        }

        private byte ConvertBitrateType(string bitrateType)
        {
            BitrateModes mode;
            // VBR and CBR map back to CVBR and CBR; any other text, including a lower-case name
            // that the case-sensitive TryParse rejects, falls back to CVBR.
            if (Enum.TryParse(bitrateType, out mode))
            {
                switch (mode)
                {
                    case (BitrateModes.VBR):
                        return (byte)DhBitRateControl.CVBR;

                    case (BitrateModes.CBR):
                        return (byte)DhBitRateControl.CBR;
	                }
            }

            return (byte) DhBitRateControl.CVBR;
        }

        private AudioEncodeModes ConvertAudioCodec(byte audioEncode)
        {
            // Codes without a mapping read as Unknown.
            switch (audioEncode)
            {
                case ((byte)DhAudioTypes.PCM):
                    return AudioEncodeModes.PCM;
                case ((byte)DhAudioTypes.G711A):
                    return AudioEncodeModes.G711a;
                case ((byte)DhAudioTypes.AMR):
                    return AudioEncodeModes.AMR;
                case ((byte)DhAudioTypes.G711U):
                    return AudioEncodeModes.G711u;
                case ((byte)DhAudioTypes.G726):
                    return AudioEncodeModes.G726;
                case ((byte)DhAudioTypes.G723_53):
                    return AudioEncodeModes.G723_53;
                case ((byte)DhAudioTypes.G723_63):
                    return AudioEncodeModes.G723_63;
                case ((byte)DhAudioTypes.AAC):
                    return AudioEncodeModes.AAC;
                default:
                    return AudioEncodeModes.Unknown;
            }
        }

        private byte ConvertAudioCodec(string audioEncodeMode)
        {
            AudioEncodeModes encodeMode;
            // Any string without a mapping is saved as PCM, including the Unknown produced by the
            // reading direction.
            if (Enum.TryParse(audioEncodeMode, out encodeMode))
            {
                switch (encodeMode)
                {
                    case (AudioEncodeModes.PCM):
                        return (byte)DhAudioTypes.PCM;
                    case (AudioEncodeModes.G711a):
                        return (byte)DhAudioTypes.G711A;
                    case (AudioEncodeModes.AMR):
                        return (byte)DhAudioTypes.AMR;
                    case (AudioEncodeModes.G711u):
                        return (byte)DhAudioTypes.G711U;
                    case (AudioEncodeModes.G726):
                        return (byte)DhAudioTypes.G726;
                    case (AudioEncodeModes.G723_53):
                        return (byte)DhAudioTypes.G723_53;
                    case (AudioEncodeModes.G723_63):
                        return (byte)DhAudioTypes.G723_63;
                    case (AudioEncodeModes.AAC):
                        return (byte)DhAudioTypes.AAC;
                    default:
                        return (byte)DhAudioTypes.PCM;
                }
            }

            return (byte)DhAudioTypes.PCM;
        }
    }
}
