using DevExpress.Xpf.Mvvm;
using GARVOLIX.ViewModels.Configs;
using GARVOLIX.ViewModels.ListServers;
using GARVOLIX.ViewModels.Helpers;

namespace GARVOLIX.ViewModels.ConfigPerimeters.Interfaces
{
	/// <summary>
	///     VM перимтера - контрола ManualAddDeviceControl
	/// </summary>
	public interface IManualAddDeviceControlVm : ITabHeader
	{
        /// <summary>
        /// Must run before use so that ListServers has a value.
        /// </summary>
        void Initialization(IListServersControlVm listServersControl);

		/// <summary>
		/// Adds a device by hand from the connection parameters below.
		/// </summary>
		DelegateCommand ManualAddDeviceCommand { get; }

		/// <summary>
		///     Список серверов
		/// </summary>
		IListServersControlVm ListServers { get; }

		#region ConnectionParameters
		/// <summary>
		///     Имя устр-ва (которое видно во всем приложении)
		/// </summary>
		string DeviceName { get; set; }
		/// <summary>
		///     Адрес
		/// </summary>
		string DeviceAddress { get; set; }
		/// <summary>
		///     Порт управления (SDK)
		/// </summary>
		int DevicePort { get; set; }
		/// <summary>
		///     Rtsp Порт
		/// </summary>
		int DeviceRtspPort { get; set; }
        /// <summary>
        /// Http Порт
        /// </summary>
        int DeviceHttpPort { get; set; }
		/// <summary>
		///     Логин
		/// </summary>
		string DeviceLogin { get; set; }
		/// <summary>
		///     Пароль
		/// </summary>
		string DevicePassword { get; set; }
		/// <summary>
		///     Через rtsp/sdk получать видео
		/// </summary>
		bool UseRtsp { get; set; }
		/// <summary>
		///     Использовать протокол, SDK, для управления регистратором
		/// </summary>
		bool UseSdkControlProtocol { get; set; }
        #endregion

        #region ChannelsManual
        /// <summary>
        /// Кол-во каналов
        /// </summary>
        int ChannelsNumber { get; set; }

        /// <summary>
        /// One entry per channel; its length is expected to follow ChannelsNumber.
        /// </summary>
        AsyncObservableCollection<NewChannelVm> NewChannels { get; }
        #endregion

        /// <summary>
        /// Number of alarm inputs and outputs on the device.
        /// </summary>
        int AlarmInputsNumber { get; set; }
        int AlarmOutputsNumber { get; set; }
	}
}
