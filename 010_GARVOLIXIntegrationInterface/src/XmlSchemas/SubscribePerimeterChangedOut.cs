/*
 * Empty response; the outcome travels in the inherited response header.
 */
using GARVOLIX.IntegrationInterface.XmlSchemas.Common;
using System.Runtime.Serialization;

namespace GARVOLIX.IntegrationInterface.XmlSchemas
{
    [DataContract]
    public class SubscribePerimeterChangedOut : DocumentOutBase
    { }
}
