/*
 * Passes calls about per-user window layouts unchanged to IConfigUserWindowImp, including the two
 * lookups by user, client address and workplace name. The class has no access modifier, so it is
 * internal to its assembly.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.ConfigWindows;
using GARVOLIX.TaskServer.BusinessLogic.ConfigWindows.Interfaces;
using GARVOLIX.TaskServer.Interface.Interfaces;


namespace GARVOLIX.TaskServer.TaskServerFacade.ConfigWindows
{
	/// <summary>
	/// Per-user window layouts entry point; every call is passed to the user window business logic.
	/// </summary>
	class ConfigUserWindowFacade : IConfigUserWindowFacade
	{
		/// <summary>
		/// Resolved once per facade instance in the field initialiser and reused by every method.
		/// </summary>
		private readonly IConfigUserWindowImp _configUserWindowImp = IoCServiceServer.Instance.Get<IConfigUserWindowImp>();

		public List<MarshalConfigUserWindow> GetAll()
		{
			return _configUserWindowImp.GetAll();
		}

		public MarshalConfigUserWindow GetByGuid(Guid guid)
		{
			return _configUserWindowImp.GetByGuid(guid);
		}

		public Guid Save(MarshalConfigUserWindow mEntity)
		{
			return _configUserWindowImp.Save(mEntity);
		}

		public void Save(List<MarshalConfigUserWindow> list)
		{
			_configUserWindowImp.Save(list);
		}

		public MarshalConfigUserWindow GetByUserGuid(Guid userGuid, string clientIp, string workplaceName)
		{
			return _configUserWindowImp.GetByUserGuid(userGuid, clientIp, workplaceName);
		}

		/// <summary>
		/// Forwards the same arguments as GetByUserGuid to a separate business logic method.
		/// </summary>
		public MarshalConfigUserWindow GetByUserGuidLight(Guid userGuid, string clientIp, string workplaceName)
		{
			return _configUserWindowImp.GetByUserGuidLight(userGuid, clientIp, workplaceName);
		}
	}
}
