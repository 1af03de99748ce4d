/*
 * Base for response documents, giving each one the response header and its result.
 */
using System;
using System.Runtime.Serialization;

namespace GARVOLIX.IntegrationInterface.XmlSchemas.Common
{
    [Serializable]
    [DataContract]
    public abstract class DocumentOutBase
    {
        [DataMember]
        public HeaderResponse Header;
    }
}
