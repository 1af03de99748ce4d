/*
 * Session and request ids are required when deserialized; a missing member fails instead of
 * defaulting to Guid.Empty.
 */
using System;
using System.Runtime.Serialization;

namespace GARVOLIX.IntegrationInterface.XmlSchemas.Common
{
    [DataContract]
    public class HeaderRequest
    {
        [DataMember(IsRequired = true)]
        public Guid Session;

        [DataMember(IsRequired = true)]
        public Guid Request;
    }
}
