/*
 * User repository with lookups by login or Guid, a Guid-returning Save, external-user listing by
 * role, and per-user channel reads, checks and updates.
 */
namespace GARVOLIX.Repository.Interfaces.Security
{
    using System;
    using System.Collections.Generic;

    using GARVOLIX.MarshalObjects.Marshal.Security;
    using GARVOLIX.Repository.Interfaces.Utils;

    public interface IUserRepository : IRepository<MarshalUser>
    {
        MarshalUser FindByLogin(string login);

        bool IsExistByLogin(string login);

        /// <summary>
        /// Returns a Guid, unlike the inherited Create and Update.
        /// </summary>
        Guid Save(MarshalUser user);

        List<MarshalUser> GetUsers(Guid guid);

        List<MarshalUser> GetExtenalUsers(Guid roleGuid);

        /// <summary>
        /// Returns channel Guids rather than channel objects.
        /// </summary>
        List<Guid> FindChannels(Guid guid);

        bool ExistChannel(Guid guidUser, Guid guidChannel);

        void UpdateChannelsToUser(MarshalUser user);

        MarshalUser GetFirstAdmin();
    }
}
