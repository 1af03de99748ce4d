using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.Security;
using GARVOLIX.TaskServer.BusinessLogic.Security.Interfaces;
using GARVOLIX.TaskServer.Interface.Interfaces;

namespace GARVOLIX.TaskServer.TaskServerFacade.Security
{
    /// <summary>
    /// Role management entry point; lookups, saving and user association are all delegated to the
    /// role implementation unchanged.
    /// </summary>
    public class RoleFacade : IRoleFacade
    {
        readonly IRoleImp _roleImp = IoCServiceServer.Instance.Get<IRoleImp>();
		#region Implementation of IRoleFacade

		/// <summary>
		/// Получить роль по его идентификатору
		/// </summary>
		/// <param name="guid"> Идентификатор объекта </param>
		/// <returns> Роль </returns>
		public MarshalRole GetByGuid(System.Guid guid)
		{
			return _roleImp.GetByGuid(guid);
		}

		/// <summary>
		/// Сохранить роль
		/// </summary>
		/// <param name="mRole"> Роль </param>
		/// <returns> Идентификатор объекта роли </returns>
		public System.Guid Save(MarshalRole mRole)
		{
			// Returns the identifier of the stored role, which callers use for later lookups.
			return _roleImp.Save(mRole);
		}

		/// <summary>
		/// Получить все роли
		/// </summary>
		/// <returns> Список ролей </returns>
		public List<MarshalRole> GetAll()
		{
			return _roleImp.GetAll();
		}

		/// <summary>
		/// Получить пользователей по роли
		/// </summary>
		/// <param name="guid"> Идентификатор объекта </param>
		/// <returns> Список пользователей </returns>
		public List<MarshalUser> GetUsers(System.Guid guid)
		{
			// The guid here is the role identifier, not a user identifier.
			return _roleImp.GetUsers(guid);
		}

		/// <summary>
		/// Проверить, есть ли пользователи, ассоциированные с ролью
		/// </summary>
		/// <param name="guid"> Идентификатор объекта </param>
		/// <returns> Результат проверки </returns>
		public bool HasAnyUser(System.Guid guid)
		{
			// Lets callers learn whether any user is tied to the role without fetching the whole
			// user list.
			return _roleImp.HasAnyUser(guid);
		}
        /// <summary>
        /// Получить роли по пользователю
        /// </summary>
        /// <param name="userGuid"> Идентификатор объекта </param>
        /// <returns> Список ролей </returns>
	    public List<MarshalRole> GetAllForUser(System.Guid userGuid)
	    {
	        // The reverse lookup from GetUsers: here the argument is a user identifier and the
	        // result is the roles assigned to that user.
	        return _roleImp.GetAllForUser(userGuid);
	    }

	    #endregion
    }
}
