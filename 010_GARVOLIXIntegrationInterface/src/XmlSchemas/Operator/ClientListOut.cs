/*
 * Response carrying client IP addresses as plain strings, one entry per list item.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using GARVOLIX.IntegrationInterface.XmlSchemas.Common;

namespace GARVOLIX.IntegrationInterface.XmlSchemas.Operator
{
	[DataContract]
	public class ClientListOut: DocumentOutBase
	{
		[DataMember]
		public List<string> IP;
	}
}
