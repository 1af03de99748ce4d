/*
 * Request naming a client by IP and login, the window by Guid, and the target monitor by number
 * and top-left coordinates.
 */
using System;
using System.Runtime.Serialization;
using GARVOLIX.IntegrationInterface.XmlSchemas.Common;

namespace GARVOLIX.IntegrationInterface.XmlSchemas.Operator
{
	[DataContract]
	public class OpenWindowIn : DocumentInBase
	{
		[DataMember]
		public string IP;

		[DataMember]
		public string Login;

		[DataMember]
		public Guid GuidWindow;

		[DataMember]
		public Monitor Monitor;
	}
}
