/*
 * Base for request documents, giving each one the session and request header.
 */
using System;
using System.Runtime.Serialization;

namespace GARVOLIX.IntegrationInterface.XmlSchemas.Common
{
    [Serializable]
    [DataContract]
    public abstract class DocumentInBase
    {
        [DataMember]
        public HeaderRequest Header;
    }
}
