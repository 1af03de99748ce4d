/*
 * One server endpoint given by protocol, IP, port and URL; Port is unsigned, so 0 to 65535.
 */
using System.Runtime.Serialization;

namespace GARVOLIX.IntegrationInterface.XmlSchemas.Perimeter
{
	public class Server
	{
		[DataMember]
		public string Protocol;

		[DataMember]
		public string IP;

		[DataMember]
		public ushort Port;

		[DataMember]
		public string Url;
	}
}
