using System;

namespace GARVOLIX.MarshalObjects.Marshal.Security
{
    /// <summary>
    /// One access right: the subject (a role) may do the operation on the object of the given type.
    /// </summary>
    [Serializable]
    public class MarshalSecurityObject : MarshalObject
    {
        public Guid AccessSubjectGuid { get; set; }

        public Guid ObjectGuid { get; set; }

        public MarshalSecurityObjectType SecurityObjectType { get; set; }

        public MarshalSecurityOperation SecurityOperation { get; set; }
    }
}
