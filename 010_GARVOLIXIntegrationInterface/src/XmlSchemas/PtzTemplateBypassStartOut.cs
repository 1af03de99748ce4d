/*
 * Empty response; the outcome travels in the inherited response header.
 */
using System.Runtime.Serialization;
using GARVOLIX.IntegrationInterface.XmlSchemas.Common;

namespace GARVOLIX.IntegrationInterface.XmlSchemas
{
    [DataContract]
    public class PtzTemplateBypassStartOut : DocumentOutBase
    { }
}
