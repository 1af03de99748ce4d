/*
 * User history repository with two string-returning reads and a delete for one user Guid.
 */
namespace GARVOLIX.Repository.Interfaces.Security
{
    using System;

    using GARVOLIX.MarshalObjects.Marshal.Security;
    using GARVOLIX.Repository.Interfaces.Utils;

    public interface IUserHistoryRepository : IRepository<MarshalUserHistory>
    {
        string GetLastUser();

        string GetLastAdminUser();

        void DeleteHistory(Guid user);
    }
}
