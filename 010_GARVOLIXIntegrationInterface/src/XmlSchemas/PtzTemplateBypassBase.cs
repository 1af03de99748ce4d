/*
 * PTZ request target extended with a template bypass Number.
 */
using System.Runtime.Serialization;

namespace GARVOLIX.IntegrationInterface.XmlSchemas
{
    [DataContract]
    public class PtzTemplateBypassBase : PtzBaseIn
    {
        [DataMember]
        public int Number;
    }
}
