/*
 * Repository for security object entries, with a Guid-returning Save, queries and bulk removal per
 * access subject, and a single exact lookup.
 */
namespace GARVOLIX.Repository.Interfaces.Security
{
    using System;
    using System.Collections.Generic;

    using GARVOLIX.MarshalObjects.Marshal.Security;
    using GARVOLIX.Repository.Interfaces.Utils;

    public interface ISecurityObjectRepository : IRepository<MarshalSecurityObject>
    {
        Guid Save(MarshalSecurityObject role);

        List<MarshalSecurityObject> GetByAccessSubject(Guid accessSubjectGuid);

        void RemoveAllForSubject(Guid accessSubjectGuid);

        /// <summary>
        /// Matches subject Guid, object Guid, object type and operation together.
        /// </summary>
        MarshalSecurityObject Get(Guid accessSubjectGuid, Guid objectGuid, MarshalSecurityObjectType securityType, MarshalSecurityOperation operation);
    }
}
