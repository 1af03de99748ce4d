/*
 * Exposes user lookup, saving, password and admin checks by forwarding each call unchanged to an
 * IUserImp resolved from IoCServiceServer; the facade adds no checks or state of its own.
 */
using System.Collections.Generic;
using GARVOLIX.TaskServer.Interface.Interfaces;
using GARVOLIX.MarshalObjects.Marshal.Security;
using GARVOLIX.TaskServer.BusinessLogic.Security.Interfaces;
using System;

namespace GARVOLIX.TaskServer.TaskServerFacade.Security
{	
	public class UserFacade : IUserFacade
	{
		/// <summary>
		/// Resolved once when the facade is constructed, so the IUserImp registration must exist by
		/// then, and later re-registrations do not reach this instance.
		/// </summary>
		private readonly IUserImp _userImp = IoCServiceServer.Instance.Get<IUserImp>();

		public MarshalUser GetByGuid(Guid guid)
		{
			return _userImp.GetByGuid(guid);
		}

		public Guid Save(MarshalUser mUser)
		{
			return _userImp.Save(mUser);
		}

		public List<MarshalUser> GetAll()
		{
			return _userImp.GetAll();
		}

		public bool CheckPassword(Guid guid, string password)
		{
			return _userImp.CheckPassword(guid, password);
		}

		public bool IsAdmin(Guid guid)
		{
			return _userImp.IsAdmin(guid);
		}

		public MarshalUser GetByLogin(string login)
		{
			return _userImp.GetByLogin(login);
		}

		public bool IsExistByLogin(string login)
		{
			return _userImp.IsExistByLogin(login);
		}

		public List<MarshalUser> GetExtenalUsers()
		{
			return _userImp.GetExtenalUsers();
		}

		public List<string > GetClientIps()
		{
			return _userImp.GetClientIps();
		}
	}
}
