/*
 * Role repository that adds lookups by user Guid and by name, and a Save method.
 */
namespace GARVOLIX.Repository.Interfaces.Security
{
    using System;
    using System.Collections.Generic;

    using GARVOLIX.MarshalObjects.Marshal.Security;
    using GARVOLIX.Repository.Interfaces.Utils;

    public interface IRoleRepository : IRepository<MarshalRole>
    {
        List<MarshalRole> GetByUserGuid(Guid guid);

        /// <summary>
        /// Save returns a Guid, unlike the inherited Create and Update, which return nothing.
        /// </summary>
        Guid Save(MarshalRole role);

        MarshalRole GetByName(string name);
    }
}
