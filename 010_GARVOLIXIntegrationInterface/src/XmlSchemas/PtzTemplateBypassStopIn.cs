/*
 * Stop request reusing the base fields: device, channel and bypass Number.
 */
using System.Runtime.Serialization;

namespace GARVOLIX.IntegrationInterface.XmlSchemas
{
    [DataContract]
    public class PtzTemplateBypassStopIn : PtzTemplateBypassBase
    { }
}
