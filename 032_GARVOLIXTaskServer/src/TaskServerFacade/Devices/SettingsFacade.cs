/*
 * Forwards device settings requests to the ISettingsImp taken from the server's IoC container. One
 * call reads settings for a device, channel and template; the other applies a template to numbered
 * channels of a device, with optional extra parameters.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.TaskServer.BusinessLogic.Devices.Interfaces;
using GARVOLIX.TaskServer.Interface.Interfaces;


namespace GARVOLIX.TaskServer.TaskServerFacade.Devices
{
	/// <summary>
	/// Device settings entry point; every call is passed to the device settings business logic.
	/// </summary>
	public class SettingsFacade : ISettingsFacade
	{
		private readonly ISettingsImp _settingsImp = IoCServiceServer.Instance.Get<ISettingsImp>();

		public MarshalSettings GetSettings(Guid deviceGuid, Guid channelGuid, Guid templateGuid)
		{
			return _settingsImp.GetSettings(deviceGuid, channelGuid, templateGuid);
		}

		/// <summary>
		/// If paramsCollection is left out, the business logic receives null; the channel numbers
		/// go through unenumerated and unchecked.
		/// </summary>
		public MarshalSetResult SetSettings(Guid deviceGuid, IEnumerable<int> channelNumbers, Guid templateGuid, IDictionary<string, string> paramsCollection = null)
		{
			return _settingsImp.SetSettings(deviceGuid, channelNumbers, templateGuid, paramsCollection);
		}
	}
}
