/*
 * WCF contract for users: lookup by Guid or by login, an existence check by login, saving,
 * password and admin checks by Guid, and listing all users, external users and client IPs.
 */
namespace GARVOLIX.TaskServer.Interface.Interfaces
{
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;
    using GARVOLIX.MarshalObjects.Marshal.Security;
    
    /// <summary>
    /// Операции с пользователями ServerTask.
    /// </summary>
    [ServiceContract]
    public interface IUserFacade
    {
        [OperationContract]
        MarshalUser GetByGuid(Guid guid);

        [OperationContract]
        MarshalUser GetByLogin(string login);

        [OperationContract]
        bool IsExistByLogin(string login);

        [OperationContract]
        Guid Save(MarshalUser mUser);

        /// <summary>
        /// Returns only a bool, so no stored password comes back to the caller through this
        /// operation.
        /// </summary>
        [OperationContract]
        bool CheckPassword(Guid guid, string password);

        [OperationContract]
        bool IsAdmin(Guid guid);

        [OperationContract]
        List<MarshalUser> GetAll();

        [OperationContract]
        List<MarshalUser> GetExtenalUsers();

        [OperationContract]
        List<string> GetClientIps();
    }
}
