/*
 * One numbered video stream of a channel, with its RTSP address.
 */
using System.Runtime.Serialization;

namespace GARVOLIX.IntegrationInterface.XmlSchemas
{
	[DataContract]
	public class Stream
	{
		[DataMember]
		public int Number;
		[DataMember]
		public string Rtsp;
	}
}
