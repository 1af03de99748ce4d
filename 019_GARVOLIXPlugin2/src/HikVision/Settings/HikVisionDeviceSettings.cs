/*
 * Reads and writes a HikVision device's configuration through HikClient and converts it to and
 * from the plugin's string-keyed settings and result objects. The overrides that query the device
 * time themselves with a Stopwatch and call private getters and setters. On an exception they log
 * it and return a failure result instead of throwing. Getters go through GetSettings<T>, which
 * stores each fetched structure in the shared settings holder, keyed by type, device Guid and
 * channel. Setters take that stored structure back, change only the requested fields and send it
 * with SetSettings<T>, so every write here follows a fresh read of the same structure.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Collections.Concurrent;

using GARVOLIX.PluginCore.Base.VendorPartImp;
using GARVOLIX.PluginCore.Base.Settings;
using GARVOLIX.PluginCore.Base.Settings.Holders;
using GARVOLIX.PluginCore.Base.SessionAutorization.Results;
using GARVOLIX.PluginCore.Enums;
using GARVOLIX.PluginCore.Exceptions;
using GARVOLIX.PluginCore.Helpers;
using GARVOLIX.PluginCore.Info.Settings;
using GARVOLIX.PluginCore.Results;
using static GARVOLIX.PluginCore.PluginCoreResources;
using GARVOLIX.PluginCore.Results.DeviceInformation;
using GARVOLIX.PluginCore.Results.Settings;

using GARVOLIX.SdkWrapper;
using GARVOLIX.SdkWrapper.Hik;
using GARVOLIX.PluginCore.Info.Ptz;
using GARVOLIX.Plugin2.HikVision.SessionAutorization;
using GARVOLIX.PluginCore.Info;
using GARVOLIX.PluginCore.Results.Ptz;
using GARVOLIX.PluginCore.Results.Streams.Enums;

namespace GARVOLIX.Plugin2.HikVision.Settings
{
	/// <summary>
	/// _settingsHolder, _logger and helpers such as GetStructure, SetStructure and ExtractValue
	/// come from BaseDeviceSettings. The holder is the store that links each getter to the setter
	/// called after it.
	/// </summary>
	internal sealed class HikVisionDeviceSettings : BaseDeviceSettings<IHikVisionSettingsHolder, HikSessionId>, IHikVisionDeviceSettings
	{
		/// <summary>
		/// Channel value sent to the SDK when a call has no channel; GetSettings and SetSettings
		/// use it in place of a null channel number.
		/// </summary>
		const int INVALID_CHANNEL = -1;

		/// <summary>
		/// Maps SDK resolution byte codes to "width;height" strings. Some strings sit under more
		/// than one code, e.g. "1920;1080" under 27, 37 and 39. Reading a code is therefore
		/// unambiguous, but writing such a string back picks just one code: the first match found.
		/// </summary>
		readonly Dictionary<byte, string> _resolutionMap = new Dictionary<byte, string>()
		{
			{ 0, "528;384" },{ 1, "352;288" },{ 2, "176;144" },{ 3, "704;576" },{ 4, "704;288" },{ 6, "320;240" },{ 7, "160;120" },
			{ 13, "576;576" },{ 16, "640;480" },{ 17, "1600;1200" },{ 18, "800;600" },{ 19, "1280;720" },{ 20, "1200;960" },
			{ 21, "1600;1900" },{ 22, "1360;1024" },{ 23, "1536;1536" },{ 24, "192;1920" },{ 27, "1920;1080" },{ 28, "2560;1920" },
			{ 29, "1600;304" },{ 30, "2048;1536" },{ 31, "2448;2048" },{ 32, "2448;1200" },{ 33, "2448;800" },{ 34, "1024;768" },
			{ 35, "1280;1024" },{ 36, "960;576" },{ 37, "1920;1080" },{ 38, "1440;900" },{ 39, "1920;1080" },{ 40, "1920;540" },
			{ 41, "960;540" },{ 42, "2336;1744" },{ 43, "1920;1456" },{ 44, "2596;2048" },{ 45, "3296;2472" },{ 46, "1376;768" },
			{ 47, "1366;768" },{ 48, "1360;768" },{ 49, "1600;1900" }
		};

		/// <summary>
		/// The holder passed here is the per-device store that every getter fills and every setter
		/// reads from.
		/// </summary>
		public HikVisionDeviceSettings(IHikVisionSettingsHolder settingsHolder) : base(settingsHolder) { }

		#region Device Information

		/// <summary>
		/// Vendor id reported to the base class, taken from the Vendor enum.
		/// </summary>
		protected override int VendorId => (int)Vendor.HikVision;

		/// <summary>
		/// Builds the device summary from the stored DeviceInfoV30 and several SDK reads. All reads
		/// finish before the single cancellation check and before the per-channel RTSP link
		/// building that follows it.
		/// </summary>
		protected override DeviceInformationResult GetDeviceInformationInternal(ISessionStartResult<HikSessionId> sessionStartResult, CancellationToken token)
		{
			var stopWatch = new Stopwatch();
			stopWatch.Start();

			var deviceInfo = sessionStartResult.SessionKey.DeviceInfo;
			var deviceInformationInfo = new DeviceInformationInfo(deviceInfo);
			try
			{
				// DeviceInfoV30 is only looked up in the holder, never queried from the device. If
				// nothing is stored for this Guid, a failure result with zero elapsed time is
				// returned instead of an exception.
				var deviceInfoV30 = GetDeviceInfoV30(deviceInfo.Guid);
				if (deviceInfoV30 == null)
				{
					var failResult = new TaskExecuteResult(TimeSpan.Zero, PluginResource.DeviceSettings_SessionStartResultNotUnpacking);
					return new DeviceInformationResult(deviceInformationInfo, null, failResult);
				}

				var alarmInPortNum = deviceInfoV30.AlarmInPortNum;
				var alarmOutPortNum = deviceInfoV30.AlarmOutPortNum;
				// Analogue and IP channel counts are added, e.g. 4 + 8 gives 12 channels, and that
				// total drives FillRtspLinks.
				var channels = deviceInfoV30.ChanNum + deviceInfoV30.IPChanNum;
				var serial = DefaultBytesToString(deviceInfoV30.SerialNumber);
				var macAdress = GetMacAddress(deviceInfo.Ip);
				// useCache defaults to true here, so a stored NetDvrDeviceCfgV40 is used without
				// an SDK call; the model name and firmware may come from an earlier read.
				var netDvrDeviceCfgV40 = GetDeviceSettings((int)sessionStartResult.SessionId, deviceInfo.Guid);
				var deviceType = ConvertDeviceType(netDvrDeviceCfgV40.wDevType);
				var deviceModel = netDvrDeviceCfgV40.DevTypeName;
				// Bits 1 and 2 are always set, and MultiStream is shifted in above them.
				// MultiStream 1 gives (1 << 2) | 1 | 2 = 7; MultiStream 0 gives 3.
				var streamTypes = (StreamTypes)((deviceInfoV30.MultiStream << 2) | 1 | 2);
				var availableStreams = GetStreamList(streamTypes);
				// Neither port lookup throws. A failed HTTP lookup yields 0, and a failed or zero
				// RTSP lookup yields 554, so device information still succeeds without them.
				var httpPort = GetHttpPort((int)sessionStartResult.SessionId, deviceInfo.Guid);
				var rtspPort = GetRtspPort((int)sessionStartResult.SessionId, deviceInfo.Guid);
				var firmwareVersion = GetFirmwareVersion(netDvrDeviceCfgV40);

				// Cancellation is checked only once, after all SDK reads and before the
				// per-channel link building.
				if (token.IsCancellationRequested)
				{
					return GetDeviceInformationCancelOperationMessage(deviceInfo, stopWatch.Elapsed);
				}

				var rtspLinks = FillRtspLinks(sessionStartResult, token, channels, rtspPort, availableStreams, deviceInfo);

				// deviceType is passed twice: once as the enum and once as its integer value.
				var settings = new DeviceInitializationResult(alarmInPortNum, alarmOutPortNum, channels,
					deviceType, serial, availableStreams, rtspLinks, (int)deviceType, macAdress, deviceModel,
					httpPort, rtspPort, firmwareVersion);

				var successResult = new TaskExecuteResult(stopWatch.Elapsed);
				return new DeviceInformationResult(deviceInformationInfo, settings, successResult);

			}
			catch (Exception e)
			{
				var message = string.Format(PluginResource.SessionSettingError, deviceInformationInfo.DeviceInfo, e.Message);
				_logger.Error(message);
				var errorResult = new TaskExecuteResult(stopWatch.Elapsed, message);
				return new DeviceInformationResult(deviceInformationInfo, null, errorResult);
			}
			finally
			{
				stopWatch.Stop();
			}
		}
		#endregion

		#region PTZ
		/// <summary>
		/// PTZ support is the only value that depends on the device; the other
		/// PtzInitializationResult arguments are fixed numbers.
		/// </summary>
		public override PtzInformationResult GetPtzInformationInternal(ISessionStartResult<HikSessionId> sessionStartResult, PtzInformationInfo ptzInfo, CancellationToken token)
		{
			var stopWatch = new Stopwatch();
			stopWatch.Start();

			try
			{
				bool isPtzSupport;
				// For a registrator, no ability query is made and PTZ is reported as supported.
				if (ptzInfo.DeviceInfo.IsRegistrator)
				{
					isPtzSupport = true;
				}
				else
				{
					// The unmanaged buffer receives the ability reply. The finally block frees it
					// even when the SDK call throws. Only the call's boolean result is used, not
					// the buffer contents.
					var pointer = Marshal.AllocHGlobal(16384);

					try
					{
						// The XML request uses a one-based channel number, so plugin channel 0 is
						// sent as channelNO 1.
						var channelNumber = ptzInfo.ChannelNumber + 1;
						var conditionValue = $@"<?xml version=""1.0"" encoding=""utf-8"" ?> <PTZAbility version=""2.0""><channelNO>{channelNumber}</channelNO></PTZAbility>";
						// The request length passed is the string's character count, and the
						// boolean the query returns becomes the support flag.
						isPtzSupport = HikClient.GetDeviceAbility((int)sessionStartResult.SessionId, AbilityType.Ptz, conditionValue, (uint)conditionValue.Length, pointer, 16384);
					}
					finally
					{
						Marshal.FreeHGlobal(pointer);
					}
				}

				var ptzInitializationResult = new PtzInitializationResult(isPtzSupport, 1, 7, 1, 255, 1, 32, 1);
				var successResult = new TaskExecuteResult(stopWatch.Elapsed);
				return new PtzInformationResult(ptzInfo, ptzInitializationResult, successResult);
			}
			catch (Exception e)
			{
				var message = string.Format(PluginResource.SessionSettingError, ptzInfo.DeviceInfo, e.Message);
				_logger.Error(message);
				var errorResult = new TaskExecuteResult(stopWatch.Elapsed, message);
				return new PtzInformationResult(ptzInfo, null, errorResult);
			}
			finally
			{
				stopWatch.Stop();
			}
		}
		#endregion

		#region Streams

		/// <summary>
		/// Always reads the channel's compression settings from the device, without the cache, then
		/// converts both streams to strings.
		/// </summary>
		protected override SettingsInformationResult GetEncodingInformationInternal(ISessionStartResult<HikSessionId> session, SettingsInformationInfo settingsInfo, CancellationToken token)
		{
			var stopWatch = new Stopwatch();
			stopWatch.Start();

			try
			{
				var encodingInfo = GetChannelEncodeSetting((int)session.SessionId, settingsInfo.DeviceInfo.Guid, settingsInfo.ChannelNumber);

				var settingsInit = GetSettingsInitializationResult(encodingInfo);

				var successResult = new TaskExecuteResult(stopWatch.Elapsed);
				return new SettingsInformationResult(settingsInfo, settingsInit, successResult);
			}
			catch (Exception e)
			{
				var message = string.Format(PluginResource.SessionSettingError, settingsInfo.DeviceInfo, e.Message);
				_logger.Error(message);
				var errorResult = new TaskExecuteResult(stopWatch.Elapsed, message);
				// On error, the result still carries an empty dictionary rather than null.
				return new SettingsInformationResult(settingsInfo, new SettingsInitializationResult(new Dictionary<string, string>()), errorResult);
			}
			finally
			{
				stopWatch.Stop();
			}
		}

		protected override SetSettingsInformationResult SetEncodingInformationInternal(ISessionStartResult<HikSessionId> session, SetSettingsInformationInfo setSettingsInfo, CancellationToken token)
		{
			var stopWatch = new Stopwatch();
			stopWatch.Start();

			var results = new List<SetSettingsResult>();
			try
			{
				// Channels are handled one by one. An SDK wrapper error is recorded for that
				// channel and the loop moves on, so one failing channel does not stop the others.
				foreach (int channelNumber in setSettingsInfo.ChannelsNumbers)
				{
					try
					{
						// The read refreshes the holder entry for this channel, which
						// SetChannelEncodeSettings then edits. Without it, the setter would edit
						// whatever structure was stored before, or a default one.
						GetChannelEncodeSetting((int)session.SessionId, setSettingsInfo.DeviceInfo.Guid, channelNumber);
						SetChannelEncodeSettings((int)session.SessionId, setSettingsInfo.DeviceInfo.Guid, setSettingsInfo.SettingsCollection, channelNumber);

						results.Add(new SetSettingsResult(setSettingsInfo.DeviceInfo.Guid, channelNumber, true, 0, ""));
					}
					catch (GarvolixVssSdkWrapperException e)
					{
						var message = string.Format(BaseDeviceSettings_SessionSettingChannelError, setSettingsInfo.DeviceInfo, e.Message, e.ErrorNumber);
						_logger.Error(message);

						results.Add(new SetSettingsResult(setSettingsInfo.DeviceInfo.Guid, channelNumber, false, e.ErrorNumber, e.Message));
					}
				}

				// The overall task is reported as successful even if some channels failed;
				// per-channel outcomes are carried in the SetSettingsResult list.
				var taskResult = new SetSettingsInitializationResult(results);
				var successResult = new TaskExecuteResult(stopWatch.Elapsed);
				return new SetSettingsInformationResult(setSettingsInfo, taskResult, successResult);
			}
			catch (Exception e)
			{
				var message = string.Format(PluginResource.SessionSettingError, setSettingsInfo.DeviceInfo, e.Message, "");
				_logger.Error(message);
				var errorResult = new TaskExecuteResult(stopWatch.Elapsed, message);
				var errorSettingsResult = setSettingsInfo.ChannelsNumbers.Select(channelNumber => new SetSettingsResult(setSettingsInfo.DeviceInfo.Guid, channelNumber, false, 0, ExceptionMessage(e))).ToList();
				return new SetSettingsInformationResult(setSettingsInfo, new SetSettingsInitializationResult(errorSettingsResult), errorResult);

			}
			finally
			{
				stopWatch.Stop();
			}
		}

		#endregion

		#region Account

		protected override SettingsInformationResult GetAccountInformationInternal(ISessionStartResult<HikSessionId> session, SettingsInformationInfo settingsInfo, CancellationToken token)
		{
			var stopWatch = new Stopwatch();
			stopWatch.Start();

			try
			{
				// The user table is read from the device without the cache and reduced to one
				// string of user names.
				var userInfo = GetUserSettings((int)session.SessionId, settingsInfo.DeviceInfo.Guid);

				var settingsInit = GetSettingsInitializationResult(userInfo);

				var successResult = new TaskExecuteResult(stopWatch.Elapsed);
				return new SettingsInformationResult(settingsInfo, settingsInit, successResult);
			}
			catch (Exception e)
			{
				var message = string.Format(PluginResource.SessionSettingError, settingsInfo.DeviceInfo, e.Message);
				_logger.Error(message);
				var errorResult = new TaskExecuteResult(stopWatch.Elapsed, message);
				return new SettingsInformationResult(settingsInfo, new SettingsInitializationResult(new Dictionary<string, string>()), errorResult);
			}
			finally
			{
				stopWatch.Stop();
			}
		}

		protected override SetSettingsInformationResult CreateUserInternal(ISessionStartResult<HikSessionId> session, SetSettingsInformationInfo setSettingsInfo, CancellationToken token)
		{
			var stopWatch = new Stopwatch();
			stopWatch.Start();

			var results = new List<SetSettingsResult>();

			try
			{
				// Refreshes the stored user table, so CreateUser picks a free slot from the
				// device's current state.
				GetUserSettings((int)session.SessionId, setSettingsInfo.DeviceInfo.Guid);
				CreateUser((int)session.SessionId, setSettingsInfo.DeviceInfo.Guid, setSettingsInfo.SettingsCollection);
				// Account results use 0 as the channel number, since users are not per channel.
				results.Add(new SetSettingsResult(setSettingsInfo.DeviceInfo.Guid, 0, true, 0, ""));

				var successResult = new TaskExecuteResult(stopWatch.Elapsed);
				return new SetSettingsInformationResult(setSettingsInfo, new SetSettingsInitializationResult(results), successResult);
			}
			catch (Exception e)
			{
				var message = string.Format(PluginResource.SessionSettingError, setSettingsInfo.DeviceInfo, e.Message);
				_logger.Error(message);
				results.Add(new SetSettingsResult(setSettingsInfo.DeviceInfo.Guid, 0, false, 0, ExceptionMessage(e)));
				var errorResult = new TaskExecuteResult(stopWatch.Elapsed, message);
				return new SetSettingsInformationResult(setSettingsInfo, new SetSettingsInitializationResult(results), errorResult);

			}
			finally
			{
				stopWatch.Stop();
			}
		}

		protected override SetSettingsInformationResult UpdateUserPasswordInternal(ISessionStartResult<HikSessionId> session, SetSettingsInformationInfo setSettingsInfo, CancellationToken token)
		{
			var stopWatch = new Stopwatch();
			stopWatch.Start();

			var results = new List<SetSettingsResult>();

			try
			{
				// Same refresh-then-edit order as user creation; UpdateUserPassword compares
				// against this fresh copy.
				GetUserSettings((int)session.SessionId, setSettingsInfo.DeviceInfo.Guid);
				UpdateUserPassword((int)session.SessionId, setSettingsInfo.DeviceInfo.Guid, setSettingsInfo.SettingsCollection);
				results.Add(new SetSettingsResult(setSettingsInfo.DeviceInfo.Guid, 0, true, 0, ""));

				var successResult = new TaskExecuteResult(stopWatch.Elapsed);
				return new SetSettingsInformationResult(setSettingsInfo, new SetSettingsInitializationResult(results), successResult);
			}
			catch (Exception e)
			{
				var message = string.Format(PluginResource.SessionSettingError, setSettingsInfo.DeviceInfo, e.Message);
				_logger.Error(message);
				results.Add(new SetSettingsResult(setSettingsInfo.DeviceInfo.Guid, 0, false, 0, ExceptionMessage(e)));
				var errorResult = new TaskExecuteResult(stopWatch.Elapsed, message);
				return new SetSettingsInformationResult(setSettingsInfo, new SetSettingsInitializationResult(results), errorResult);

			}
			finally
			{
				stopWatch.Stop();
			}
		}

		/// <summary>
		/// Adds a user in the first free slot of the 32-entry table, copies rights and priority
		/// from slot 0, then writes the whole table back.
		/// </summary>
		private void CreateUser(int sessionId, Guid deviceGuid, IDictionary<string, string> settings)
		{
			var keySettings = new KeySettings(typeof(NetDvrUserV30), deviceGuid);
			var userInfo = _settingsHolder.GetByKey<NetDvrUserV30>(keySettings);
			// A slot counts as free when the first byte of its name is 0. The search stops at the
			// first such slot, e.g. slots 0–2 in use give freeIndex 3.
			var freeIndex = 0;
			while (freeIndex < 32 && userInfo.struUser[freeIndex].sUserName[0] > 0)
			{
				freeIndex++;
			}

			if (freeIndex >= 32)
			{
				var message = PluginResource.MaximumNumberUsersDevice;
				throw new Exception(message);
			}

			// This local is a copy of the slot, but its array fields refer to the same arrays as
			// the table entry, so the Array.Copy calls below change the table.
			var userStructure = userInfo.struUser[freeIndex];

			// Both strings are encoded as ASCII, so any non-ASCII character becomes '?'.
			var userNameArray = Encoding.ASCII.GetBytes(ExtractValue(SettingsKeys.UserName, settings));
			var passwordArray = Encoding.ASCII.GetBytes(ExtractValue(SettingsKeys.UserNewPassword, settings));

			// At most 32 name bytes and 16 password bytes are copied, so a 20-character password
			// keeps its first 16. Bytes past the copied length keep what the slot already held.
			Array.Copy(userNameArray, userStructure.sUserName, Math.Min(userNameArray.Length, 32));
			Array.Copy(passwordArray, userStructure.sPassword, Math.Min(passwordArray.Length, 16));

			// Slot 0 serves as the template for the new user's rights and priority.
			var adminStructure = userInfo.struUser[0];

			// The slot itself is passed by ref so the priority assignment lands in the table that
			// is written. The arrays are copied element by element into the user's existing arrays.
			CopyRights(adminStructure, ref userInfo.struUser[freeIndex]);

			// All 32 slots are sent in one SetUserCfgV30 call, not just the new one.
			SetSettings(DvrConfigCommands.SetUserCfgV30, userInfo, sessionId);
		}

		/// <summary>
		/// Finds the slot whose name and current password both match, and replaces only that slot's
		/// password; throws if no slot matches.
		/// </summary>
		private void UpdateUserPassword(int sessionId, Guid deviceGuid, IDictionary<string, string> settings)
		{
			var keySettings = new KeySettings(typeof(NetDvrUserV30), deviceGuid);
			var userInfo = _settingsHolder.GetByKey<NetDvrUserV30>(keySettings);
			var login = ExtractValue(SettingsKeys.UserName, settings);
			var oldPassword = ExtractValue(SettingsKeys.UserOldPassword, settings);

			// The scan ends at the first slot with an empty name, so only the slots before it are
			// compared.
			var i = 0;
			while (i < 32 && userInfo.struUser[i].sUserName[0] > 0)
			{
				// The fixed-size fields are padded with '\0'; trimming the padding lets a short
				// name such as "admin" match its 32-byte field.
				var userNameStr = Encoding.ASCII.GetString(userInfo.struUser[i].sUserName).Trim('\0');
				var userOldPassword = Encoding.ASCII.GetString(userInfo.struUser[i].sPassword).Trim('\0');
				if (userNameStr.Equals(login) && userOldPassword.Equals(oldPassword))
				{
					var passwordArray = Encoding.ASCII.GetBytes(ExtractValue(SettingsKeys.UserNewPassword, settings));
					// Clearing the field first means a shorter new password leaves no bytes of the
					// old one behind.
					Array.Clear(userInfo.struUser[i].sPassword, 0, userInfo.struUser[i].sPassword.Length);
					Array.Copy(passwordArray, userInfo.struUser[i].sPassword, Math.Min(passwordArray.Length, 16));

					SetSettings(DvrConfigCommands.SetUserCfgV30, userInfo, sessionId);
					return;
				}
				i++;
			}

			// Reached when no slot matches; the caller logs the exception and returns a failed
			// result.
			var message = PluginResource.NoUserWithSpecifiedNameAndPasswordRegistered;
			throw new Exception(message);
		}

		/// <summary>
		/// Each rights array is copied over the full length of the admin's array, so the user
		/// slot's arrays must be at least that long.
		/// </summary>
		private void CopyRights(NetDvrUserInfoV30 admin, ref NetDvrUserInfoV30 user)
		{
			Array.Copy(admin.byLocalRight, user.byLocalRight, admin.byLocalRight.Length);
			Array.Copy(admin.byRemoteRight, user.byRemoteRight, admin.byRemoteRight.Length);
			Array.Copy(admin.byNetPreviewRight, user.byNetPreviewRight, admin.byNetPreviewRight.Length);
			Array.Copy(admin.byLocalPlaybackRight, user.byLocalPlaybackRight, admin.byLocalPlaybackRight.Length);
			Array.Copy(admin.byNetPlaybackRight, user.byNetPlaybackRight, admin.byNetPlaybackRight.Length);
			Array.Copy(admin.byLocalRecordRight, user.byLocalRecordRight, admin.byLocalRecordRight.Length);
			Array.Copy(admin.byNetRecordRight, user.byNetRecordRight, admin.byNetRecordRight.Length);
			Array.Copy(admin.byLocalPTZRight, user.byLocalPTZRight, admin.byLocalPTZRight.Length);
			Array.Copy(admin.byNetPTZRight, user.byNetPTZRight, admin.byNetPTZRight.Length);
			Array.Copy(admin.byLocalBackupRight, user.byLocalBackupRight, admin.byLocalBackupRight.Length);
			user.byPriority = admin.byPriority;
		}

		#endregion

		#region Date/time

		/// <summary>
		/// Reads the clock and the NTP block fresh from the device and merges both into one
		/// dictionary.
		/// </summary>
		protected override SettingsInformationResult GetTimeInformationInternal(ISessionStartResult<HikSessionId> session, SettingsInformationInfo settingsInfo, CancellationToken token)
		{
			var stopWatch = new Stopwatch();
			stopWatch.Start();

			try
			{
				var timeInfo = GetTimeSettings((int)session.SessionId, settingsInfo.DeviceInfo.Guid);
				var ntpInfo = GetNtpSettings((int)session.SessionId, settingsInfo.DeviceInfo.Guid);

				var settingsInit = GetSettingsInitializationResult(timeInfo, ntpInfo);

				var successResult = new TaskExecuteResult(stopWatch.Elapsed);
				return new SettingsInformationResult(settingsInfo, settingsInit, successResult);
			}
			catch (Exception e)
			{
				var message = string.Format(PluginResource.SessionSettingError, settingsInfo.DeviceInfo, e.Message);
				_logger.Error(message);
				var errorResult = new TaskExecuteResult(stopWatch.Elapsed, message);
				return new SettingsInformationResult(settingsInfo, new SettingsInitializationResult(new Dictionary<string, string>()), errorResult);
			}
			finally
			{
				stopWatch.Stop();
			}
		}

		protected override SetSettingsInformationResult SetTimeInternal(ISessionStartResult<HikSessionId> session, SetSettingsInformationInfo setSettingsInfo, CancellationToken token)
		{
			var stopWatch = new Stopwatch();
			stopWatch.Start();

			var results = new List<SetSettingsResult>();
			try
			{
				// UpdateTime runs first, before any SDK read or write in this method.
				UpdateTime(setSettingsInfo);

				// The calls run as get-then-set pairs because each setter edits the structure its
				// getter just stored. If the time write throws, the NTP block is not written.
				GetTimeSettings((int)session.SessionId, setSettingsInfo.DeviceInfo.Guid);
				SetTimeSettings((int)session.SessionId, setSettingsInfo.DeviceInfo.Guid, setSettingsInfo.SettingsCollection);
				GetNtpSettings((int)session.SessionId, setSettingsInfo.DeviceInfo.Guid);
				SetNtpSettings((int)session.SessionId, setSettingsInfo.DeviceInfo.Guid, setSettingsInfo.SettingsCollection);

				results.Add(new SetSettingsResult(setSettingsInfo.DeviceInfo.Guid, 0, true, 0, ""));

				var successResult = new TaskExecuteResult(stopWatch.Elapsed);
				return new SetSettingsInformationResult(setSettingsInfo, new SetSettingsInitializationResult(results), successResult);
			}
			catch (Exception e)
			{
				var message = string.Format(PluginResource.SessionSettingError, setSettingsInfo.DeviceInfo, e.Message);
				_logger.Error(message);
				results.Add(new SetSettingsResult(setSettingsInfo.DeviceInfo.Guid, 0, false, 0, ExceptionMessage(e)));
				var errorResult = new TaskExecuteResult(stopWatch.Elapsed, message);
				return new SetSettingsInformationResult(setSettingsInfo, new SetSettingsInitializationResult(results), errorResult);

			}
			finally
			{
				stopWatch.Stop();
			}
		}

		protected override SetSettingsInformationResult SetNtpInternal(ISessionStartResult<HikSessionId> session, SetSettingsInformationInfo setSettingsInfo, CancellationToken token)
		{
			var stopWatch = new Stopwatch();
			stopWatch.Start();

			var results = new List<SetSettingsResult>();
			try
			{
				// Same get-then-set pairing as in SetTimeInternal, applied to the NTP block alone.
				GetNtpSettings((int)session.SessionId, setSettingsInfo.DeviceInfo.Guid);
				SetNtpSettings((int)session.SessionId, setSettingsInfo.DeviceInfo.Guid, setSettingsInfo.SettingsCollection);
				results.Add(new SetSettingsResult(setSettingsInfo.DeviceInfo.Guid, 0, true, 0, ""));

				var successResult = new TaskExecuteResult(stopWatch.Elapsed);
				return new SetSettingsInformationResult(setSettingsInfo, new SetSettingsInitializationResult(results), successResult);
			}
			catch (Exception e)
			{
				var message = string.Format(PluginResource.SessionSettingError, setSettingsInfo.DeviceInfo, e.Message);
				_logger.Error(message);
				results.Add(new SetSettingsResult(setSettingsInfo.DeviceInfo.Guid, 0, false, 0, ExceptionMessage(e)));
				var errorResult = new TaskExecuteResult(stopWatch.Elapsed, message);
				return new SetSettingsInformationResult(setSettingsInfo, new SetSettingsInitializationResult(results), errorResult);

			}
			finally
			{
				stopWatch.Stop();
			}
		}

		#endregion

		#region Maintenance

		protected override SettingsInformationResult GetMaintenanceInternal(ISessionStartResult<HikSessionId> session, SettingsInformationInfo settingsInfo, CancellationToken token)
		{
			var stopWatch = new Stopwatch();
			stopWatch.Start();

			try
			{
				// Reads the auto-reboot schedule from the device without the cache.
				var maintenanceInfo = GetMaintenanceSettings((int)session.SessionId, settingsInfo.DeviceInfo.Guid);

				var settingsInit = GetSettingsInitializationResult(maintenanceInfo);

				var successResult = new TaskExecuteResult(stopWatch.Elapsed);
				return new SettingsInformationResult(settingsInfo, settingsInit, successResult);
			}
			catch (Exception e)
			{
				var message = string.Format(PluginResource.SessionSettingError, settingsInfo.DeviceInfo, e.Message);
				_logger.Error(message);
				var errorResult = new TaskExecuteResult(stopWatch.Elapsed, message);
				return new SettingsInformationResult(settingsInfo, new SettingsInitializationResult(new Dictionary<string, string>()), errorResult);
			}
			finally
			{
				stopWatch.Stop();
			}
		}

		protected override SetSettingsInformationResult SetMaintenanceInternal(ISessionStartResult<HikSessionId> session, SetSettingsInformationInfo setSettingsInfo, CancellationToken token)
		{
			var stopWatch = new Stopwatch();
			stopWatch.Start();

			var results = new List<SetSettingsResult>();
			try
			{
				// Refreshes the stored reboot structure, so SetMaintenanceSettings edits the
				// device's current values.
				GetMaintenanceSettings((int)session.SessionId, setSettingsInfo.DeviceInfo.Guid);
				SetMaintenanceSettings((int)session.SessionId, setSettingsInfo.DeviceInfo.Guid, setSettingsInfo.SettingsCollection);
				results.Add(new SetSettingsResult(setSettingsInfo.DeviceInfo.Guid, 0, true, 0, ""));

				var successResult = new TaskExecuteResult(stopWatch.Elapsed);
				return new SetSettingsInformationResult(setSettingsInfo, new SetSettingsInitializationResult(results), successResult);
			}
			catch (Exception e)
			{
				var message = string.Format(PluginResource.SessionSettingError, setSettingsInfo.DeviceInfo, e.Message);
				_logger.Error(message);
				results.Add(new SetSettingsResult(setSettingsInfo.DeviceInfo.Guid, 0, false, 0, ExceptionMessage(e)));
				var errorResult = new TaskExecuteResult(stopWatch.Elapsed, message);
				return new SetSettingsInformationResult(setSettingsInfo, new SetSettingsInitializationResult(results), errorResult);

			}
			finally
			{
				stopWatch.Stop();
			}
		}
		#endregion

		#region RTSP

		/// <summary>
		/// Получить rtsp-ссылку устройства.
		/// </summary>
		/// <param name="session">
		/// Сессия.
		/// </param>
		/// <param name="rtspInformationInfo"><see cref="RtspInformationInfo"/></param>
		/// <param name="token">Токен отмены.</param>
		/// <returns><see cref="RtspInformationResult"/></returns>
		public override RtspInformationResult GetStreamRtspLinkInternal(ISessionStartResult<HikSessionId> session,
			RtspInformationInfo rtspInformationInfo,
			CancellationToken token)
		{
			// Builds the link from stored device data without any SDK call, which is why the
			// result reports a fixed 1 ms.
			var ip = rtspInformationInfo.DeviceInfo.Ip;
			var port = rtspInformationInfo.RtspPort;
			var login = rtspInformationInfo.DeviceInfo.AutorizationInfo.Login;
			var password = rtspInformationInfo.DeviceInfo.AutorizationInfo.Password;
			// Credentials are placed in the URL as "login:password@" in front of the host.
			var paramsUser = string.Format("{0}:{1}@", login, password);
			var channelNumber = rtspInformationInfo.ChannelNumber;

			// Channel 0 with StreamTypes.Main gives the path /h264/ch1/main/av_stream; any other
			// stream type gives .../sub/av_stream.
			var rtspLink = $"rtsp://{paramsUser}{ip}:{port}/h264/ch{channelNumber + 1}/{(rtspInformationInfo.StreamType == StreamTypes.Main ? "main" : "sub")}/av_stream";
			return new RtspInformationResult(rtspInformationInfo, rtspLink, new TaskExecuteResult(TimeSpan.FromMilliseconds(1)));
		}
		#endregion

		#region linux && windows access

		public DeviceInfoV30 GetDeviceInfoV30(Guid deviceGuid)
		{
			// Looks only in the holder and never queries the device; GetDeviceInformationInternal
			// checks the result against null.
			var keySettings = new KeySettings(typeof(DeviceInfoV30), deviceGuid);
			return _settingsHolder.GetByKey<DeviceInfoV30>(keySettings);
		}

		/// <summary>
		/// Получить настройки устройства.
		/// </summary>
		public NetDvrDeviceCfgV40 GetDeviceSettings(int sessionId, Guid deviceGuid)
		{
			// Cached read: a stored structure that is not default is returned without an SDK call.
			return GetSettings<NetDvrDeviceCfgV40>(DvrConfigCommands.GetDeviceCfgV40, sessionId, deviceGuid);
		}

		/// <summary>
		/// Получить настройки сети.
		/// </summary>
		public NetDvrNetCfgV30 GetNetSettings(int sessionId, Guid deviceGuid)
		{
			// Also cached; GetHttpPort reads HttpPortNo from it.
			return GetSettings<NetDvrNetCfgV30>(DvrConfigCommands.GetNetCfgV30, sessionId, deviceGuid);
		}

		/// <summary>
		/// Получить настройки RTSP.
		/// </summary>
		public NetDvrRtspCfg GetRtspSettings(int sessionId, Guid deviceGuid)
		{
			var type = typeof(NetDvrRtspCfg);
			var keySettings = new KeySettings(type, deviceGuid);
			var rtspInformationInfo = _settingsHolder.GetByKey<NetDvrRtspCfg>(keySettings);

			// Same caching rule as GetSettings<T> with the cache on, but the device read goes
			// through HikClient.GetRtspConfig instead of GetDvrConfig.
			if (!rtspInformationInfo.Equals(default(NetDvrRtspCfg)))
			{
				return rtspInformationInfo;
			}

			var netDvrRtspCfg = HikClient.GetRtspConfig(sessionId);
			_settingsHolder.AddOrUpdate(keySettings, netDvrRtspCfg);
			return netDvrRtspCfg;
		}

		/// <summary>
		/// Получить настройки кодирования для канала.
		/// </summary>
		/// <param name="sessionId">Id сессии.</param>
		/// <param name="guid">Guid устройства.</param>
		/// <param name="channelNumber">Номер канала.</param>
		/// <returns><see cref="NetDvrCompressionCfgV30"/></returns>
		private NetDvrCompressionCfgV30 GetChannelEncodeSetting(int sessionId, Guid guid, int channelNumber)
		{
			// Cache off, so every call reads from the device and overwrites the holder entry keyed
			// with this channel.
			return GetSettings<NetDvrCompressionCfgV30>(DvrConfigCommands.GetCompressCfgV30, sessionId, guid, channelNumber, false);
		}

		private void SetChannelEncodeSettings(int sessionId, Guid deviceGuid, IDictionary<string, string> settingsCollection, int channelNumber)
		{
			// The key includes the channel, so the structure edited is the one
			// GetChannelEncodeSetting stored for the same channel number.
			var keySettings = new KeySettings(typeof(NetDvrCompressionCfgV30), deviceGuid, channelNumber: channelNumber);
			var encodingInfo = _settingsHolder.GetByKey<NetDvrCompressionCfgV30>(keySettings);

			// FillEncodeStruct edits this local by ref, and that edited value is what SetSettings
			// sends.
			FillEncodeStruct(ref encodingInfo, settingsCollection);

			// SetSettings sends this channel one-based, like the read before it.
			SetSettings(DvrConfigCommands.SetCompressCfgV30, encodingInfo, sessionId, channelNumber);
		}

		private NetDvrUserV30 GetUserSettings(int sessionId, Guid deviceGuid)
		{
			// This getter and the ones below pass useCache: false, so they always query the device
			// and refresh the holder. The setters depend on that refresh.
			return GetSettings<NetDvrUserV30>(DvrConfigCommands.GetUserCfgV30, sessionId, deviceGuid, useCache: false);
		}

		private NetDvrTime GetTimeSettings(int sessionId, Guid deviceGuid)
		{
			return GetSettings<NetDvrTime>(DvrConfigCommands.GetTimeCfg, sessionId, deviceGuid, useCache: false);
		}

		private NetDvrNtpPara GetNtpSettings(int sessionId, Guid deviceGuid)
		{
			return GetSettings<NetDvrNtpPara>(DvrConfigCommands.GetNtpCfg, sessionId, deviceGuid, useCache: false);
		}

		private NetDvrZoneAndDst GetTimeZoneSettings(int sessionId, Guid deviceGuid)
		{
			return GetSettings<NetDvrZoneAndDst>(DvrConfigCommands.GetZoneAndDstCfg, sessionId, deviceGuid, useCache: false);
		}

		private NetDvrRecordV40 GetRecordSettings(int sessionId, Guid deviceGuid, int channelNumber)
		{
			return GetSettings<NetDvrRecordV40>(DvrConfigCommands.GetRecordcfgV40, sessionId, deviceGuid, channelNumber, false);
		}

		private NetDvrAutoRebootCfg GetMaintenanceSettings(int sessionId, Guid deviceGuid)
		{
			return GetSettings<NetDvrAutoRebootCfg>(DvrConfigCommands.GetAutoRebootCfg, sessionId, deviceGuid, useCache: false);
		}

		private void SetMaintenanceSettings(int sessionId, Guid deviceGuid, IDictionary<string, string> settings)
		{
			// Sets the reboot day from MaintenanceDay, and the hour and minute from
			// MaintenanceTime.
			var keySettings = new KeySettings(typeof(NetDvrAutoRebootCfg), deviceGuid);
			var autoRebootCfg = _settingsHolder.GetByKey<NetDvrAutoRebootCfg>(keySettings);

			var time = ExtractValue(SettingsKeys.MaintenanceTime, settings);
			// Parsed with the invariant culture: the getter's "03:30:00" form gives hour 3 and
			// minute 30, and the seconds are dropped.
			var timeOfDay = DateTime.Parse(time, CultureInfo.InvariantCulture);
			// Convert.ToByte accepts only 0–255 and throws on anything outside that range or on
			// text that is not a number.
			autoRebootCfg.StruRebootTime.ByDate = Convert.ToByte(ExtractValue(SettingsKeys.MaintenanceDay, settings));
			autoRebootCfg.StruRebootTime.ByHour = Convert.ToByte(timeOfDay.Hour);
			autoRebootCfg.StruRebootTime.ByMinute = Convert.ToByte(timeOfDay.Minute);

			SetSettings(DvrConfigCommands.SetAutoRebootCfg, autoRebootCfg, sessionId);
		}

		private void SetTimeSettings(int sessionId, Guid deviceGuid, IDictionary<string, string> settings)
		{
			var keySettings = new KeySettings(typeof(NetDvrTime), deviceGuid);
			var timeInfo = _settingsHolder.GetByKey<NetDvrTime>(keySettings);

			// Convert.ToDateTime uses the current culture; the date is tried in the getter's
			// "dd.MM.yyyy" first.
			var time = Convert.ToDateTime(ExtractValue(SettingsKeys.Time, settings));
			// Seconds are kept for the clock, unlike the reboot time, which keeps only hour and
			// minute.
			timeInfo.dwHour = (uint)time.Hour;
			timeInfo.dwMinute = (uint)time.Minute;
			timeInfo.dwSecond = (uint)time.Second;

			var date = ParseDate(ExtractValue(SettingsKeys.Date, settings));
			timeInfo.dwYear = (uint)date.Year;
			timeInfo.dwMonth = (uint)date.Month;
			timeInfo.dwDay = (uint)date.Day;

			SetSettings(DvrConfigCommands.SetTimeCfg, timeInfo, sessionId);
		}

		private void SetNtpSettings(int sessionId, Guid deviceGuid, IDictionary<string, string> settings)
		{
			var keySettings = new KeySettings(typeof(NetDvrNtpPara), deviceGuid);
			var ntpInfo = _settingsHolder.GetByKey<NetDvrNtpPara>(keySettings);

			// The mode is compared case-sensitively. "NTP" turns NTP on with a server and port,
			// and "CLIENT" turns it off and sets the offset. Any other value changes nothing, but
			// the block is still written back.
			var timeAction = ExtractValue(SettingsKeys.TimeAction, settings);
			if (timeAction == "NTP")
			{
				var ntpServerName = Encoding.ASCII.GetBytes(ExtractValue(SettingsKeys.NtpServer, settings));
				// The buffer is cleared first, so no tail of a longer old name is left. A name
				// longer than the ntpServer array throws IndexOutOfRangeException.
				Array.Clear(ntpInfo.ntpServer, 0, ntpInfo.ntpServer.Length);
				for (int i = 0; i < ntpServerName.Length; i++)
				{
					ntpInfo.ntpServer[i] = ntpServerName[i];
				}

				ntpInfo.enableNTP = (byte)1;
				ntpInfo.ntpPort = Convert.ToUInt16(ExtractValue(SettingsKeys.NtpPort, settings));
			}

			if (timeAction == "CLIENT")
			{
				var timeZone = ExtractValue(SettingsKeys.TimeZone, settings);
				if (timeZone != null)
				{
					// Expects the getter's "UTC +08:00" form: the part after the space, "+08:00",
					// splits into h = 8 and m = 0. A value without a space throws
					// IndexOutOfRangeException.
					var timeDiff = timeZone.Split(' ')[1];
					var h = Convert.ToSByte(timeDiff.Split(':')[0]);
					var m = Convert.ToSByte(timeDiff.Split(':')[1]);

					// In CLIENT mode, the server name and port are left as they were.
					ntpInfo.enableNTP = 0x00;
					ntpInfo.timeDifferenceH = h;
					ntpInfo.timeDifferenceM = m;
				}
			}

			SetSettings(DvrConfigCommands.SetNtpCfg, ntpInfo, sessionId);
		}

		/// <summary>
		/// Получить настройки.
		/// </summary>
		/// <param name="type"><see cref="DvrConfigCommands"/> Тип запрашиваемых настроек устройства. </param>
		/// <param name="sessionId">Id сессии на устройство.</param>
		/// <param name="channelNumber">Номер канала. -1 - задачи устройства.</param>
		/// <param name="useCache">Использовать кэш.</param>
		/// <returns>Структура с настройками устройства запрошенного типа.</returns>
		private T GetSettings<T>(DvrConfigCommands type, int sessionId, Guid deviceGuid, int? channelNumber = null, bool useCache = true) where T : struct
		{
			// The key holds type, device and channel, so per-channel and device-wide copies of one
			// structure are kept apart.
			var keySettings = new KeySettings(typeof(T), deviceGuid, channelNumber);
			var dataStruct = _settingsHolder.GetByKey<T>(keySettings);
			// A stored value equal to default(T) counts as absent. With useCache false, the stored
			// value is ignored either way and the device is queried.
			if (!dataStruct.Equals(default(T)))
			{
				if (useCache)
				{
					return dataStruct;
				}
			}

			// A null channel gives null + 1 = null and falls back to INVALID_CHANNEL (-1). Channel
			// 0 becomes 1, so the SDK always sees one-based channels.
			var info = GetStructure<T>((ptr, structSize) => HikClient.GetDvrConfig(sessionId, type, channelNumber + 1 ?? INVALID_CHANNEL, ptr, (uint)structSize));

			// The fresh structure replaces whatever the holder had, and that is what the setters
			// later read.
			_settingsHolder.AddOrUpdate(keySettings, info);

			return info;
		}

		private void SetSettings<T>(DvrConfigCommands type, T dataStruct, int sessionId, int? channelNumber = null)
			where T : struct
		{
			// Same channel mapping as GetSettings<T>; the structure sent is not stored back in the
			// holder.
			SetStructure(dataStruct, (ptr, structSize) => HikClient.SetDvrConfig(sessionId, type, channelNumber + 1 ?? INVALID_CHANNEL, ptr, (uint)structSize));
		}

		/// <summary>
		/// Получить HTTP-порт устройства.
		/// </summary>
		/// <param name="sessionId">Id сессии.</param>
		/// <returns>Http-порт.</returns>
		private int GetHttpPort(int sessionId, Guid deviceGuid)
		{
			try
			{
				// Uses the stored network structure when present, and otherwise reads it from the
				// device.
				var netSettings = GetNetSettings(sessionId, deviceGuid);
				return netSettings.HttpPortNo;
			}
			catch (Exception)
			{
				// Any failure yields 0 rather than an exception, so device information can still
				// be built.
				return 0;
			}
		}

		/// <summary>
		/// Получить RTSP-порт устройства.
		/// </summary>
		/// <param name="sessionId">Id сессии.</param>
		/// <returns>RTSP-порт.</returns>
		private int GetRtspPort(int sessionId, Guid deviceGuid)
		{
			try
			{
				var rtspConfig = GetRtspSettings(sessionId, deviceGuid);
				if (rtspConfig.Port != 0)
				{
					return rtspConfig.Port;
				}

				// 554 is returned both when the device reports port 0 and when the lookup fails.
				return 554;
			}
			catch (Exception)
			{
				return 554;
			}
		}

		private string GetFirmwareVersion(NetDvrDeviceCfgV40 netDvrDeviceCfgV40)
		{
			// The top byte and the next byte form the first two parts, and the low 16 bits the
			// third: 0x05030007 gives "5.3.7".
			var deviceVersion = string.Format("{0}.{1}.{2}",
				(netDvrDeviceCfgV40.dwSoftwareVersion & 0xff000000) >> 24,
				(netDvrDeviceCfgV40.dwSoftwareVersion & 0x00ff0000) >> 16,
				(netDvrDeviceCfgV40.dwSoftwareVersion & 0x0000ffff));

			// The three low bytes become two-digit groups: 0x00010203 gives "010203".
			var deviceBuildVersion = string.Format("{0:00}{1:00}{2:00}",
				(netDvrDeviceCfgV40.dwSoftwareBuildDate & 0x00ff0000) >> 16,
				(netDvrDeviceCfgV40.dwSoftwareBuildDate & 0x0000ff00) >> 8,
				(netDvrDeviceCfgV40.dwSoftwareBuildDate & 0x000000ff));

			// Combined, e.g. "V5.3.7 build 010203".
			var fullVersion = string.Format("V{0} build {1}", deviceVersion, deviceBuildVersion);
			return fullVersion;
		}

		#endregion

		#region Конвертирование данных

		/// <summary>
		/// Получить результат получения настроек.
		/// </summary>
		/// <param name="channelEncodingInfo"></param>
		/// <returns><see cref="SettingsInitializationResult"/></returns>
		private SettingsInitializationResult GetSettingsInitializationResult(NetDvrCompressionCfgV30 channelEncodingInfo)
		{
			var initResult = new SettingsInitializationResult(new Dictionary<string, string>());

			// struNormHighRecordPara feeds the Main keys and struNetPara the Extra keys;
			// FillEncodeStruct uses the same pairing when writing.
			var streamMain = channelEncodingInfo.struNormHighRecordPara;
			var streamExtra = channelEncodingInfo.struNetPara;

			initResult.SettingsInfo.Add(SettingsKeys.VideoEncodeMain, ConverVideoCodec(streamMain.byVideoEncType, streamMain.byVideoEncComplexity));
			// A resolution code missing from the map adds a null value under this key.
			initResult.SettingsInfo.Add(SettingsKeys.ResolutionMain, ConvertResolution(streamMain.byResolution));
			initResult.SettingsInfo.Add(SettingsKeys.FramerateMain, ConvertFramerate(streamMain.dwVideoFrameRate));
			// Mode names are upper-cased before they are reported.
			initResult.SettingsInfo.Add(SettingsKeys.BitrateModeMain, ConvertBitrateType(streamMain.byBitrateType).ToString().ToUpper());
			initResult.SettingsInfo.Add(SettingsKeys.BitrateMain, ConvertBitrate(streamMain.dwVideoBitrate));
			initResult.SettingsInfo.Add(SettingsKeys.IframeMain, streamMain.wIntervalFrameI.ToString());
			initResult.SettingsInfo.Add(SettingsKeys.AudioEncodeMain, ConvertAudioCodec(streamMain.byAudioEncType).ToString());
			// AudioEnable carries byStreamType as a number, which FillEncodeStruct writes back
			// with Convert.ToByte.
			initResult.SettingsInfo.Add(SettingsKeys.AudioEnableMain, streamMain.byStreamType.ToString());

			initResult.SettingsInfo.Add(SettingsKeys.VideoEncodeExtra, ConverVideoCodec(streamExtra.byVideoEncType, streamExtra.byVideoEncComplexity));
			initResult.SettingsInfo.Add(SettingsKeys.ResolutionExtra, ConvertResolution(streamExtra.byResolution));
			initResult.SettingsInfo.Add(SettingsKeys.FramerateExtra, ConvertFramerate(streamExtra.dwVideoFrameRate));
			initResult.SettingsInfo.Add(SettingsKeys.BitrateModeExtra, ConvertBitrateType(streamExtra.byBitrateType).ToString().ToUpper());
			initResult.SettingsInfo.Add(SettingsKeys.BitrateExtra, ConvertBitrate(streamExtra.dwVideoBitrate));
			initResult.SettingsInfo.Add(SettingsKeys.IframeExtra, streamExtra.wIntervalFrameI.ToString());
			initResult.SettingsInfo.Add(SettingsKeys.AudioEncodeExtra, ConvertAudioCodec(streamExtra.byAudioEncType).ToString());
			initResult.SettingsInfo.Add(SettingsKeys.AudioEnableExtra, streamExtra.byStreamType.ToString());

			// If validation fails, the whole dictionary is emptied, and the caller still reports
			// success with no settings.
			if (!ValidateVideoSettings(initResult.SettingsInfo))
			{
				initResult.SettingsInfo.Clear();
			}

			return initResult;
		}

		/// <summary>
		/// Writes only the keys present in settings. Each missing key keeps the value read from the
		/// device just before, so a partial update keeps the rest.
		/// </summary>
		private void FillEncodeStruct(ref NetDvrCompressionCfgV30 encodeStruct, IDictionary<string, string> settings)
		{
			string settingValue;
			if ((settingValue = ExtractValue(SettingsKeys.VideoEncodeMain, settings)) != null)
			{
				var videoCodec = ConvertVideoCodec(settingValue);
				// 200 and 250 are in-plugin markers from ConvertVideoCodec, not SDK codes. Both
				// write H.264's code 1, with complexity 0 for H264BASE and 2 for H264HIGH; any other
				// codec writes its code with complexity 1.
				if (videoCodec == 200)
				{
					encodeStruct.struNormHighRecordPara.byVideoEncType = 1;
					encodeStruct.struNormHighRecordPara.byVideoEncComplexity = 0;
				}
				else if (videoCodec == 250)
				{
					encodeStruct.struNormHighRecordPara.byVideoEncType = 1;
					encodeStruct.struNormHighRecordPara.byVideoEncComplexity = 2;
				}
				else
				{
					encodeStruct.struNormHighRecordPara.byVideoEncType = videoCodec;
					encodeStruct.struNormHighRecordPara.byVideoEncComplexity = 1;
				}
			}

			// A "width;height" string not in the map throws BusinessLogicException before anything
			// is sent for this channel.
			if ((settingValue = ExtractValue(SettingsKeys.ResolutionMain, settings)) != null)
			{
				encodeStruct.struNormHighRecordPara.byResolution = ConvertResolution(settingValue);
			}
			if ((settingValue = ExtractValue(SettingsKeys.FramerateMain, settings)) != null)
			{
				// Only whole numbers from the framerate table map to codes; any other whole number
				// becomes 0. Text such as the getter's "1/2" makes Convert.ToInt32 throw
				// FormatException.
				encodeStruct.struNormHighRecordPara.dwVideoFrameRate = ConvertFramerate(settingValue);
			}
			if ((settingValue = ExtractValue(SettingsKeys.BitrateModeMain, settings)) != null)
			{
				encodeStruct.struNormHighRecordPara.byBitrateType = ConvertBitrateType(settingValue);
			}
			// Table values become codes; other numbers are sent with the high bit set, as
			// ConvertBitrate(string) shows.
			if ((settingValue = ExtractValue(SettingsKeys.BitrateMain, settings)) != null)
			{
				encodeStruct.struNormHighRecordPara.dwVideoBitrate = ConvertBitrate(settingValue);
			}
			if ((settingValue = ExtractValue(SettingsKeys.IframeMain, settings)) != null)
			{
				// The field is 16-bit, so intervals up to 65535 are taken.
				encodeStruct.struNormHighRecordPara.wIntervalFrameI = Convert.ToUInt16(settingValue);
			}
			if ((settingValue = ExtractValue(SettingsKeys.AudioEncodeMain, settings)) != null)
			{
				encodeStruct.struNormHighRecordPara.byAudioEncType = ConvertAudioCodec(settingValue);
			}
			// Convert.ToByte takes the same numeric form the getter reports for AudioEnable.
			if ((settingValue = ExtractValue(SettingsKeys.AudioEnableMain, settings)) != null)
			{
				encodeStruct.struNormHighRecordPara.byStreamType = Convert.ToByte(settingValue);
			}

			// The extra stream uses the same codec markers and complexity values as the main
			// stream above.
			if ((settingValue = ExtractValue(SettingsKeys.VideoEncodeExtra, settings)) != null)
			{
				var videoCodec = ConvertVideoCodec(settingValue);
				if (videoCodec == 200)
				{
					encodeStruct.struNetPara.byVideoEncType = 1;
					encodeStruct.struNetPara.byVideoEncComplexity = 0;
				}
				else if (videoCodec == 250)
				{
					encodeStruct.struNetPara.byVideoEncType = 1;
					encodeStruct.struNetPara.byVideoEncComplexity = 2;
				}
				else
				{
					encodeStruct.struNetPara.byVideoEncType = videoCodec;
					encodeStruct.struNetPara.byVideoEncComplexity = 1;
				}
			}

			if ((settingValue = ExtractValue(SettingsKeys.ResolutionExtra, settings)) != null)
			{
				encodeStruct.struNetPara.byResolution = ConvertResolution(settingValue);
			}
			if ((settingValue = ExtractValue(SettingsKeys.FramerateExtra, settings)) != null)
			{
				encodeStruct.struNetPara.dwVideoFrameRate = ConvertFramerate(settingValue);
			}
			if ((settingValue = ExtractValue(SettingsKeys.BitrateModeExtra, settings)) != null)
			{
				encodeStruct.struNetPara.byBitrateType = ConvertBitrateType(settingValue);
			}
			if ((settingValue = ExtractValue(SettingsKeys.BitrateExtra, settings)) != null)
			{
				encodeStruct.struNetPara.dwVideoBitrate = ConvertBitrate(settingValue);
			}
			if ((settingValue = ExtractValue(SettingsKeys.IframeExtra, settings)) != null)
			{
				encodeStruct.struNetPara.wIntervalFrameI = Convert.ToUInt16(settingValue);
			}
			if ((settingValue = ExtractValue(SettingsKeys.AudioEncodeExtra, settings)) != null)
			{
				encodeStruct.struNetPara.byAudioEncType = ConvertAudioCodec(settingValue);
			}
			if ((settingValue = ExtractValue(SettingsKeys.AudioEnableExtra, settings)) != null)
			{
				encodeStruct.struNetPara.byStreamType = Convert.ToByte(settingValue);
			}
		}

		private SettingsInitializationResult GetSettingsInitializationResult(NetDvrUserV30 userInfo)
		{
			var initResult = new SettingsInitializationResult(new Dictionary<string, string>());

			// Each non-empty name is followed by ';', so names "admin" and "op" give "admin;op;".
			// A table with no names gives an empty string.
			var userNameString = new StringBuilder();
			for (int i = 0; i < userInfo.struUser.Length; i++)
			{
				// Splitting at the first '\0' drops the padding of the fixed-size field.
				var userName = Encoding.ASCII.GetString(userInfo.struUser[i].sUserName).Split('\0')[0];
				if (userName != String.Empty)
				{
					userNameString.Append(string.Format("{0};", userName));

				}
			}

			initResult.SettingsInfo.Add(SettingsKeys.UserList, userNameString.ToString());

			return initResult;
		}

		private SettingsInitializationResult GetSettingsInitializationResult(NetDvrTime timeInfo, NetDvrNtpPara ntpInfo)
		{
			var initResult = new SettingsInitializationResult(new Dictionary<string, string>());
			// Uses NetDvrTime's explicit conversion to DateTime; the same value supplies both the
			// Date and the Time strings.
			initResult.SettingsInfo.Add(SettingsKeys.Date, ((DateTime)timeInfo).ToString("dd.MM.yyyy"));
			initResult.SettingsInfo.Add(SettingsKeys.Time, ((DateTime)timeInfo).ToString("HH:mm:ss"));

			// Zero or positive hours get an explicit "+": 8 and 0 give "UTC +08:00", while -5 and
			// 30 give "UTC -05:30". SetNtpSettings splits this form on the space and the colon.
			var timeDifference = string.Format(ntpInfo.timeDifferenceH >= 0 ? "UTC +{0:D2}:{1:D2}" : "UTC {0:D2}:{1:D2}", ntpInfo.timeDifferenceH, ntpInfo.timeDifferenceM);
			initResult.SettingsInfo.Add(SettingsKeys.TimeZone, timeDifference);
			// enableNTP is reported as its numeric value, e.g. "1".
			initResult.SettingsInfo.Add(SettingsKeys.NtpEnable, Convert.ToInt32(ntpInfo.enableNTP).ToString());
			initResult.SettingsInfo.Add(SettingsKeys.NtpServer, Encoding.ASCII.GetString(ntpInfo.ntpServer).Split('\0')[0]);
			initResult.SettingsInfo.Add(SettingsKeys.NtpPort, ntpInfo.ntpPort.ToString());
			initResult.SettingsInfo.Add(SettingsKeys.NtpInterval, ntpInfo.interval.ToString());

			return initResult;
		}

		private SettingsInitializationResult GetSettingsInitializationResult(NetDvrAutoRebootCfg maintenanceInfo)
		{
			// MaintenanceTime uses TimeSpan's default format: hour 3 and minute 30 give
			// "03:30:00", which SetMaintenanceSettings parses back.
			var initResult = new SettingsInitializationResult(new Dictionary<string, string>()
			{
				{SettingsKeys.MaintenanceDay, maintenanceInfo.StruRebootTime.ByDate.ToString()},
				{
					SettingsKeys.MaintenanceTime,
					new TimeSpan(maintenanceInfo.StruRebootTime.ByHour, maintenanceInfo.StruRebootTime.ByMinute, 0).ToString()
				}
			});

			return initResult;
		}

		/// <summary>
		/// Конвертирование типов DVR устройств.
		/// </summary>
		/// <param name="devType">Код SDK для устройства.</param>
		/// <returns><see cref="DeviceTypes"/> Тип устройства.</returns>
		private DeviceTypes ConvertDeviceType(ushort devType)
		{
			// Codes 30 to 49 inclusive map to Dvr; every other code, including 0, is Unknown.
			if (devType >= 30 && devType <= 49)
			{
				return DeviceTypes.Dvr;
			}
			else
			{
				return DeviceTypes.Unknown;
			}
		}

		/// <summary>
		/// Конвертирование типов кодирования видео.
		/// </summary>
		/// <param name="encodeMode">SDK код.</param>
		/// <param name="profile">SDK код профиля кодирования.</param>
		/// <returns>Тип кодирования видео.</returns>
		private string ConverVideoCodec(byte encodeMode, byte profile)
		{
			// Codes 0 and 1 both go through the profile check. The names returned are ones
			// ConvertVideoCodec accepts, so a read value can be written back.
			switch (encodeMode)
			{
				case 0x00:
				case 0x01:
					// Profile 1 gives the enum's H264MAIN name. Profiles 0 and 2 give literal
					// strings that ConvertVideoCodec maps to its 200 and 250 markers. Any other
					// profile gives an empty string.
					if (profile == 0x01)
					{
						return VideoEncodeModes.H264MAIN.ToString();
					}
					else if (profile == 0x00)
					{
						return "H264BASE";
					}
					else if (profile == 0x02)
					{
						return "H264HIGH";
					}
					else
					{
						return string.Empty;
					}
				case 0x02:
					return VideoEncodeModes.JPEG.ToString();
				case 0x03:
					return VideoEncodeModes.MPEG4.ToString();
				default:
					return string.Empty;
			}
		}

		private byte ConvertVideoCodec(string videoEncodeMode)
		{
			// Enum.TryParse is case-sensitive here. A name that parses but matches no case falls
			// through to the string checks below.
			if (Enum.TryParse(videoEncodeMode, out VideoEncodeModes parseResult))
			{
				switch (parseResult)
				{
					case VideoEncodeModes.ASF:
						return (byte)0;
					case VideoEncodeModes.JPEG:
						return (byte)2;
					// H263 and JPEG both give 2, so a written H263 reads back as JPEG.
					case VideoEncodeModes.H263:
						return (byte)2;
					case VideoEncodeModes.H264:
						return (byte)1;
					case VideoEncodeModes.MPEG2:
						return (byte)4;
					case VideoEncodeModes.MPEG4:
						return (byte)3;
					case VideoEncodeModes.M7701:
						return (byte)6;
					// Plain H264 and H264MAIN both give 1. Since FillEncodeStruct writes them with
					// complexity 1, either one reads back as H264MAIN.
					case VideoEncodeModes.H264MAIN:
						return (byte)1;
				}
			}

			// 200 and 250 lie outside the enum-mapped codes 0–6, so they cannot clash with them.
			if (videoEncodeMode == "H264BASE")
			{
				return (byte)200;
			}

			if (videoEncodeMode == "H264HIGH")
			{
				return (byte)250;
			}

			// Any name not recognised above gives 0, the same code as ASF.
			return (byte)0;
		}

		/// <summary>
		/// Конвертирование разрешения видео.
		/// </summary>
		/// <param name="resolution">SDK код разрешения видео.</param>
		/// <returns>Разрешение видео.</returns>
		private string ConvertResolution(byte resolution)
		{
			// Returns null rather than throwing for a code not in the map.
			if (!_resolutionMap.ContainsKey(resolution))
			{
				return null;
			}

			return _resolutionMap[resolution];
		}

		private byte ConvertResolution(string resolution)
		{
			// When nothing matches, FirstOrDefault yields a pair with a null Value, which the
			// check below tells apart from a hit.
			var pair = _resolutionMap.FirstOrDefault(res => res.Value == resolution);
			if (pair.Value != null && pair.Value == resolution)
			{
				return pair.Key;
			}

			// The message shows the resolution with ';' replaced by 'x', e.g. "1280;721" appears
			// as "1280x721".
			var message = string.Format(BaseDeviceSettings_ResolutionNotSupported, resolution.Replace(";", "x"));
			throw new BusinessLogicException(message);
		}

		/// <summary>
		/// Перевод sdk-битрейта в значение для плагина.
		/// </summary>
		/// <param name="bitrate">Sdk-битрейт.</param>
		/// <returns>Битрейт.</returns>
		private string ConvertBitrate(uint bitrate)
		{
			// When the high bit is set, the value is a raw bitrate rather than a table code. It is
			// returned without that bit, as the setter takes it.
			if ((bitrate & 0x80000000) == 0x80000000)
			{
				return (bitrate & 0x7FFFFFFF).ToString();
			}

			// Codes 1 to 0x1B map to fixed values; any other code without the high bit gives "0".
			switch (bitrate)
			{
				case 0x01:
					return "16";
				case 0x02:
					return "32";
				case 0x03:
					return "48";
				case 0x04:
					return "64";
				case 0x05:
					return "80";
				case 0x06:
					return "96";
				case 0x07:
					return "128";
				case 0x08:
					return "160";
				case 0x09:
					return "192";
				case 0x0a:
					return "224";
				case 0x0b:
					return "256";
				case 0x0c:
					return "320";
				case 0x0d:
					return "384";
				case 0x0e:
					return "448";
				case 0x0f:
					return "512";
				case 0x10:
					return "640";
				case 0x11:
					return "768";
				case 0x12:
					return "896";
				case 0x13:
					return "1024";
				case 0x14:
					return "1280";
				case 0x15:
					return "1536";
				case 0x16:
					return "1792";
				case 0x17:
					return "2048";
				case 0x18:
					return "3072";
				case 0x19:
					return "4096";
				case 0x1a:
					return "8192";
				case 0x1b:
					return "16384";
				default:
					return "0";
			}
		}

		private uint ConvertBitrate(string bitrate)
		{
			// Text that is not a number makes Convert.ToInt32 throw FormatException.
			var value = Convert.ToInt32(bitrate);
			switch (value)
			{
				case 16:
					return 0x01;
				case 32:
					return 0x02;
				case 48:
					return 0x03;
				case 64:
					return 0x04;
				case 80:
					return 0x05;
				case 96:
					return 0x06;
				case 128:
					return 0x07;
				case 160:
					return 0x08;
				case 192:
					return 0x09;
				case 224:
					return 0x0a;
				case 256:
					return 0x0b;
				case 320:
					return 0x0c;
				case 384:
					return 0x0d;
				case 448:
					return 0x0e;
				case 512:
					return 0x0f;
				case 640:
					return 0x10;
				case 768:
					return 0x11;
				case 896:
					return 0x12;
				case 1024:
					return 0x13;
				case 1280:
					return 0x14;
				case 1536:
					return 0x15;
				case 1792:
					return 0x16;
				case 2048:
					return 0x17;
				case 3072:
					return 0x18;
				case 4096:
					return 0x19;
				case 8192:
					return 0x1a;
				case 16384:
					return 0x1b;
				default:
					// A value outside the table is sent raw with the high bit set: "3000" becomes
					// 0x80000BB8, which ConvertBitrate(uint) turns back into "3000".
					return (uint)(value | 0x80000000);
			}
		}

		/// <summary>
		/// Конвертирование частоты кадров.
		/// </summary>
		/// <param name="framerate">SDK значение частоты кадров.</param>
		/// <returns>Частота кадров.</returns>
		private string ConvertFramerate(uint framerate)
		{
			// Codes 1 to 4 give fractional strings, and codes 0x0E and 0x0F give 15 and 18, out of
			// ascending order; anything else gives "0".
			switch (framerate)
			{
				case 0x01:
					return "1/16";
				case 0x02:
					return "1/8";
				case 0x03:
					return "1/4";
				case 0x04:
					return "1/2";
				case 0x05:
					return "1";
				case 0x06:
					return "2";
				case 0x07:
					return "4";
				case 0x08:
					return "6";
				case 0x09:
					return "8";
				case 0x0a:
					return "10";
				case 0x0b:
					return "12";
				case 0x0c:
					return "16";
				case 0x0d:
					return "20";
				case 0x0e:
					return "15";
				case 0x0f:
					return "18";
				case 0x10:
					return "22";
				case 0x11:
					return "25";
				case 0x12:
					return "30";
				case 0x13:
					return "35";
				case 0x14:
					return "40";
				case 0x15:
					return "45";
				case 0x16:
					return "50";
				case 0x17:
					return "55";
				case 0x18:
					return "60";
				default:
					return "0";
			}
		}

		private uint ConvertFramerate(string framerate)
		{
			// The fractional table entries have no whole-number form here, so they cannot be
			// written back through this method.
			var value = Convert.ToInt32(framerate);

			switch (value)
			{
				case 1:
					return 0x05;
				case 2:
					return 0x06;
				case 4:
					return 0x07;
				case 6:
					return 0x08;
				case 8:
					return 0x09;
				case 10:
					return 0x0a;
				case 12:
					return 0x0b;
				case 16:
					return 0x0c;
				case 20:
					return 0x0d;
				case 15:
					return 0x0e;
				case 18:
					return 0x0f;
				case 22:
					return 0x10;
				case 25:
					return 0x11;
				case 30:
					return 0x12;
				case 35:
					return 0x13;
				case 40:
					return 0x14;
				case 45:
					return 0x15;
				case 50:
					return 0x16;
				case 55:
					return 0x17;
				case 60:
					return 0x18;
				// A whole number not in the table, such as 24, becomes 0.
				default:
					return 0;
			}
		}

		private BitrateModes ConvertBitrateType(byte bitrateType)
		{
			// Only code 1 is CBR; 0 and every unknown code read as VBR.
			switch (bitrateType)
			{
				case 0x01: return BitrateModes.CBR;
				case 0x00: return BitrateModes.VBR;
				default: return BitrateModes.VBR;
			}
		}

		private byte ConvertBitrateType(string bitrateType)
		{
			if (Enum.TryParse(bitrateType, out BitrateModes parseResult))
			{
				switch (parseResult)
				{
					case BitrateModes.CBR:
						return 0x01;
					case BitrateModes.VBR:
						return 0x00;
				}
			}

			// A name that does not parse writes 0, the VBR code.
			return 0x00;
		}

		private AudioEncodeModes ConvertAudioCodec(byte audioEncode)
		{
			// Codes 0–7 map to codecs; any other code becomes N.
			switch (audioEncode)
			{
				case 0x00:
					return AudioEncodeModes.G722;
				case 0x01:
					return AudioEncodeModes.G711U;
				case 0x02:
					return AudioEncodeModes.G711A;
				case 0x03:
					return AudioEncodeModes.G723;
				case 0x04:
					return AudioEncodeModes.G726;
				case 0x05:
					return AudioEncodeModes.MpegL2;
				case 0x06:
					return AudioEncodeModes.Aac;
				case 0x07:
					return AudioEncodeModes.Pcm;
				default:
					return AudioEncodeModes.N;
			}
		}

		private byte ConvertAudioCodec(string audioEncodeMode)
		{
			if (Enum.TryParse(audioEncodeMode, out AudioEncodeModes parseResult))
			{
				switch (parseResult)
				{
					case AudioEncodeModes.G722:
						return 0x00;
					case AudioEncodeModes.G711U:
						return 0x01;
					case AudioEncodeModes.G711A:
						return 0x02;
					case AudioEncodeModes.G723:
						return 0x03;
					case AudioEncodeModes.G726:
						return 0x04;
					case AudioEncodeModes.MpegL2:
						return 0x05;
					case AudioEncodeModes.Aac:
						return 0x06;
					case AudioEncodeModes.Pcm:
						return 0x07;
				}
			}

			// Any name outside the eight mapped codecs, N included, writes 0, the G722 code.
			return 0x00;
		}
		#endregion
	}
}
