/*
 * Request with no payload beyond the inherited session and request header.
 */
using GARVOLIX.IntegrationInterface.XmlSchemas.Common;
using System.Runtime.Serialization;

namespace GARVOLIX.IntegrationInterface.XmlSchemas
{
    [DataContract]
    public class SubscribePerimeterChangedIn : DocumentInBase
    { }
}
