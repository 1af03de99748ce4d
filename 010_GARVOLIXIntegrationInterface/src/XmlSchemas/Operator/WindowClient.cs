/*
 * One window entry, given as a Guid with a name, used in window listings.
 */
using System;
using System.Runtime.Serialization;

namespace GARVOLIX.IntegrationInterface.XmlSchemas.Operator
{
	[DataContract]
	public class WindowClient
	{
		[DataMember]
		public Guid Guid;

		[DataMember]
		public string Name;
	}
}
