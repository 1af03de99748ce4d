/*
 * WCF contract for roles: loading, saving and listing them, and relating roles and users in both
 * directions.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using GARVOLIX.MarshalObjects;
using GARVOLIX.MarshalObjects.Marshal.Security;

namespace GARVOLIX.TaskServer.Interface.Interfaces
{
    #region Interface - IRoleFacade

    [ServiceContract]
    public interface IRoleFacade
    {
        [OperationContract]
        MarshalRole GetByGuid(Guid guid);

        [OperationContract]
        Guid Save(MarshalRole mRole);

        [OperationContract]
        List<MarshalRole> GetAll();

        /// <summary>
        /// Returns users for a Guid, while GetAllForUser goes the other way, from a user Guid to
        /// roles.
        /// </summary>
        [OperationContract]
        List<MarshalUser> GetUsers(Guid guid);

        [OperationContract]
        bool HasAnyUser(Guid guid);

        /// <summary>
        /// Взять все роли для выбранного пользователя.
        /// </summary>
        /// <param name="userGuid">Пользователь для которого нужно определить роли.</param>
        [OperationContract]
        List<MarshalRole> GetAllForUser(Guid userGuid);
    }
    #endregion
}
