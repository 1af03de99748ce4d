/*
 * Stand-alone contract, not derived from IRepository, that reads, adds, removes and checks
 * user-to-role links by user and role Guids.
 */
namespace GARVOLIX.Repository.Interfaces.Security
{
    using System;
    using System.Collections.Generic;

    public interface IUserRoleRepository
    {
        IEnumerable<Guid> GetRoles(Guid user);

        void AddToRole(Guid user, Guid role);

        void RemoveFromRole(Guid user, Guid role);

        bool IsInRole(Guid user, Guid role);
    }
}
