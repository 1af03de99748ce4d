/*
 * Passes auto-login settings calls unchanged to IAutoLoginClientImp. The three Save overloads
 * cover a single entity, which returns its guid, a whole list, and a field-by-field form keyed by
 * server id, client address, workplace name and login.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.ConfigClient;
using GARVOLIX.TaskServer.BusinessLogic.ConfigClient.Interfaces;
using GARVOLIX.TaskServer.Interface.Interfaces;


namespace GARVOLIX.TaskServer.TaskServerFacade.ConfigClient
{
	/// <summary>
	/// Auto-login settings entry point; every call is passed to the auto-login business logic.
	/// </summary>
	public class AutoLoginClientFacade : IAutoLoginClientFacade
	{
		/// <summary>
		/// Resolved once per facade instance in the field initialiser and shared by every overload.
		/// </summary>
		private readonly IAutoLoginClientImp _autoLoginClientImp = IoCServiceServer.Instance.Get<IAutoLoginClientImp>();

		public List<MarshalAutoLoginClient> GetAll()
		{
			return _autoLoginClientImp.GetAll();
		}

		public MarshalAutoLoginClient GetByGuid(Guid guid)
		{
			return _autoLoginClientImp.GetByGuid(guid);
		}

		public Guid Save(MarshalAutoLoginClient mEntity)
		{
			return _autoLoginClientImp.Save(mEntity);
		}

		public void Save(List<MarshalAutoLoginClient> list)
		{
			_autoLoginClientImp.Save(list);
		}

		/// <summary>
		/// The client address and workplace name are forwarded together; how they are matched is
		/// decided by the business logic.
		/// </summary>
		public bool IsCanAutoLogin(string login, string ip, string workplaceName)
		{
			return _autoLoginClientImp.IsCanAutoLogin(login, ip, workplaceName);
		}

		public void Save(string destServerId, string ip, string workplaceName, bool isAutoEnter, string login)
		{
			_autoLoginClientImp.Save(destServerId, ip, workplaceName, isAutoEnter, login);
		}

		public bool HasRegisteredAutoLogin(string destServerId, string ip, string workplaceName, string login)
		{
			return _autoLoginClientImp.HasRegisteredAutoLogin(destServerId, ip, workplaceName, login);
		}
	}
}
