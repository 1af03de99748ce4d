/*
 * Forwards device requests to the IDeviceImp taken from the server's IoC container. These cover
 * reading all devices or those of one server id, reading, saving, adding by hand and removing
 * devices, and listing a device's servers. They also cover perimeter and existence checks and the
 * default device passwords. Nothing is checked or changed here, so every result, null and
 * exception comes from the business logic.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.TaskServer.BusinessLogic.Devices.Interfaces;
using GARVOLIX.TaskServer.Interface.Interfaces;


namespace GARVOLIX.TaskServer.TaskServerFacade.Devices
{
	/// <summary>
	/// Devices entry point; every call is passed to the device business logic.
	/// </summary>
	public class DeviceFacade : IDeviceFacade
	{
		/// <summary>
		/// Resolved once, when the facade is constructed.
		/// </summary>
		private readonly IDeviceImp _deviceImp = IoCServiceServer.Instance.Get<IDeviceImp>();

		public List<MarshalDevice> GetAll()
		{
			return _deviceImp.GetAll();
		}

		public MarshalDevice GetByGuid(Guid guid)
		{
			return _deviceImp.GetByGuid(guid);
		}

		public Guid Save(MarshalDevice mEntity)
		{
			return _deviceImp.Save(mEntity);
		}

		public void Save(List<MarshalDevice> list)
		{
			_deviceImp.Save(list);
		}

		public List<MarshalConfigServer> GetServers(MarshalDevice device)
		{
			return _deviceImp.GetServers(device);
		}

		public void RemoveDevices(List<MarshalDevice> devices)
		{
			_deviceImp.RemoveDevices(devices);
		}

		public bool InPerimeter(MarshalDevice device)
		{
			return _deviceImp.InPerimeter(device);
		}

		public List<MarshalDevicePassword> GetDefaultPasswordForDevices()
		{
			return _deviceImp.GetDefaultPasswordForDevices();
		}

		public void SaveDefaultPasswordForDevices(List<MarshalDevicePassword> passwords)
		{
			_deviceImp.SaveDefaultPasswordForDevices(passwords);
		}

		public bool InPerimeterServer(Guid deviceGuid, string serverId)
		{
			return _deviceImp.InPerimeterServer(deviceGuid, serverId);
		}

		/// <summary>
		/// This is an overload of the parameterless GetAll; the business logic decides which
		/// devices belong to the given server id.
		/// </summary>
		public List<MarshalDevice> GetAll(string serverId)
		{
			return _deviceImp.GetAll(serverId);
		}

		/// <summary>
		/// The caller receives the device the business logic returns after adding, which is not
		/// necessarily the object passed in.
		/// </summary>
		public MarshalDevice ManualAddDevice(MarshalDevice newDevice)
		{
			return _deviceImp.ManualAddDevice(newDevice);
		}

		public bool IsExist(Guid deviceGuid)
		{
			return _deviceImp.IsExist(deviceGuid);
		}
	}
}
