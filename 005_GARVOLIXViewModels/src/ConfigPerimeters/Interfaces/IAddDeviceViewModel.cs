using System;
using GARVOLIX.ViewModels.Configs;
using GARVOLIX.ViewModels.ListServers;
using GARVOLIX.ViewModels.TreeViewControl;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;
using GARVOLIX.ViewModels.Surveillance.SurveillanceEventArgs;

namespace GARVOLIX.ViewModels.ConfigPerimeters.Interfaces
{
	/// <summary>
	///     VM перимтера - Добавление ус-ва
	/// </summary>
	public interface IAddDeviceViewModel : ITabMain
	{
		/// <summary>
		///     VM перимтера - список серверов
		/// </summary>
		IListServersControlVm ListServersControl { get; }
		/// <summary>
		///     Контрола AutoFindDevices
		/// </summary>
		IAutoFindDevicesControlVm AutoFindDevicesControl { get; }
		/// <summary>
		///     VM перимтера - контрола PasswordDevicesControl
		/// </summary>
		IPasswordDevicesControlVm PasswordDevicesControl { get; }
		/// <summary>
		///     VM перимтера - контрола ManualFindDeviceControl
		/// </summary>
		IManualFindDeviceControlVm ManualFindDeviceControl { get; }
		/// <summary>
		///     VM перимтера - контрола ManualAddDeviceControl
		/// </summary>
		IManualAddDeviceControlVm ManualAddDeviceControl { get; }
		/// <summary>
		///     VM перимтера - дерево разделении устройствами
		/// </summary>
		ITreeViewControlVm DeviceTreeControl { get; }
		/// <summary>
		///     Кол-во устройств в перимтере
		/// </summary>
		int PerimeterDeviceCount { get; }
		/// <summary>
		///     Кол-во камер в перимтере
		/// </summary>
		int CamerasCount { get; }
		/// <summary>
		///     Кол-во видеорегистраторов в перимтере
		/// </summary>
		int VrCount { get; }
		/// <summary>
		/// Вывод сообщения
		/// </summary>
		event EventHandler<MessageBoxEventArgs> OnMessageBoxShow;

        /// <summary>
        /// Totals over all servers, as against the perimeter counts above.
        /// </summary>
        int ServersDevicesCount { get; }
        int ServersCamerasCount { get; }
        int ServersVrCount { get; }
	}
}
