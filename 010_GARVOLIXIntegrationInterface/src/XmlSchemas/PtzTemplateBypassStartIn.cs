/*
 * Starts template bypass Number on the channel, with an integer TimeOut value.
 */
using System.Runtime.Serialization;

namespace GARVOLIX.IntegrationInterface.XmlSchemas
{
    [DataContract]
    public class PtzTemplateBypassStartIn : PtzTemplateBypassBase
    {
        [DataMember]
        public int TimeOut;
    }
}
