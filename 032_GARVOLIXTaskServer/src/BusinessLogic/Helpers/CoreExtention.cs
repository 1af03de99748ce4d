/*
 * Converts a MarshalDevice and per-request values into the plugin-core request objects used for
 * connection, streams, PTZ, recordings, settings and alarms. Every public converter first calls
 * ToDeviceInfo, which rejects a null device and packs credentials, ONVIF data, network identity
 * and a multi-channel flag into one DeviceInfo. Marshal enums are turned into plugin enums by a
 * plain cast, which keeps the numeric value, so the paired enum types must keep matching
 * underlying values. Stream converters wrap channel number, stream type and sound flag into a
 * StreamInfo before building the request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Enums;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.PluginCore.Base.VendorPartImp;
using GARVOLIX.PluginCore.Enums;
using GARVOLIX.PluginCore.Info;
using GARVOLIX.PluginCore.Info.Alarm;
using GARVOLIX.PluginCore.Info.Connect;
using GARVOLIX.PluginCore.Info.DeviceRecords;
using GARVOLIX.PluginCore.Info.Ptz;
using GARVOLIX.PluginCore.Info.Settings;
using GARVOLIX.PluginCore.Info.Streams;
using GARVOLIX.Utils.Helpers;

namespace GARVOLIX.TaskServer.BusinessLogic.Helpers
{
	public static class CoreExtention
	{
		#region ToStartDeviceAlarmListenInfo

		/// <summary>
		/// The marshal event type is cast to the plugin AlarmType by numeric value, and alarmInput
		/// defaults to 0 when the caller names no input.
		/// </summary>
		public static StartDeviceAlarmListenInfo ToStartDeviceAlarmListenInfo(this MarshalDevice mDevice, MarshalAlarmEventType eventType, int alarmInput = 0)
		{
			var deviceInfo = ToDeviceInfo(mDevice);
			return new StartDeviceAlarmListenInfo(deviceInfo, (PluginCore.Results.Alarm.Enum.AlarmType)eventType, alarmInput);
		}

		#endregion

		#region ToStopDeviceAlarmListenInfo

		/// <summary>
		/// Builds the stop request from the same inputs and cast as ToStartDeviceAlarmListenInfo,
		/// so a start/stop pair made from equal arguments describes the same listener.
		/// </summary>
		public static StopDeviceAlarmListenInfo ToStopDeviceAlarmListenInfo(this MarshalDevice mDevice, MarshalAlarmEventType eventType, int alarmInput = 0)
		{
			var deviceInfo = ToDeviceInfo(mDevice);
			return new StopDeviceAlarmListenInfo(deviceInfo, (PluginCore.Results.Alarm.Enum.AlarmType)eventType, alarmInput);
		}

		#endregion

		#region ToConnectToDeviceInfo

		/// <summary>
		/// Only this converter forwards login and password to ToDeviceInfo. Caller credentials
		/// replace the stored ones only when login is non-empty: login "admin" with password null
		/// gives AutorizationInfo("admin", null), while login null keeps the device's own pair.
		/// </summary>
		public static ConnectToDeviceInfo ToConnectToDeviceInfo(this MarshalDevice mDevice, string login = null, string password = null)
		{
			var deviceInfo = ToDeviceInfo(mDevice, login, password);
			return new ConnectToDeviceInfo(deviceInfo);
		}

		#endregion

		#region ToConnectToStreamInfo

		public static ConnectToStreamInfo ToConnectToStreamInfo(this MarshalDevice mDevice, int channelNumber, MarshalStreamTypes type, bool isEnableSound, string login = null, string password = null)
		{
			var deviceInfo = ToDeviceInfo(mDevice);
			// The stream is described by channel, type and sound flag together; the
			// MarshalStreamTypes value is cast to the plugin StreamTypes by number.
			return new ConnectToStreamInfo(deviceInfo, new StreamInfo(channelNumber, (PluginCore.Enums.StreamTypes)type, isEnableSound));
		}

		#endregion

		#region ToDisconnectFromDeviceInfo

		public static DisconnectFromDeviceInfo ToDisconnectFromDeviceInfo(this MarshalDevice mDevice)
		{
			var deviceInfo = ToDeviceInfo(mDevice);
			return new DisconnectFromDeviceInfo(deviceInfo);
		}

		#endregion

		#region ToDisconnectFromStreamInfo

		public static DisconnectFromStreamInfo ToDisconnectFromStreamInfo(this MarshalDevice mDevice, int channelNumber, MarshalStreamTypes type, bool isEnableSound)
		{
			var deviceInfo = ToDeviceInfo(mDevice);
			return new DisconnectFromStreamInfo(deviceInfo, new StreamInfo(channelNumber, (PluginCore.Enums.StreamTypes)type, isEnableSound));
		}

		#endregion

		#region ReconnectToStreamInfo

		/// <summary>
		/// Builds one StreamInfo per requested type, all on the same channel and sound flag, e.g.
		/// two types give two streams on that channel. An empty list gives an empty stream list.
		/// The list is projected before ToDeviceInfo runs, so a null list fails before the device
		/// null check.
		/// </summary>
		public static ReconnectToStreamInfo ToReconnectToStreamInfo(this MarshalDevice mDevice, int channelNumber, List<MarshalStreamTypes> streamTypes, bool isEnableSound)
		{
			var streams = streamTypes.Select(streamType => new StreamInfo(channelNumber, (PluginCore.Enums.StreamTypes)streamType, isEnableSound)).ToList();
			var deviceInfo = ToDeviceInfo(mDevice);
			return new ReconnectToStreamInfo(deviceInfo, streams);
		}

		#endregion

		#region ToDeviceInformationInfo

		public static DeviceInformationInfo ToDeviceInformationInfo(this MarshalDevice mDevice)
		{
			var deviceInfo = ToDeviceInfo(mDevice);
			return new DeviceInformationInfo(deviceInfo);
		}

		#endregion

		#region ToPtzInformationInfo

		public static PtzInformationInfo ToPtzInformationInfo(this MarshalDevice mDevice, int channelNumber)
		{
			var deviceInfo = ToDeviceInfo(mDevice);
			return new PtzInformationInfo(deviceInfo, channelNumber);
		}

		#endregion

		#region ToSettingsInformationInfo

		public static SettingsInformationInfo ToSettingsInformationInfo(this MarshalDevice mDevice, int channelNumber, Guid templateTypeGuid)
		{
			var deviceInfo = ToDeviceInfo(mDevice);
			return new SettingsInformationInfo(deviceInfo, channelNumber, templateTypeGuid);
		}

		#endregion

		#region ToRtspInformationInfo

		/// <summary>
		/// The stream type is handed to the request unchanged, unlike the MarshalStreamTypes
		/// converters, which cast.
		/// </summary>
		public static RtspInformationInfo ToRtspInformationInfo(this MarshalDevice mDevice, int channelNumber, StreamTypes streamType, int rtspPort)
		{
			var deviceInfo = ToDeviceInfo(mDevice);
			return new RtspInformationInfo(deviceInfo, channelNumber, streamType, rtspPort);
		}

		#endregion

		#region ToDisposeDeviceInfo

		public static DisposeDeviceInfo ToDisposeDeviceInfo(this MarshalDevice mDevice)
		{
			var deviceInfo = ToDeviceInfo(mDevice);
			return new DisposeDeviceInfo(deviceInfo);
		}

		#endregion

		#region ToStartStreamInfo

		/// <summary>
		/// Start, stop and current-stream requests share this same StreamInfo construction, so
		/// equal arguments name the same stream.
		/// </summary>
		public static StartStreamInfo ToStartStreamInfo(this MarshalDevice mDevice, int channelNumber, MarshalStreamTypes type, bool isEnableSound)
		{
			var deviceInfo = ToDeviceInfo(mDevice);
			return new StartStreamInfo(deviceInfo, new StreamInfo(channelNumber, (PluginCore.Enums.StreamTypes)type, isEnableSound));
		}

		#endregion

		#region ToStopStreamInfo

		public static StopStreamInfo ToStopStreamInfo(this MarshalDevice mDevice, int channelNumber, MarshalStreamTypes type, bool isEnableSound)
		{
			var deviceInfo = ToDeviceInfo(mDevice);
			return new StopStreamInfo(deviceInfo, new StreamInfo(channelNumber, (PluginCore.Enums.StreamTypes)type, isEnableSound));
		}

		#endregion

		#region ToCurrentStreamInfo

		public static CurrentStreamInfo ToCurrentStreamInfo(this MarshalDevice mDevice, int channelNumber, MarshalStreamTypes type, bool isEnableSound)
		{
			var deviceInfo = ToDeviceInfo(mDevice);
			return new CurrentStreamInfo(deviceInfo, new StreamInfo(channelNumber, (PluginCore.Enums.StreamTypes)type, isEnableSound));
		}

		#endregion

		#region ToPtzPresetInfo

		public static PtzPresetInfo ToPtzPresetInfo(this MarshalDevice mDevice, int channelNumber, int number)
		{
			var deviceInfo = ToDeviceInfo(mDevice);
			return new PtzPresetInfo(deviceInfo, channelNumber, number);
		}

		#endregion

		#region ToPtzTourInfo

		public static PtzTourInfo ToPtzTourInfo(this MarshalDevice mDevice, int channelNumber, int number, bool isStart)
		{
			var deviceInfo = ToDeviceInfo(mDevice);
			return new PtzTourInfo(deviceInfo, channelNumber, number, isStart);
		}

		#endregion

		#region ToPtzLineScanInfo

		public static PtzLineScanInfo ToPtzLineScanInfo(this MarshalDevice mDevice, int channelNumber, bool isStart)
		{
			var deviceInfo = ToDeviceInfo(mDevice);
			return new PtzLineScanInfo(deviceInfo, channelNumber, isStart);
		}

		#endregion

		#region ToPtzMoveOperationInfo

		/// <summary>
		/// The marshal PTZ parameters are mapped by ToPtzParams; a null command is passed on as
		/// null parameters.
		/// </summary>
		public static PtzMoveOperationInfo ToPtzMoveOperationInfo(this MarshalDevice mDevice, int channelNumber, MarshalObjects.Marshal.Ptz.PtzParams command, bool isStart)
		{
			var deviceInfo = ToDeviceInfo(mDevice);
			return new PtzMoveOperationInfo(deviceInfo, channelNumber, command.ToPtzParams(), isStart);
		}

		#endregion

		#region ToPtzSpeedInfo

		/// <summary>
		/// Speed is a byte, so only values 0–255 can reach the request.
		/// </summary>
		public static PtzSpeedInfo ToPtzSpeedInfo(this MarshalDevice mDevice, int channelNumber, byte speed)
		{
			var deviceInfo = ToDeviceInfo(mDevice);
			return new PtzSpeedInfo(deviceInfo, channelNumber, speed);
		}

		#endregion

		#region ToFindRecordInfo

		public static FindRecordInfo ToFindRecordInfo(this MarshalDevice mDevice, int channelNumber, DateTime start, DateTime end)
		{
			var deviceInfo = ToDeviceInfo(mDevice);
			return new FindRecordInfo(deviceInfo, channelNumber, start, end);
		}

		#endregion

		#region ToStartDeviceExportRecordInfo

		public static StartDeviceExportRecordInfo ToStartDeviceExportRecordInfo(this MarshalDevice mDevice, string filePath, int channelNumber, DateTime start, DateTime end)
		{
			var deviceInfo = ToDeviceInfo(mDevice);
			return new StartDeviceExportRecordInfo(deviceInfo, filePath, channelNumber, start, end);
		}

		#endregion

		#region ToDeviceRecordExporterInfo

		public static DeviceRecordExporterInfo ToDeviceRecordExporterInfo(this MarshalDevice mDevice, string pathRaw, string path)
		{
			var deviceInfo = ToDeviceInfo(mDevice);
			return new DeviceRecordExporterInfo(deviceInfo, pathRaw, path);
		}

		#endregion

		#region ToStartDeviceOnlineRecordInfo

		public static StartDeviceOnlineRecordInfo ToStartDeviceOnlineRecordInfo(this MarshalDevice mDevice, int channelNumber, DateTime start, DateTime end)
		{
			var deviceInfo = ToDeviceInfo(mDevice);
			return new StartDeviceOnlineRecordInfo(deviceInfo, channelNumber, start, end);
		}

		#endregion

		#region ToStopDeviceOnlineRecordInfo

		/// <summary>
		/// guidStream names the online-record stream being stopped; channel and time range are
		/// passed through as given.
		/// </summary>
		public static StopDeviceOnlineRecordInfo ToStopDeviceOnlineRecordInfo(this MarshalDevice mDevice, int channelNumber, DateTime start, DateTime end, Guid guidStream)
		{
			var deviceInfo = ToDeviceInfo(mDevice);
			return new StopDeviceOnlineRecordInfo(deviceInfo, channelNumber, start, end, guidStream);
		}

		#endregion

		#region ToSpeedeviceOnlineRecordInfo

		/// <summary>
		/// isIncrease picks the direction of the playback speed change for the stream named by
		/// guidStream.
		/// </summary>
		public static SpeedDeviceOnlineRecordInfo ToSpeedeviceOnlineRecordInfo(this MarshalDevice mDevice, int channelNumber, DateTime start, DateTime end, Guid guidStream, bool isIncrease)
		{
			var deviceInfo = ToDeviceInfo(mDevice);
			return new SpeedDeviceOnlineRecordInfo(deviceInfo, channelNumber, start, end, guidStream, isIncrease);
		}

		#endregion

		#region ToDeviceInfo

		/// <summary>
		/// Central builder used by every converter above. It fails on a null device before any
		/// property is read, then combines authorization, ONVIF info and the device's Guid, Ip,
		/// Port, DomainName and SerialNo.
		/// </summary>
		public static DeviceInfo ToDeviceInfo(this MarshalDevice mDevice, string login = null, string password = null)
		{
			ExceptionHelper.ThrowIfArgumentIsNull(mDevice, "mDevice in ToDeviceInfo is null");

			AutorizationInfo autorizationInfo = ToAutorizationInfo(mDevice, login, password);
			OnvifInfo onvifInfo = ToOnvifInfo(mDevice);

			// The last argument is true only for more than one channel: one channel gives false,
			// four give true. A null Channels collection would throw here.
			return new DeviceInfo(autorizationInfo, onvifInfo, mDevice.Guid, mDevice.Ip, mDevice.Port, mDevice.DomainName, mDevice.SerialNo, mDevice.Channels.Count > 1);
		}

		/// <summary>
		/// Login decides the source of both values: a non-empty login takes the caller's password
		/// even when it is null, while a null or empty login uses the stored Login and Password and
		/// ignores any password argument.
		/// </summary>
		private static AutorizationInfo ToAutorizationInfo(this MarshalDevice mDevice, string login = null, string password = null)
		{
			if (!string.IsNullOrEmpty(login))
			{
				return new AutorizationInfo(login, password);
			}

			return new AutorizationInfo(mDevice.Login, mDevice.Password);
		}

		private static OnvifInfo ToOnvifInfo(this MarshalDevice mDevice)
		{
			// A device without ONVIF data still gets an OnvifInfo, holding a null service URL, so
			// DeviceInfo never receives a null OnvifInfo.
			return mDevice.Onvif != null ? new OnvifInfo(mDevice.Onvif.UrlDeviceService) : new OnvifInfo(null);
		}

		/// <summary>
		/// Copies the marshal PTZ parameters field by field into the plugin type: the direction is
		/// cast by numeric value, and the frame borders and both point pairs are passed as they
		/// are. Null input yields null.
		/// </summary>
		private static PtzParams ToPtzParams(this MarshalObjects.Marshal.Ptz.PtzParams mPtzParams)
		{
			if (mPtzParams == null)
			{
				return null;
			}

			return new PtzParams((PluginCore.Info.Ptz.Enums.PtzDirection)mPtzParams.PtzDirectionParam, mPtzParams.LeftFrameBorderX, mPtzParams.RightFrameBorderX,
				mPtzParams.TopFrameBorderY, mPtzParams.BottomFrameBorderY, mPtzParams.WpfPointX1,
				mPtzParams.WpfPointY1, mPtzParams.WpfPointX2, mPtzParams.WpfPointY2);
		}

		#endregion
	}
}
