/*
 * Response carrying the device list; each Device holds its own channels, so the whole tree arrives
 * together.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using GARVOLIX.IntegrationInterface.XmlSchemas.Common;

namespace GARVOLIX.IntegrationInterface.XmlSchemas
{
	[DataContract]
	public class PerimeterOut : DocumentOutBase
	{
		[DataMember]
		public List<Device> Devices;
	}
}
