/*
 * Request with no payload beyond the inherited session and request header.
 */
using System.Runtime.Serialization;
using GARVOLIX.IntegrationInterface.XmlSchemas.Common;

namespace GARVOLIX.IntegrationInterface.XmlSchemas.Perimeter
{
	[DataContract]
	public class ServerPollIn : DocumentInBase
	{ }
}
