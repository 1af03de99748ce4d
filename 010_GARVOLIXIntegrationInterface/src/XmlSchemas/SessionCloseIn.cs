/*
 * Request with no payload beyond the inherited session and request header.
 */
using System.Runtime.Serialization;
using GARVOLIX.IntegrationInterface.XmlSchemas.Common;

namespace GARVOLIX.IntegrationInterface.XmlSchemas
{
	[DataContract]
	public class SessionCloseIn : DocumentInBase
    { }
}
