/*
 * Response carrying the server endpoint list; each entry holds protocol, IP, port and URL, and the
 * list stays null unless filled.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using GARVOLIX.IntegrationInterface.XmlSchemas.Common;
using GARVOLIX.IntegrationInterface.XmlSchemas.Perimeter;

namespace GARVOLIX.IntegrationInterface.XmlSchemas.Perimeter
{
	public class ServerListOut : DocumentOutBase
	{
		[DataMember]
		public List<Server> ServerList;
	}
}
