/*
 * Numeric result code with the text that goes with it for one response.
 */
using System.Runtime.Serialization;

namespace GARVOLIX.IntegrationInterface.XmlSchemas.Common
{
	[DataContract]
	public class HeaderResponseMessage
	{
		[DataMember]
		public int Code;

		[DataMember]
		public string Information;
	}
}
