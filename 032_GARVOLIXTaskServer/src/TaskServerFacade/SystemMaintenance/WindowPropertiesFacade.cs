/*
 * Stores and retrieves saved window properties, queried by user Guid, IP and workplace name,
 * through an IWindowPropertiesImp resolved from the container.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.SystemMaintenance;
using GARVOLIX.TaskServer.BusinessLogic.SystemMaintenance.Interfaces;
using GARVOLIX.TaskServer.Interface.Interfaces;

namespace GARVOLIX.TaskServer.TaskServerFacade.SystemMaintenance
{
	public class WindowPropertiesFacade : IWindowPropertiesFacade
	{
		private readonly IWindowPropertiesImp _windowPropertiesImp = IoCServiceServer.Instance.Get<IWindowPropertiesImp>();

		public Guid Save(MarshalWindowProperties mWindowProperties)
		{
			return _windowPropertiesImp.Save(mWindowProperties);
		}

		/// <summary>
		/// Takes the same user, IP and workplace triple that GetWindowProperties reads by; the list
		/// is forwarded as given.
		/// </summary>
		public void SaveAll(Guid user, string ip, string workplaceName, List<MarshalWindowProperties> mWindowsProperties)
		{
			_windowPropertiesImp.SaveAll(user, ip, workplaceName, mWindowsProperties);
		}
		public List<MarshalWindowProperties> GetWindowProperties(Guid user, string ip, string workplaceName)
		{
			return _windowPropertiesImp.GetWindowProperties(user, ip, workplaceName);
		}
	}
}
