/*
 * Returns the required session and request ids, plus an optional result message holding a code and
 * text.
 */
using System;
using System.Runtime.Serialization;

namespace GARVOLIX.IntegrationInterface.XmlSchemas.Common
{
	[DataContract]
	public class HeaderResponse
	{
		[DataMember(IsRequired = true)]
		public Guid Session;

		[DataMember(IsRequired = true)]
		public Guid Request;

		[DataMember]
		public HeaderResponseMessage HeaderResponseMessage;
	}
}
