/*
 * Response carrying login names as plain strings, one per list item, inside the common response
 * header document.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using GARVOLIX.IntegrationInterface.XmlSchemas.Common;

namespace GARVOLIX.IntegrationInterface.XmlSchemas.Operator
{
    [DataContract]
    public class LoginListOut : DocumentOutBase
    {
        [DataMember]
        public List<string> Login;
    }
    
}
