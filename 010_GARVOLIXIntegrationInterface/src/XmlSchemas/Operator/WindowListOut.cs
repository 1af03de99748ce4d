/*
 * Response listing the available windows as Guid and name entries; the list field stays null
 * unless the sender fills it.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using GARVOLIX.IntegrationInterface.XmlSchemas.Common;
using WindowClient = GARVOLIX.IntegrationInterface.XmlSchemas.Operator.WindowClient;

namespace GARVOLIX.IntegrationInterface.XmlSchemas.Operator
{
	[DataContract]
	public class WindowListOut : DocumentOutBase
	{
		[DataMember]
		public List<WindowClient> Window;
	}
}
