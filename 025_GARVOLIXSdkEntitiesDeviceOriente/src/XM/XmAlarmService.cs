using System;
using System.Linq;
using System.Runtime.InteropServices;
using GARVOLIX.SdkWrapper;
using GARVOLIX.SdkWrapper.XM;

namespace GARVOLIX.SdkEntities.DeviceOriented.XM
#pragma warning restore 1591
{
	/// <summary>
	/// Сервис получения событий(тревоги) с устройства
	/// </summary>
	public sealed class XmAlarmService : AlarmService
	{
		// храним экземпляр, возвращаемый FMessCallBack для исключения удаления его как GC при отработке
		private readonly fMessCallBack _fMessCallBack;


		#region Constructors

		private XmAlarmService()
		{
			// The delegate is kept in a field so native code can call it for the lifetime of this
			// singleton without it being collected.
			_fMessCallBack = MessCallBack;
		} 

		#endregion

		#region Properties
		/// <summary>
		/// The instance.
		/// </summary>
		public static XmAlarmService Instance
		{
			get
			{
				return Singleton<XmAlarmService>.Instance;
			}
		} 

		#endregion

		internal fMessCallBack FMessCallBack
		{
			get
			{
				return _fMessCallBack;
			}
		}


		#region Implementation of AlarmMedia
		
		private bool MessCallBack(int loginId, IntPtr buf, uint bufferLength, int user)
		{
			// The structure is read before the subscription checks, so every native callback pays
			// for the copy even when it is then ignored.
			var alarmInfo = (SdkAlarmInfo)Marshal.PtrToStructure(buf, typeof(SdkAlarmInfo));
			if (SubscribedDeviceConnections.Count == 0)
			{
				return false;
			}
			var deviceConnections = SubscribedDeviceConnections.OfType<XmDeviceConnection>();
			// Alarms are matched to a device by the login handle the native call reports; an alarm
			// from a login not subscribed here returns false.
			var conn = deviceConnections.FirstOrDefault(deviceConnection => deviceConnection.LoginId == loginId);
			if (conn == null)
			{
				return false;
			}
			// Only statuses 0 and 1 are understood; status 0 is treated as the alarm being active.
			if (alarmInfo.iStatus != 0 && alarmInfo.iStatus != 1)
			{
				return false;
			}

			// Вытащить канал по номеру, по которому пришло событие + статус тревоги
			var channelAlarmStatus = (alarmInfo.iStatus == 0);
			// An alarm on a channel number the device does not have is dropped, even for
			// device-level alarm types below.
			var channel = conn.CoupledDevice.Channels.FirstOrDefault(x => x.ChannelNumber == alarmInfo.nChannel);
			if (channel == null)
			{
				return false;
			}

			// Подключаем кастомные события
			switch (alarmInfo.iEvent)
			{
				case SdkEventCodeTypes.TI_VideoMotion: // Детектор движения
					OnChannelAlarm(new ChannelAlarmEventArgs(ChannelAlarmTypes.MotionDetect, channel, channelAlarmStatus, (DateTime)alarmInfo.SysTime));
					return true;

				// аварии устройства - не важно по какому каналу
				case SdkEventCodeTypes.TI_AlarmLocal:
				// These alarms are reported for the whole device; the channel number is passed
				// only as the input number.
				case SdkEventCodeTypes.TI_NetAlarm:
				case SdkEventCodeTypes.TI_TempLossEvent:
					OnDeviceAlarmInput(new DeviceAlarmInputEventArgs(conn.CoupledDevice, channelAlarmStatus, alarmInfo.nChannel, (DateTime)alarmInfo.SysTime));
					return true;

				default:
					return false;
			}
		}

		
		#endregion
	}
}
